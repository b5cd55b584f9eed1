/*
 * Holds the settings for assigning quest items. The mode picks the slot limit, a fresh
 * SimulateUseQuestItem holds the working selection, and a filtered, sorted item list decides which
 * non-boost items are offered.
 */
using Jallalio.Model;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class QuestItemSettingModel
{
    public const int MAX_COUNT_FOR_ITEM = 6;
    public const int MAX_COUNT_FOR_BOOST = 1;
    public int MaxCount { get; private set; }
    public QuestItemSettingMode SettingMode { get; private set; }

    public SimulateUseQuestItem SimulateUseItem { get; private set; }

    public QuestItemListWithFilterSort ListWithFilterSort { get; private set; }

    /// <summary>
    /// The list is initialized and filtered once here, so Update can later switch mode without
    /// rebuilding it.
    /// </summary>
    public QuestItemSettingModel(QuestItemSettingMode mode, int questItemMaxCount)
    {
        ListWithFilterSort = new QuestItemListWithFilterSort();
        ListWithFilterSort.Initialize();
        ListWithFilterSort.UpdateFilter();
        Update(mode, questItemMaxCount);
    }

    public void Update(QuestItemSettingMode mode, int questItemMaxCount)
    {
        this.SettingMode = mode;
        // Every Update discards the previous simulated selection.
        this.SimulateUseItem = new SimulateUseQuestItem();

        // Item mode uses the caller's limit; any other mode is capped at one
        // (MAX_COUNT_FOR_BOOST).
        if (mode == QuestItemSettingMode.Item)
        {
            MaxCount = questItemMaxCount;
        }
        else
        {
            MaxCount = MAX_COUNT_FOR_BOOST;
        }
    }

    public void UpdateFilter()
    {
        ListWithFilterSort.UpdateFilter();
    }

    public IEnumerable<ItemQuestUseModel> DisplayModels
    {
        get
        {
            try
            {
                // Keeps simulated items whose ID appears in the filtered list and whose type is
                // neither Boost nor 3. An exception while building the query returns null, so
                // callers must handle null.
                var ids = ListWithFilterSort.DisplayModels().Select(model => model.id).ToArray();
                return SimulateUseItem.ItemUseModelList.Values.Where(item => item.Type != (int)Jallalio.QuestItemType.Boost && item.Type != 3).Where(item => ids.Contains(item.ID));
            }
            catch
            {
                return null;
            }
        }
    }

    public IEnumerable<ItemQuestUseModel> DisplayBoostModels
    {
        get
        {
            try
            {
                return SimulateUseItem.ItemUseModelList.Values.Where(item => item.Type == (int)Jallalio.QuestItemType.Boost);
            }
            catch
            {
                return null;
            }
        }
    }
}
