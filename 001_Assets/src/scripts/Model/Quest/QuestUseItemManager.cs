/*
 * Saves and loads, in a fixed file under Application.persistentDataPath, the list of items used in
 * the current quest as (type, id) pairs, so the list survives a restart until the quest is
 * retired. The singleton has a private constructor, so Instance is the only way to reach it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Jallalio.Quest
{
    public class QuestUseItemManager
    {
        /// <summary>
        /// クラス変数
        /// </summary>
        private static QuestUseItemManager instance;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        QuestUseItemManager()
        {
        }

        /// <summary>
        /// オリジナルのインスタンス
        /// </summary>
        public static QuestUseItemManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new QuestUseItemManager();

                return instance;
            }
        }

        private static string PATH => Application.persistentDataPath + "/f5SB8nd7wZHu.txt";

        /// <summary>
        /// Deletes the saved list. When no file exists, nothing happens.
        /// </summary>
        public void Clear()
        {
            if (File.Exists(PATH))
                File.Delete(PATH);
        }

        /// <summary>
        /// FileMode.Create replaces any earlier file. The layout is an Int32 count followed by
        /// Item1 then Item2 as Int32 for each pair, so two pairs take 4 + 2 × 8 = 20 bytes.
        /// </summary>
        public void Write(List<Tuple<int, int>> useItemList)
        {
            using (var writer = new BinaryWriter(File.Open(PATH, FileMode.Create)))
            {
                writer.Write(useItemList.Count);
                for (var i = 0; i < useItemList.Count; i++)
                {
                    writer.Write(useItemList[i].Item1);
                    writer.Write(useItemList[i].Item2);
                }
            }
        }

        /// <summary>
        /// A missing file gives an empty list. A file that fails to parse, for example one cut
        /// short, sends the user to the title with DataFalsification and returns null, which
        /// callers must check. Item1 is read back as the item type and Item2 as the item id.
        /// </summary>
        public List<Tuple<int, int>> GetUseItemList()
        {
            var useItemList = new List<Tuple<int, int>>();
            if (File.Exists(PATH))
            {
                try
                {
                    using (var reader = new BinaryReader(File.Open(PATH, FileMode.Open)))
                    {
                        int size = reader.ReadInt32();
                        for (int i = 0; i < size; i++)
                        {
                            var itemType = reader.ReadInt32();
                            var itemId = reader.ReadInt32();
                            var tuple = new Tuple<int, int>(itemType, itemId);
                            useItemList.Add(tuple);
                        }
                    }
                }
                catch
                {
                    ErrorHandler.WaitInputToTitle(ErrorCode.DataFalsification);
                    useItemList = null;
                }
            }

            return useItemList;
        }
    }
}
