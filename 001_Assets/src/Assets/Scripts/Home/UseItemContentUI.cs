/*
 * One row of the boost item list, showing an item's icon, name, description, owned amount and
 * optional limited-period date, with a button whose clicks are reported as the row's item id.
 * Every field in SetView is null-checked, so prefabs that leave some of these references unset
 * still work.
 */
using System;
using UniRx;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボーストアイテム一覧のアイテム
/// </summary>
public class UseItemContentUI : MonoBehaviour
{
    [SerializeField]
    ItemImage imgItem;      // アイコン

    [SerializeField]
    Text txtName;       // アイテム名

    [SerializeField]
    Text txtDescription;    // アイテム説明文

    [SerializeField]
    Text txtAmount;         // 所持数

    [SerializeField]
    GameObject goLimit;     // 期間限定表記オブジェクト

    [SerializeField]
    Text txtLimitDate;      // 期間

    [SerializeField]
    Text txtButton;      // ボタンテキスト

    [SerializeField]
    private ButtonEx btn;
    
    //==================
    // CreateMethod
    //==================
    public static UseItemContentUI Create(Transform parent)
    {
        var path = "Prefabs/UI/Common/UseItemContentUI";
        var view = UICreator.Create<UseItemContentUI>(path, parent);
        return view;
    }

    /// <summary>
    /// ItemID is read when each click happens, so the stream reports the id from the most recent
    /// SetView.
    /// </summary>
    public IObservable<int> OnClick => btn.OnClickAsObservable().Select(_ => ItemID);

    public int ItemID { get; private set; }

    /// <summary>
    /// 画面設定
    /// </summary>
    /// <param name="item_id">アイテムID.</param>
    /// <param name="amount">所持数.</param>
    /// <param name="name">アイテム名</param>
    /// <param name="description">アイテム説明文</param>
    /// <param name="limit_date">期間</param>
    public void SetView(int item_id, int amount, string name, string description, string limit_date = "")
    {
        ItemID = item_id;
        if(imgItem != null)
        {
            imgItem.itemID.Value = item_id;
        }
        if(txtAmount != null)
        {
            // Shows the amount with an x prefix, so 3 becomes x3.
            txtAmount.text = string.Format("x{0}", amount);
        }
        if(txtName != null)
        {
            txtName.text = name;
        }
        if(txtDescription != null)
        {
            txtDescription.text = description;
        }
        if(txtLimitDate != null)
        {
            txtLimitDate.text = limit_date;
        }
        if (goLimit != null)
        {
            // The limited-period marker appears only for a non-empty date; the default empty
            // string hides it.
            goLimit.SetActive(!string.IsNullOrEmpty(limit_date));
        }
    }

}
