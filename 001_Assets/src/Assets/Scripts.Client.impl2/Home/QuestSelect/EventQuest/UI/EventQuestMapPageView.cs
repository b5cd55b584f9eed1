/*
 * Unity view for the event map screen, loaded from a prefab by Create, which exposes its footer
 * buttons, map, detail window and effects to the page that drives it. Assets load through
 * ResourceLoader. The background and logo loads return observables that a caller can wait on. The
 * map effect load runs on its own and is tied to this object's lifetime. The header is built
 * lazily on first read.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;
using Jallalio.Home.QuestSelect.Model;
namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
	public class EventQuestMapPageView : MonoBehaviour
	{
		[SerializeField]
		private GameObject root;

		[SerializeField]
		private RawImage imgEventLogo;

		[SerializeField]
		private Transform mapEffectParent;

		[SerializeField]
		private EventQuestMapBG bg;

		// フッターボタン(左から順)
		[SerializeField]
		public FooterButton btnShop;


		[SerializeField]
		public FooterButton btnAchievement;

		[SerializeField]
		public FooterButton btnStory;

		// イベントマップ
		[SerializeField]
		public EventQuestMap map;

		// マッププレイスの詳細ウィンドウ
		[SerializeField]
		public PlaceDetailWindow placeDetailWindow;

		// マップのタッチを防ぐカバー
		[SerializeField]
		public GameObject effectCover;

		// タイトルエフェクト
		[SerializeField]
		public EventTitleEffect titleEffect;

		[SerializeField]
		private LayoutElement leEffectiveArea;

		[SerializeField]
		private Transform headerParent;

		private EventQuestMapHeader _header;
		private GameObject mapEffect;

		public static EventQuestMapPageView Create()
		{
			var path = "Prefabs/UI/QuestSelect/EventQuest/EventQuestMapPageUI";
			return UICreator.CreatePage<EventQuestMapPageView>(path);
		}

		/// <summary>
		/// Cached after the first read, so every caller shares one header.
		/// </summary>
		public EventQuestMapHeader Header
		{
			get
			{
				if (_header == null)
				{
					_header = EventQuestMapHeader.Create(headerParent);
				}
				return _header;
			}
		}

		/// <summary>
		/// On the two wide aspects, the effective area loses the gap on both sides: a preferred
		/// width of 1000 with a distance of 40 becomes 920.
		/// </summary>
		public void Start()
		{
			if (CanvasManager.Instance.UIAspect == AspectType.IPhoneX ||
				CanvasManager.Instance.UIAspect == AspectType.AndroidWide)
			{
				leEffectiveArea.preferredWidth -= CanvasManager.Instance.DistanceCanvasAndUIArea * 2;
			}
		}

		/// <summary>
		/// Destroys the current effect first, so an id of 0 leaves the map with no effect.
		/// </summary>
		public void LoadMapEffect(int effectId)
		{
			if (this.mapEffect != null)
			{
				UnityEngine.Object.Destroy(this.mapEffect);
				this.mapEffect = null;
			}

			if (effectId == 0)
			{
				return;
			}

			var path = AssetPath.ToEventMapEffect(effectId);
			// The load is bound to this GameObject, so its subscription is disposed if the view is
			// destroyed before the load finishes.
			ResourceLoader
				.LoadFromAssetBundleAsync<GameObject>(path, this.gameObject, true)
				.Subscribe(obj =>
				{
					this.mapEffect = Instantiate(obj);
					mapEffect.transform.SetParent(this.mapEffectParent, false);
					try
					{
						// マップエフェクトがタッチイベントを防がないように設定する
						mapEffect.GetComponentsInChildren<UnityEngine.UI.Graphic>().ForEach(g =>
						{
							g.raycastTarget = false;
						});
					}
					catch
					{
						// 無くても進行に命に問題がないので処理を飛ばす
					}
				})
				.AddTo(this.gameObject);
		}

		public IObservable<Unit> LoadBG(int eventId)
		{
			return this.bg.SetImage(eventId);
		}

		public IObservable<Unit> LoadLogo(int eventId)
		{
			var path = AssetPath.ToEventLogo(eventId);
			return
				ResourceLoader
					.LoadFromAssetBundleAsync<UnityEngine.Texture>(path, this.gameObject)
					.Do(t =>
						{
							this.imgEventLogo.texture = t;
							// The logo rect takes the texture's pixel size; a 512 by 128 texture
							// gives a 512 by 128 rect.
							this.imgEventLogo.rectTransform.sizeDelta = new Vector2(t.width, t.height);
					})
					.Select(_ => Unit.Default)
					;
		}

		public void SetActive(bool active)
		{
			this.root.SetActive(active);
		}
	}
}
