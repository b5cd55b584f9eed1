/*
 * Tracks how many of each item the user owns and how many are picked for use, for experience items
 * and quest items. ItemUseModel and ItemQuestUseModel hold the two counts as reactive properties,
 * so a view can follow them. SimulateUseExpItem builds one ItemUseModel for every master
 * experience item, including items the user doesn't own. SimulateUseQuestItem builds models only
 * for quest items that are in their term and in stock, and also keeps a separate list of selected
 * ids. In both, Add and Remove move a use count by one, and Clear resets the use counts while
 * keeping possession.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Jallalio;
using Jallalio.Model;
using Jallalio.Master;

public class ItemUseModel : IDisposable
{
    public int ID { get; private set; }
    public ItemUnitExp ItemUnitExp { get; private set; }
    IntReactiveProperty possession;
    IntReactiveProperty use;
    public IReadOnlyReactiveProperty<int> Possession => possession;
    public IReadOnlyReactiveProperty<int> Use => use;
    /// <summary>
    /// Owned minus picked; for example, possession 5 with use 2 leaves 3.
    /// </summary>
    public int AvailableCount => Possession.Value - Use.Value;

    public ItemUseModel(ItemUnitExp itemUnitExp, int possession, int use)
    {
        ID = itemUnitExp.item_id;
        ItemUnitExp = itemUnitExp;
        this.possession = new IntReactiveProperty(possession);
        this.use = new IntReactiveProperty(use);
    }

    public void UpdatePossessionCount(int count)
    {
        possession.Value = count;
    }

    public void UpdateUseCount(int count)
    {
        use.Value = count;
    }

    /// <summary>
    /// The experience this item gives a unit of the given style.
    /// </summary>
    public int AddExpWithStyle(int unitStyle)
    {
        return Calculator.CalcExp(ItemUnitExp.item_id, unitStyle);
    }

    public void Dispose()
    {
        possession?.Dispose();
        use?.Dispose();
    }
}

public class SimulateUseExpItem
{
    /// <summary>
    /// Keyed by item_id; Dictionary.Add in the constructor throws if two master entries share an
    /// id.
    /// </summary>
    public Dictionary<int, ItemUseModel> ItemUseModelList = new Dictionary<int, ItemUseModel>();

    public SimulateUseExpItem(UserUnitModel userUnit)
    {
        var items = Jallalio.Master.ItemUnitExp.GetAll().Values;
        // OrderBy is stable, so the second OrderBy sorts by effective_style and keeps add_exp
        // order within each style.
        items.OrderBy(item => item.add_exp).OrderBy(item => item.effective_style).ForEachWithIncr((i, item) =>
        {
            ItemModel item_model = null;
            LocalUser.Instance.ItemExp.TryGetValue(item.item_id, out item_model);
            // Unowned items get possession 0 but still get a model, so every master experience
            // item is listed.
            int amount = item_model != null ? item_model.amount : 0;
            ItemUseModelList.Add(item.item_id, new ItemUseModel(item, amount, 0));
        });
    }

    /// <summary>
    /// Re-reads possession from LocalUser, for example after items were consumed, and drops all
    /// current picks.
    /// </summary>
    public void Update()
    {
        ItemUseModelList.ForEach(kvp =>
        {
            ItemModel item_model = null;
            LocalUser.Instance.ItemExp.TryGetValue(kvp.Key, out item_model);
            int amount = item_model != null ? item_model.amount : 0;
            kvp.Value.UpdatePossessionCount(amount);
            kvp.Value.UpdateUseCount(0);
        });
    }

    public void Add(int item_id)
    {
        // An unknown id only logs, and no count changes.
        if (ItemUseModelList.ContainsKey(item_id))
        {
            var m = ItemUseModelList[item_id];
            m.UpdateUseCount(m.Use.Value + 1);
        }
        else
        {
            Debug.LogError("想定外");
        }
    }

    public void Remove(int item_id)
    {
        if (ItemUseModelList.ContainsKey(item_id))
        {
            var m = ItemUseModelList[item_id];
            m.UpdateUseCount(m.Use.Value - 1);
        }
        else
        {
            Debug.LogError("想定外");
        }
    }

    /// <summary>
    /// Possession is kept; only the picks are reset.
    /// </summary>
    public void Clear()
    {
        ItemUseModelList.ForEach(model =>
        {
            model.Value.UpdateUseCount(0);
        });
    }
}
public class ItemQuestUseModel
{
    public int ID { get; private set; }
    public int Type { get; private set; }
    IntReactiveProperty possession;
    IntReactiveProperty use;
    public IReadOnlyReactiveProperty<int> Possession => possession;
    public IReadOnlyReactiveProperty<int> Use => use;
    public int AvailableCount => Possession.Value - Use.Value; 

    public ItemQuestUseModel(ItemModel item, int use)
    {
        ID = item.id;
        // The type comes from the quest item master, looked up by the item's id.
        Type = Jallalio.Master.ItemQuest.Get(item.id).type;
        possession = new IntReactiveProperty(item.amount);
        this.use = new IntReactiveProperty(use);
    }

    public void UpdatePossessionCount(int count)
    {
        possession.Value = count;
    }

    public void UpdateUseCount(int count)
    {
        use.Value = count;
    }
}


public class SimulateUseQuestItem
{
    public Dictionary<int, ItemQuestUseModel> ItemUseModelList = new Dictionary<int, ItemQuestUseModel>();
    /// <summary>
    /// Starts empty rather than null, so SelectCount and readers can enumerate it at once.
    /// </summary>
    public IEnumerable<int> SelectIDList { get; private set; } = Enumerable.Empty<int>();
    /// <summary>
    /// Count() enumerates the stored sequence on each read, so a lazy source is evaluated again
    /// every time.
    /// </summary>
    public int SelectCount => SelectIDList.IsNullOrNotAny() ? 0 : SelectIDList.Count();

    public SimulateUseQuestItem()
    {
        // Only items whose start and end dates pass IsInTerm and whose amount is above 0 get a
        // model; items that expire or run out later stay in the dictionary.
        var items = LocalUser.Instance.ItemQuest.Values.Where(item => item.startDate.IsInTerm(item.endDate)).Where(item => item.amount > 0);
        items.ForEachWithIncr((i, item) =>
        {
            ItemUseModelList.Add(item.id, new ItemQuestUseModel(item, 0));
        });
    }
    public void Add(int item_id)
    {
        if (ItemUseModelList.ContainsKey(item_id))
        {
            var m = ItemUseModelList[item_id];
            m.UpdateUseCount(m.Use.Value + 1);
        }
        else
        {
            Debug.LogError("想定外");
        }
    }

    public void Remove(int item_id)
    {
        if (ItemUseModelList.ContainsKey(item_id))
        {
            var m = ItemUseModelList[item_id];
            m.UpdateUseCount(m.Use.Value - 1);
        }
        else
        {
            Debug.LogError("想定外");
        }
    }

    public void UpdateSelectIDList(IEnumerable<int> ids)
    {
        // Null or empty input is normalized to an empty sequence, so SelectIDList is never null.
        if (ids.IsNullOrNotAny())
        {
            SelectIDList = Enumerable.Empty<int>();
        }
        else
        {
            // The sequence is stored by reference, not copied, so later changes to its source show
            // up in SelectIDList and SelectCount.
            SelectIDList = ids;
        }
           
    }

    /// <summary>
    /// Keeps the possession counts and SelectIDList; only the use counts go back to 0.
    /// </summary>
    public void Clear()
    {
        ItemUseModelList.ForEach(model =>
        {
            model.Value.UpdateUseCount(0);
        });
    }
}
