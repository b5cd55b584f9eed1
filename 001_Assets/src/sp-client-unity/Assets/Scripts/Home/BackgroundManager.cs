/*
 * Owns the home screen background: a RawImage showing a texture from an asset bundle, a cover
 * Image that fades over it, and a short zoom tween on the whole object. Loading and display are
 * split. LoadBG and LoadBGWithReflect fetch a texture into a private field, and only Reflect
 * copies it onto the RawImage, so callers can load first and show later. Loads switch
 * BackgroundEffect on, or off when no name resolves. If no instance exists yet, the Instance
 * getter builds the object hierarchy itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;

namespace Jallalio.Home {
	public class BackgroundManager : MonoBehaviour {
		#region Const

		const string ATELIER_WEAPON = "402";

		const string ATELIER_ITEM = "403";

		const string EXPEDITION = "404";

		const string FRIENDLY = "405";

		const string MISSION_SELECT = "501";

		const string SHOP = "801";

		const string ARCHIVE = "903";

		#endregion

		/// <summary>
		/// Builds the root as the first sibling of the default canvas area, so later siblings draw
		/// over it, with a child cover. Awake runs inside AddComponent before the RawImage and
		/// cover exist, so its lookups find nothing and both fields are set by hand afterwards.
		/// </summary>
		public static BackgroundManager Instance {
			get {
				if (instance == null) {
					var root = new GameObject ("background");
					var manager = root.AddComponent<BackgroundManager> ();
					manager.img = root.AddComponent<RawImage> ();

					root.transform.SetParent (CanvasManager.Instance.DefaultCanvasUIArea);
					root.transform.ResetTRS ();
					root.transform.SetAsFirstSibling ();
					root.GetComponent<RectTransform> ().FixParent ();
	
					var coverGo = new GameObject ("cover");
					manager.cover = coverGo.AddComponent<Image> ();

					coverGo.transform.SetParent (root.transform);
					coverGo.transform.ResetTRS ();
					coverGo.GetComponent<RectTransform> ().FixParent ();

					instance = manager;
				}
				return instance;
			}
		}

		/// <summary>
		/// InCover fades the cover to endAlpha and OutCover fades it back to startAlpha, both over
		/// startFadeSec. endFadeSec is only read through EndFadeSec.
		/// </summary>
		[SerializeField] private float startFadeSec;
		[SerializeField] private float endFadeSec;
		[SerializeField] private float startAlpha;
		[SerializeField] private float endAlpha;

		private Tweener fadeTweener;
		private Tweener scaleTweener;

		private Image cover;

		public RawImage img{ get; private set;}

		public float EndFadeSec {
			get {
				return this.endFadeSec;
			}
		}

		public Tweener _FadeTweener{
			get {
				return this.fadeTweener;
			}
		}

		private Texture texture;

		[SerializeField] private float zoomScale = 1.03f;
		[SerializeField] private float zoomAnimSec = 0.1666f; //10フレーム

		static BackgroundManager instance;
		/// <summary>
		/// Keeps the first instance. A later one still fills its own img and cover from its
		/// hierarchy but does not replace the static instance.
		/// </summary>
		void Awake ()
		{	
			if (instance == null) {
				instance = this;
			}

			img = GetComponent<RawImage> ();
			cover = GetComponentInChildren<Image> ();
		}
			
		/// <summary>
		/// Maps the type to a background name. Default, and any value not listed, leaves the name
		/// empty. User reads the local user's chosen home background id.
		/// </summary>
		public IObservable<Unit> LoadBG (BGType type)
		{
			var name = string.Empty;

			switch (type) {
			case BGType.Default:
				break;
			case BGType.AtelierWeapon:
				name = ATELIER_WEAPON;
				break;
			case BGType.AtelierItem:
				name = ATELIER_ITEM;
				break;
			case BGType.Expedition:
				name = EXPEDITION;
				break;
			case BGType.Friendly:
				name = FRIENDLY;
				break;
			case BGType.Shop:
				name = SHOP;
				break;
			case BGType.Archive:
				name = ARCHIVE;
				break;
			case BGType.MissionSelect:
				name = MISSION_SELECT;
				break;
			case BGType.User:
				name = Jallalio.Master.Background.Get(LocalUser.Instance.HomeBgId.Value).file_path;
				break;
			}

			// With no name, the stored texture is cleared, the effect is hidden and the stream
			// emits at once. A later Reflect then makes the image transparent.
			if (string.IsNullOrEmpty (name)) {
				texture = null;

                if (BackgroundEffect.Instance != null)
                {
                    BackgroundEffect.Instance.SetActive(false);
                }

				return Observable.ReturnUnit ();
			}

            if (BackgroundEffect.Instance != null)
            {
                BackgroundEffect.Instance.SetActive(true);
            }

			var bundleName = AssetPath.ToBackground (name);

			return LoadCore(bundleName, false);
		}

		public IObservable<Unit> LoadBG(int background_id){
            if (BackgroundEffect.Instance != null)
            {
                BackgroundEffect.Instance.SetActive(true);
            }

			var name = Jallalio.Master.Background.Get(background_id).file_path;
			var bundleName = AssetPath.ToBackground(name);
			return LoadCore(bundleName, false);
		}
			
		public IObservable<Unit> LoadBGWithReflect (int background_id)
		{
            if (BackgroundEffect.Instance != null)
            {
                BackgroundEffect.Instance.SetActive(true);
            }

			var name = Jallalio.Master.Background.Get(background_id).file_path;
			var bundleName = AssetPath.ToBackground(name);
			return LoadCore(bundleName, true);
		}

		/// <summary>
		/// Stores the loaded texture. With withReflect it is shown immediately; otherwise it waits
		/// for a call to Reflect.
		/// </summary>
		IObservable<Unit> LoadCore(string path, bool withReflect){
			return Observable.Create<Unit>((observer) =>  {
				return ResourceLoader.LoadFromAssetBundleAsync<Texture>(path, gameObject, 
					priority: LoadPriority.Normal)
					.Subscribe(tex => {
						texture = tex;

						if (withReflect) {
							Reflect();
						}
						observer.OnNext(Unit.Default);
						observer.OnCompleted();
					});
			});
		}

		/// <summary>
		/// A null texture hides the image by making it fully transparent, so the previously
		/// assigned texture stays on the RawImage.
		/// </summary>
		public void Reflect(){
			if (texture != null) {
				img.color = Color.white;

				img.texture = texture;
			} else {
				img.color = Color.clear;
			}
		}

		public void InCover ()
		{
			// The tween is kept so callers can watch it through _FadeTweener. SetUpdate(true) runs
			// it independently of Time.timeScale.
			fadeTweener = cover.DOFade (endAlpha, startFadeSec)
				.SetUpdate(true);
		}

		public void OutCover ()
		{
			fadeTweener = cover.DOFade (startAlpha, startFadeSec)
				.SetUpdate (true);
		}

		public void ZoomIn ()
		{
			// The previous scale tween is killed first, so only one scale animation drives the
			// transform at a time.
			scaleTweener.Kill ();

			scaleTweener = transform.DOScale (zoomScale, zoomAnimSec)
				.SetUpdate (true);
		}

		public void ZoomOut(){
			scaleTweener.Kill ();

			scaleTweener = transform.DOScale (1f, zoomAnimSec)
				.SetUpdate (true);
		}
	}
}
