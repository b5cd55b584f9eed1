// マスタ LoginBonus.login_bonus_type の値 (LoginBonusPage.LoginBonusType と同じ番号、TEST は検証用)
namespace Jallalio.Master {
	public enum LoginBonusType {
		EVENT = 3,
		BIRTHDAY = 4,
		TEST = 5,
	}
}
