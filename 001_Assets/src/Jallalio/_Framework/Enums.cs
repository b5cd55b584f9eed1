public enum QuestItemSettingMode{
	BattleItem,
	BoostItem,
}
