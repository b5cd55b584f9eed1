/*
 * Callbacks for setting up each scroll item and for after setup.
 */
using UnityEngine;

public interface IInfiniteScrollSetup
{
    // Itemの生成後に呼ばれる（サイズを指定するのに使ったり…）
    void OnPostSetupItems();
    //　Itemのセットアップのときに呼ばれる
    void OnSetupItem(int itemCount, GameObject obj);
}
