/*
 * Fills a unit icon's style, rarity frame, background and face from the unit master. SetFriendIcon
 * takes the rarity from the caller, while Set uses the unit's master rarity. Both hide the level
 * badge, which SetLv shows afterwards. An unknown unit id makes either setter return and leave the
 * previous display unchanged.
 */
using Jallalio.Master;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio
{
	public class FriendUnitIcon : MonoBehaviour
	{
		[SerializeField] private RarityFrameImage imgFrame;
		[SerializeField] private RarityBGImage imgFrameBg;
		[SerializeField] private UnitFaceImage unitFace;
		[SerializeField] private StyleIconImage imgStyleIcon;
		[SerializeField] private GameObject imgLv;
		[SerializeField] private Text txtLv;

		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="unitId"></param>
		/// <param name="rarity"></param>
		public void SetFriendIcon(int unitId, int rarity)
		{
			var model = Unit.Get(unitId);
			if (model == null)
			{
				return;
			}

			imgStyleIcon.style.Value = model.style;
			imgFrameBg.rarity.Value = rarity;
			imgFrame.rarity.Value = rarity;
			unitFace.unitID.Value = unitId;

			if (imgLv != null) imgLv.SetActive(false);
			if (txtLv != null) txtLv.gameObject.SetActive(false);
		}

		public void Set(int unitId)
		{
			var model = Unit.Get(unitId);
			if (model == null)
			{
				return;
			}

			imgStyleIcon.style.Value = model.style;
			imgFrameBg.rarity.Value = model.rarity;
			imgFrame.rarity.Value = model.rarity;
			unitFace.unitID.Value = unitId;

			if (imgLv != null) imgLv.SetActive(false);
			if (txtLv != null) txtLv.gameObject.SetActive(false);
		}

		public void SetLv(int lv)
		{
			// The level shows only when both the badge and its text are assigned; otherwise
			// nothing changes.
			if (imgLv != null && txtLv != null)
			{
				imgLv.SetActive(true);
				txtLv.text = lv.ToString();
				txtLv.gameObject.SetActive(true);
			}
		}
	}
}
