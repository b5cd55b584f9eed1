/*
 * Previews a unit's level-up from a chosen set of experience materials without changing the unit.
 * Update captures the unit's experience model, style and gold cost per material, then clears the
 * selection. AddMaterial, RemoveMaterial and ClearMaterial edit the selection and call
 * UpdateSimulate, which sums the experience and gold. Pushing the sum into simulateAddExp triggers
 * the constructor's subscription, which recomputes the simulated level, the remaining experience,
 * the capped total and the max flag. ExpRate multiplies all material experience and defaults to 0,
 * so it has to be set before materials give any gain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Jallalio;
using Jallalio.Model;
public class SimulateLvup : IDisposable
{
    #region member values
    /// <summary>
    /// The subscription handle; Dispose releases it after the properties.
    /// </summary>
    IDisposable disposable;
    public List<ItemModel> SelectMaterials { get; private set; } = new List<ItemModel>();
    IntReactiveProperty simulateAddExp = new IntReactiveProperty();
    IntReactiveProperty needGold = new IntReactiveProperty();
    IntReactiveProperty simulateLevel = new IntReactiveProperty();
    IntReactiveProperty simulateRemainExp = new IntReactiveProperty();
    IntReactiveProperty simulateTotalExp = new IntReactiveProperty();
    IntReactiveProperty selectMaterialCount = new IntReactiveProperty();
    BoolReactiveProperty isExpMax = new BoolReactiveProperty();

    /// <summary>
    /// style picks each material's experience value, and gold is the cost per single material unit.
    /// </summary>
    int style = 0;
    int gold = 0;
    #endregion
    #region constructor
    public SimulateLvup(UserUnitModel userUnit)
    {
        Update(userUnit);
        // UniRx sends a ReactiveProperty's current value on Subscribe, so the simulated values are
        // computed right away, even though Update above ran before this subscription existed.
        disposable = simulateAddExp.Subscribe(e =>
        {
            // The calculator gets the current experience plus the added amount; for example, Exp
            // 500 with 200 added is queried as 700.
            var sim = Calculator.LevelExpInfo(lvExpModel.Exp + e, lvExpModel.TotalExpSectionsByMaxLevel.ToArray());
            simulateLevel.Value = sim.Item1;
            simulateRemainExp.Value = sim.Item2;
            simulateTotalExp.Value = lvExpModel.Exp + e;
            // The total is capped, but the level and remaining experience come from the uncapped
            // sum. With 900 reached and MaxLevelExp 800, the total shows 800 and IsExpMax is true.
            isExpMax.Value = simulateTotalExp.Value >= MaxLevelExp;
            if (isExpMax.Value)
            {
                simulateTotalExp.Value = MaxLevelExp;
            }
        });
    }
    #endregion
    #region public methods
    public void Update(UserUnitModel userUnit)
    {
        lvExpModel = userUnit.LvExp;
        style = userUnit.Style;
        // The cost per material unit depends on the current level and the unit's growth coin
        // settings.
        gold = Calculator.CalcGold(userUnit.Level, userUnit.UnitGrowth.lvup_coin_min, userUnit.UnitGrowth.lvup_coin_max, userUnit.UnitGrowth.lvup_coin);
        MaxLevelExp = lvExpModel.TotalExpByLevel(lvExpModel.MaxLevel);
        // Clearing drops materials chosen for the previous state and recalculates everything
        // against the new unit.
        ClearMaterial();
    }
    #endregion
    #region properties
    LvExpModel lvExpModel { get; set; }
    public int MaxLevelExp { get; private set; }
    public float ExpRate { get; set; }
    public IReadOnlyReactiveProperty<int> NeedGold => needGold;
    public IReadOnlyReactiveProperty<int> SimulateLevel => simulateLevel;
    public IReadOnlyReactiveProperty<int> SimulateAddExp => simulateAddExp;
    public IReadOnlyReactiveProperty<int> SimulateRemainExp => simulateRemainExp;
    public IReadOnlyReactiveProperty<int> SimulateTotalExp => simulateTotalExp;
    public IReadOnlyReactiveProperty<int> SelectMaterialCount => selectMaterialCount;
    public IReadOnlyReactiveProperty<bool> IsExpMax => isExpMax;
    #endregion
    #region materials
    public void AddMaterial(int item_id)
    {
        // Materials are merged by id, so each item_id appears in the list only once.
        var mat = SelectMaterials.Find(m => m.id == item_id);
        if (mat != null)
        {
            mat.amount++;
        }
        else
        {
            var material = new ItemModel(item_id, 1);
            SelectMaterials.Add(material);
        }
        UpdateSimulate();
    }
    public void RemoveMaterial(int item_id)
    {
        var mat = SelectMaterials.Find(m => m.id == item_id);
        if (mat != null)
        {
            mat.amount--;
            // An entry is removed when it reaches 0, so the list only holds positive amounts.
            if (mat.amount == 0) SelectMaterials.Remove(mat);
        }
        else
        {
            // Removing an id that isn't selected only logs, and the simulation is still refreshed.
            Debug.LogError("出来ないはずの操作");
        }
        UpdateSimulate();
    }
    public void ClearMaterial()
    {
        SelectMaterials.Clear();
        UpdateSimulate();
    }
    /// <summary>
    /// カードの保持数から選択数を引いて利用可能なカード数計算
    /// </summary>
    public int AvailableCount(int item_id)
    {
        // For example, owning 5 with 2 selected leaves 3; an item the user doesn't own counts as 0
        // owned.
        var selectAmount = 0;
        var selectMat = SelectMaterials.Find(m => m.id == item_id);
        if (selectMat != null) selectAmount = selectMat.amount;
        ItemModel mat = null;
        LocalUser.Instance.ItemExp.TryGetValue(item_id, out mat);
        int matAmount = mat != null ? mat.amount : 0;
        return matAmount - selectAmount;
    }
    #endregion
    #region simulate
    void UpdateSimulate()
    {
        int addExp = 0;
        int selectCount = 0;
        if (!SelectMaterials.IsNullOrNotAny())
        {
            SelectMaterials.ForEach(mat =>
            {
                var raw = Calculator.CalcExp(mat.id, style);
                // Rounding happens per entry: raw 33, amount 1, rate 1.5 gives 49.5, rounded up to
                // 50. Summing across entries can therefore exceed a single rounding of the total.
                addExp += Mathf.CeilToInt(raw * mat.amount * ExpRate);
            });
            selectCount = SelectMaterials.Select(mat => mat.amount).Sum();
        }
        // Forcing notification reruns the subscription even when the value is unchanged, for
        // example 0 after switching to a new unit.
        simulateAddExp.SetValueAndForceNotify(addExp);
        selectMaterialCount.SetValueAndForceNotify(selectCount);
        // For example, a cost of 100 with 3 selected units needs 300. A plain Value assignment
        // notifies only when the amount changes.
        needGold.Value = gold * selectCount;
    }
    /// <summary>
    /// Sets the added experience directly, leaving the material list, the count and the gold
    /// untouched.
    /// </summary>
    public void UpdateAddExp(int addExp)
    {
        simulateAddExp.SetValueAndForceNotify(addExp);
    }
    #endregion

    /// <summary>
    /// Each property is disposed before the subscription on simulateAddExp.
    /// </summary>
    public void Dispose()
    {
        simulateAddExp?.Dispose();
        needGold?.Dispose();
        simulateLevel?.Dispose();
        simulateRemainExp?.Dispose();
        simulateTotalExp?.Dispose();
        selectMaterialCount?.Dispose();
        isExpMax?.Dispose();
        disposable?.Dispose();
    }
}
