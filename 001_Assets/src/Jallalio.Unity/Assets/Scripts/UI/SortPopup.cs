/*
 * Sort popup built on CommonPopup that wraps the caller's positive and negative actions, so that
 * the sort content commits or reverts its choice first. Add must run before any button fires,
 * because the wrapped actions and the reset button all use the content it creates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Model;

namespace Jallalio.UI
{
	using UniRx;

	/// <summary>
	/// ソート用ポップアップ
	/// </summary>
	public class SortPopup : CommonPopup
	{
		[SerializeField]
		private ButtonEx btnInitFilter;	// フィルタリングはフィルタポップアップで行うが初期化のみここ

		[SerializeField]
		private Transform contentParent;

		// スタンプでいうカテゴリ
		private SortPopupContent content;

		public static SortPopup Create()
		{
			var path = "Prefabs/UI/Common/SortPopup";

			var popup = UICreator.CreatePopup<SortPopup>(path);

			return popup;
		}

		public override void SetData(
			string title,
			string message,
			string positive,
			string negative,
			Action onPositive,
			Action onNegative
		)
		{
			// 独自処理
			Action posi = () =>
			{
				content.Set();	// 左右に分けられたので、入力内容の反映はこれ
			};

			Action nega = () =>
			{
				content.Cancel();	// 入力内容をリセット
			};

			// Delegate combination runs content.Set before onPositive and content.Cancel before
			// onNegative, so the caller's handler sees the model already updated or restored.
			posi += onPositive;
			nega += onNegative;

			base.SetData(title, message, positive, negative, posi, nega);

			btnInitFilter.OnClickAsObservable()
						.Subscribe(_=>
						{
							// The subscription goes into the disposable inherited from
							// CommonPopup. Temp(0) only changes the pending selection; the model
							// changes only if positive is pressed afterwards.
							content.Temp(0);	// フィルタリング初期化。ソートは共通なので全て有効。
						})
						.AddTo(disposable);
		}

		// スタンプでいうカテゴリ
		public SortPopupContent Add(SortContentModel model)
		{
			// Each call replaces the stored reference, so only the latest content receives Set,
			// Cancel and Temp.
			content = SortPopupContent.Create(contentParent, model);
			return content;
		}
	}
}
