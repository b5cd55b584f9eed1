// ADVの画面: メッセージ、ログ、選択肢、背景、スチル、演出の各パーツとメニューボタンを持つ
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UniRx;
using UnityEngine.UI;

namespace Jallalio.Adv
{
	public class AdvView : MonoBehaviour
	{
		/// <summary>
		/// These values are multiplied by the view width to place or slide the backgrounds: Left
		/// puts an image one width to the left, and Right one width to the right.
		/// </summary>
		public enum BackgroundPos
		{
			Left = -1,
			Center = 0,
			Right = 1,
		}

		public AdvMessageWindowManager MessageWindow { get { return messageWindow; } }
		public AdvMessageLogWindow LogWindow { get { return logWindow; } }
		public AdvSelectMsg SelectMsg { get { return selectMsg; } }
		public AdvSpeaker SpeakerText { get { return speakerText; } }
		public AdvTelop Telop { get { return telop; } }
		public ScreenFade Fade { get { return fade; } }
		public AdvFlashEffect FlashEffect { get { return flashEffect; } }
		public GameObject ObjectsRoot { get { return objectsRoot; } }
		public GameObject CharacterRoot { get { return characterRoot; } }
		public Transform EffectRoot { get { return effectRoot; } }
		public Transform MonitorRoot { get { return monitorRoot; } }
		public Button TapArea { get { return tapArea; } }
		public Button AutoButton { get { return autoButton; } }
		public Button LogButton { get { return logButton; } }
		public Button SettingsButton { get { return settingsButton; } }
		public Button SkipButton { get { return skipButton; } }

		/// <summary>
		/// Passes straight through to the fade Image's color.
		/// </summary>
		public Color BackgroundFadeColor
		{
			get { return backgroundFade.color; }
			set { backgroundFade.color = value; }
		}

		/// <summary>
		/// Resets the parts to hidden or stopped; the main background and its texture are left as
		/// they are.
		/// </summary>
		public void Init()
		{
			messageWindow.Init();
			messageWindow.HideAll();
			logWindow.Show(false);
			selectMsg.Init();
			telop.Init();
			backgroundPan.Stop();
			still.gameObject.SetActive(false);
			subBackground.gameObject.SetActive(false);
			backgroundGauss.gameObject.SetActive(false);
		}

		/// <summary>
		/// The four menu buttons are toggled together; the tap area stays as it is.
		/// </summary>
		public void ShowFunctionButton(bool show)
		{
			autoButton.gameObject.SetActive(show);
			logButton.gameObject.SetActive(show);
			settingsButton.gameObject.SetActive(show);
			skipButton.gameObject.SetActive(show);
		}

		public AdvBackgroundPan GetBackgroundPan()
		{
			return backgroundPan;
		}

		/// <summary>
		/// Loads and instantiates the named transition prefab on first use and reuses that instance
		/// afterwards, so each effect name has at most one instance.
		/// </summary>
		public AdvTransition GetTransition(string effect)
		{
			if (!transitions.ContainsKey(effect))
			{
				var prefab = ResourceLoader.Load<AdvTransition>("Adv/Prefabs/Transition/" + effect);
				transitions.Add(effect, Instantiate(prefab, transitionRoot));
			}
			return transitions[effect];
		}

		public void StopTransitions()
		{
			// Only transitions that have already been created are stopped.
			foreach (var transition in transitions.Values)
			{
				transition.Stop();
			}
		}

		public void SetScreenEffect(string mode, bool show)
		{
			// Uses the same lazy cache as the transitions; show only toggles the cached object's
			// active state.
			if (!screenEffects.ContainsKey(mode))
			{
				var prefab = ResourceLoader.Load<GameObject>("Adv/Prefabs/ScreenEffect/" + mode);
				screenEffects.Add(mode, Instantiate(prefab, screenEffectRoot));
			}
			screenEffects[mode].SetActive(show);
		}

		public void SetBackground(AdvCommandDefine.BackgroundResourceType type, string file, bool show, Color color)
		{
			LoadImage(background, type, file, show, color);
		}

		public void SetSubBackground(AdvCommandDefine.BackgroundResourceType type, string file, bool show, Color color)
		{
			LoadImage(subBackground, type, file, show, color);
		}

		public void SetSubBackgroundPosition(BackgroundPos pos)
		{
			// For a view 1080 wide, Right gives x = 1080.
			subBackground.rectTransform.anchoredPosition = new Vector2((int)pos * Width, 0f);
		}

		/// <summary>
		/// Slides the main background to pos × Width while the sub background moves to 0. For
		/// example, with the sub placed at Right (x = +W) and pos set to Left, the pair moves one
		/// width to the left.
		/// </summary>
		public Tween BackgroundSlide(BackgroundPos pos, float time)
		{
			return DOTween.Sequence()
				.Append(background.rectTransform.DOAnchorPosX((int)pos * Width, time))
				.Join(subBackground.rectTransform.DOAnchorPosX(0f, time))
				.OnComplete(() =>
				{
					// On completion the sub background's texture, color and visibility are copied
					// to the main one, the main one returns to 0 and the sub is hidden, so the
					// main image is again the one on screen.
					background.texture = subBackground.texture;
					background.color = subBackground.color;
					background.gameObject.SetActive(subBackground.gameObject.activeSelf);
					background.rectTransform.anchoredPosition = Vector2.zero;
					subBackground.gameObject.SetActive(false);
				});
		}

		public void HideNonActiveBackground()
		{
			subBackground.gameObject.SetActive(false);
		}

		public void SetBackgroundPan(AdvCommandDefine.BackgroundResourceType type, string file, bool show)
		{
			// Hiding stops the pan without loading anything.
			if (!show)
			{
				backgroundPan.Stop();
				return;
			}
			ResourceLoader.LoadFromAssetBundleAsync<Texture>(GetImagePath(type, file), gameObject).Subscribe(texture =>
			{
				// The pan starts only after the texture has been set.
				backgroundPan.SetBackground(texture);
				backgroundPan.Play();
			}).AddTo(this);
		}

		public void BackgroundGauss(bool enable, float value)
		{
			backgroundGauss.gameObject.SetActive(enable);
			// value sets only the alpha of a white tint.
			backgroundGauss.color = new Color(1f, 1f, 1f, value);
		}

		public void SetStill(string file, bool show)
		{
			// Stills always use a white tint.
			LoadImage(still, AdvCommandDefine.BackgroundResourceType.Still, file, show, Color.white);
		}

		private static string GetImagePath(AdvCommandDefine.BackgroundResourceType type, string file)
		{
			// Uses the enum name, so Still with file s01 gives TextureAdvStill/s01.
			return string.Format("TextureAdv{0}/{1}", type, file);
		}

		private float Width
		{
			// Read from the RectTransform on each use, so it follows layout changes.
			get { return GetComponent<RectTransform>().rect.width; }
		}

		private void LoadImage(RawImage image, AdvCommandDefine.BackgroundResourceType type, string file, bool show, Color color)
		{
			// Visibility is set first; a hidden image or an empty file returns early, leaving the
			// old texture and color in place.
			image.gameObject.SetActive(show);
			if (!show || string.IsNullOrEmpty(file))
			{
				return;
			}
			image.color = color;
			// The texture arrives asynchronously and is assigned once loaded; AddTo(this) drops
			// the subscription if the view is destroyed first.
			ResourceLoader.LoadFromAssetBundleAsync<Texture>(GetImagePath(type, file), gameObject).Subscribe(texture =>
			{
				image.texture = texture;
			}).AddTo(this);
		}

		[SerializeField] private GameObject objectsRoot;
		[SerializeField] private RawImage background;
		[SerializeField] private RawImage subBackground;
		[SerializeField] private AdvBackgroundPan backgroundPan;
		[SerializeField] private RawImage backgroundGauss;
		[SerializeField] private Image backgroundFade;
		[SerializeField] private GameObject characterRoot;
		[SerializeField] private Transform monitorRoot;
		[SerializeField] private Transform effectRoot;
		[SerializeField] private RawImage still;
		[SerializeField] private Transform screenEffectRoot;
		[SerializeField] private Transform transitionRoot;
		[SerializeField] private AdvFlashEffect flashEffect;
		[SerializeField] private AdvTelop telop;
		[SerializeField] private Button tapArea;
		[SerializeField] private AdvMessageWindowManager messageWindow;
		[SerializeField] private AdvSpeaker speakerText;
		[SerializeField] private AdvSelectMsg selectMsg;
		[SerializeField] private Button autoButton;
		[SerializeField] private Button logButton;
		[SerializeField] private Button settingsButton;
		[SerializeField] private Button skipButton;
		[SerializeField] private AdvMessageLogWindow logWindow;
		[SerializeField] private ScreenFade fade;

		/// <summary>
		/// Per-name caches filled by GetTransition and SetScreenEffect; nothing here clears them.
		/// </summary>
		private Dictionary<string, AdvTransition> transitions = new Dictionary<string, AdvTransition>();
		private Dictionary<string, GameObject> screenEffects = new Dictionary<string, GameObject>();
	}
}
