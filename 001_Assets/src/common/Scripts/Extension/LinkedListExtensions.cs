/*
 * Gives LinkedList a linear IndexOf, walking nodes from First and counting positions.
 */
using System.Collections.Generic;

public static class LinkedListExtensions
{
    /// <summary>
    /// 双方向の連結リストから、引数に一致するアイテムが最初に現れるインデックスを返します。
    /// </summary>
    /// <typeparam name="T">リスト内のアイテムの型</typeparam>
    /// <param name="list">リスト</param>
    /// <param name="item">検索するアイテム</param>
    /// <returns>0から始まるインデックス値</returns>
    public static int IndexOf<T>(this LinkedList<T> list, T item)
    {
        int index = 0;
        var item_node = list.First;

        while (item_node != null)
        {
            // The searched item's own Equals decides a match, and the first match from the head
            // wins.
            if (item.Equals(item_node.Value))
            {
                return index;
            }

            item_node = item_node.Next;
            index += 1;
        }

        // This is reached for an empty list or when no node matches.
        return -1;
    }
}
