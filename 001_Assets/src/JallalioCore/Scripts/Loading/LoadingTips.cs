/*
 * Shows one randomly chosen tip image while loading. Tips within their active period are laid out
 * as consecutive integer ranges sized by weight. A random number picks a range, and the chosen id
 * is marked as read in LocalTipsReadFlag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Master;
using UnityEngine;

namespace Jallalio
{
	public class LoadingTips : MonoBehaviour
	{
		[SerializeField]
		GameObject root;

		[SerializeField]
		GameObject frame;

		[SerializeField]
		Jallalio.UI.TipsImage tipsImage;

		public void Show()
		{
			root.SetActive(true);
			tipsImage.image.Value = string.Empty;
			
			Tips tips = null;
			
			frame.SetActive(false);
			// The frame stays hidden until the image reports a loaded texture.
			tipsImage.onSet = tex => {
				frame.SetActive(tex != null);
			};

			// If no tip is in its period, Last() throws. The exception is logged and the image
			// stays empty.
			try {
				var tipsId = LotteryTips();
				tips = Tips.Get(tipsId);
				LocalTipsReadFlag.SetFlag(tipsId);

			} catch(Exception e) {
				Debug.LogException(e);
				return;
			}
			
			if(tips != null) {
				tipsImage.image.Value = tips.image;
			}
		}
		
		public void Hide()
		{
			root.SetActive(false);
			tipsImage.onSet = null;
		}
		
		int LotteryTips() {
			var lotteryElements = CreateLotteryTable();
			
			// 全体の抽選結果の重さ
			int lotteryMax = lotteryElements.Last ().To + 1;

			int rand = UnityEngine.Random.Range(0, lotteryMax);
			
			var lotteryElement = lotteryElements.First (t => t.From <= rand && rand <= t.To);
			
			return lotteryElement.Id;
		}
		
		List<LotteryElement> CreateLotteryTable() {

			// 表示対象タイプを取得
			var lotteryTips = Tips.GetAll ().Where (m => TimeEx.IsWithInPeriod (m.start_at, m.end_at)).ToArray ();

			List<LotteryElement> lotteryElements = new List<LotteryElement> ();
			for(int i = 0; i < lotteryTips.Length; i++) {
			
				var tips = lotteryTips[i];
				var before = lotteryElements.LastOrDefault ();
				var from = 0;
				if(before != null) {
					// A weight of 0 still takes one slot, because From equals To.
					from = before.To + 1;
				}
				lotteryElements.Add (new LotteryElement() {
					From = from,
					To = from + tips.weight,
					Id = tips.tips_id,
				});
			}
			return lotteryElements;
		}

		class LotteryElement
		{
			public int From;
			public int To;
			public int Id;
		}
	}
}
