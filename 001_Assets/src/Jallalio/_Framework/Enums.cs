/// <summary>
/// QuestItem and Item are aliases of BattleItem (0); BoostItem is 1.
/// </summary>
public enum QuestItemSettingMode{
	BattleItem,
	BoostItem,
	QuestItem = BattleItem,
	Item = BattleItem,
}
