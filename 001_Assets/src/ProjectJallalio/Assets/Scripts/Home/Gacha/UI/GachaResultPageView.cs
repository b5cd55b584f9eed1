/*
 * Shows a draw result. It lays out one icon per drawn unit, exposes the OK, again and icon clicks
 * as observables, and switches the buttons and a shared counter label on and off. Create builds it
 * from a prefab, SetUnits rebuilds the icons, and OnClickResultIcon follows whatever icons are
 * current. SetActive and IsActive act on the root object, not on this component's own GameObject.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Jallalio.Home.Gacha.Model;
using DG.Tweening;
using Jallalio.UI;


namespace Jallalio.Home.Gacha.UI
{
	public class GachaResultPageView : MonoBehaviour
	{
		[SerializeField] GameObject root = null;
		[SerializeField] public GachaHeader header = null;
		[SerializeField] Transform parentIcon = null;
		[SerializeField] ButtonEx btnToGacha = null;
		[SerializeField] ButtonEx btnAgain = null;
		[SerializeField] Text txtToGacha = null;
		[SerializeField] GameObject goNextStepCount = null;
		[SerializeField] Text txtNextStepCount = null;

		ReactiveCollection<GachaResultIcon> gachaResultIcons = new ReactiveCollection<GachaResultIcon>();

		IObservable<int> _onClickResultIcon;

		public static GachaResultPageView Create()
		{
			string path = "Prefabs/UI/Gacha/GachaResultPageUI";
			return UICreator.CreatePage<GachaResultPageView>(path);
		}


		/// <summary>
		/// OKを押したときに通知するインターフェイス
		/// </summary>
		public IObservable<Unit> OnClickOK
		{
			get { return this.btnToGacha.OnClickAsObservable(); }
		}

		/// <summary>
		/// もう一回引くを押したときに通知するインターフェイス
		/// </summary>
		public IObservable<Unit> OnClickAgain
		{
			get { return this.btnAgain.OnClickAsObservable(); }
		}

		/// <summary>
		/// ガチャ結果アイコンを押下したときに通知するインターフェイス
		/// そのアイコンの持ってるユニットIDを通知してくれる
		/// </summary>
		public IObservable<int> OnClickResultIcon
		{
			get
			{
				if (this._onClickResultIcon == null)
				{
					// The stream emits once at the start and again on each change in icon count,
					// and each emission builds a merged click stream over the icons present at
					// that moment. Switch drops the previous merged stream, and Publish with
					// RefCount shares one subscription among all subscribers. Clear and each Add
					// in SetUnits change the count, so after SetUnits the stream covers every new
					// icon.
					this._onClickResultIcon = this.gachaResultIcons
						.ObserveCountChanged()
						.Select(_ => Unit.Default)
						.StartWith(Unit.Default)
						.Select(_ => 
						{
							return Observable.Merge(gachaResultIcons.Select(i => i.OnClick));
						})
						.Switch()
						.Publish()
						.RefCount();
				}

				return this._onClickResultIcon;
			}
		}


		/// <summary>
		/// 表示しているかどうかを判定する
		/// </summary>
		public bool IsActive
		{
			get { return this.root.activeSelf; }
		}

		/// <summary>
		/// 表示非表示の切り替え
		/// </summary>
		public void SetActive(bool active)
		{
			this.root.SetActive(active);
		}


		/// <summary>
		/// OKボタンの表示を切り替える
		/// </summary>
		public void SetActiveOKButton(bool active)
		{
			this.btnToGacha.gameObject.SetActive(active);
		}

		/// <summary>
		/// OKボタンの表示を切り替える
		/// </summary>
		public void SetTextOKButton(string str)
		{
			this.txtToGacha.text = str;
		}

		/// <summary>
		/// もう一回引くボタンの表示を切り替える
		/// </summary>
		public void SetActiveAgainButton(bool active)
		{
			this.btnAgain.gameObject.SetActive(active);
		}

		/// <summary>
		/// もう一回引くボタンの動作を切り替える
		/// </summary>
		public void SetGrayoutAgainButton(bool grayout)
		{
			this.btnAgain.interactable = !grayout;
		}

		/// <summary>
		/// 次ステップ情報の表示を切り替える
		/// </summary>
		public void SetActiveNextStepCount(bool active, int count = 0)
		{
			// This method and SetActiveExecuteCountLeft share one object and text, so whichever is
			// called last decides what shows; count defaults to 0 when only hiding.
			this.goNextStepCount.SetActive(active);
			this.txtNextStepCount.text = "gacha_next_step_left".GetWordFormat(count);
		}

		/// <summary>
		/// 確定引き回数の表示を切り替える
		/// </summary>
		public void SetActiveExecuteCountLeft(bool active,  int count = 0)
		{
			this.goNextStepCount.SetActive(active);
			this.txtNextStepCount.text = "gacha_execute_count_left_size".GetWordFormat(count);
		}

		/// <summary>
		/// 獲得したユニットを設定する
		/// </summary>
		public void SetUnits(GachaResultDTO.Unit[] units)
		{
			// もともと表示しているガチャアイコンはすべて削除する
			foreach (Transform child in this.parentIcon)
			{
				// Old icons are destroyed and the list is cleared before new icons are added.
				// StartReplaceAnimation and the click stream read the list, not the children.
				GameObject.Destroy(child.gameObject);
			}

			this.gachaResultIcons.Clear();

			// 獲得したユニット情報を分析して操作する
			for (int i = 0; i < units.Length; i++)
			{
				GachaResultIcon icon = GachaResultIcon.Create(this.parentIcon);
				GachaResultDTO.Unit u = units[i];
				icon.SetData(u);
				icon.SetActive(true);
				this.gachaResultIcons.Add(icon);
			}
		}

		public void StartReplaceAnimation()
		{
			// 被りが存在する場合は、ガチャアイコンのアニメーションを差し替える
			foreach (GachaResultIcon icon in this.gachaResultIcons)
			{
				// Only icons whose unit was replaced switch to the replacement animation.
				if (icon.Unit.IsReplaced)
				{
					icon.StartReplaceAnimation();
				}
			}
		}

		void OnDestroy()
		{
			// Disposing the collection when the view is destroyed ends the count-change stream
			// that OnClickResultIcon is built on.
			this.gachaResultIcons.DisposeSafe();
		}
	}
}
