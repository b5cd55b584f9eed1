// ADVの再生: シナリオ(Adv/<file>)と共通設定(Adv/CommonSettings)のファイルを読み、AdvCommand でコマンドを実行して、
// タップ、オート、ログ、設定、スキップで進め、最後まで進んだら画面を閉じて終了を知らせる
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Adv
{
	public class AdvPresenter : IDisposable
	{
		private const float AutoWaitTimeMax = 5f;
		private const string CommonSettingsFile = "CommonSettings";

		public static float AutoMsgSpeed
		{
			// The value is read fresh on each call. For example, a setting of 0.4 gives 0.4 × 5 =
			// 2 seconds of pause before auto mode advances.
			get { return UserSettings.Instance.AdvAutoWaitTime.Value * AutoWaitTimeMax; }
		}

		/// <summary>
		/// Merged with the skip button below, so pushing a value here ends playback the same way
		/// Skip does.
		/// </summary>
		public Subject<Unit> OnBack { get; } = new Subject<Unit>();

		public AdvPresenter(Transform parent) : this(null, parent)
		{
		}

		public AdvPresenter(Action onEnd, Transform parent = null)
		{
			this.onEnd = onEnd;
			var prefab = ResourceLoader.Load<AdvView>(AssetPath.AdvPrefabPath);
			view = UnityEngine.Object.Instantiate(prefab, parent != null ? parent : CanvasManager.Instance.FrontParent);
			view.Init();
			model = new AdvModel();
			command = new AdvCommand(view, model);
			// When the executor runs out of commands it calls End, which disposes this presenter
			// and then fires onEnd.
			model.CommandExecutor.OnEnd = End;

			view.TapArea.OnClickAsObservable().Subscribe(_ => OnTap()).AddTo(disposables);
			view.AutoButton.OnClickAsObservable().Subscribe(_ => model.IsAuto.Value = !model.IsAuto.Value).AddTo(disposables);
			view.LogButton.OnClickAsObservable().Subscribe(_ => model.IsShowMessageLog.Value = true).AddTo(disposables);
			view.LogWindow.OnCloseButtonClickAsObservable().Subscribe(_ => model.IsShowMessageLog.Value = false).AddTo(disposables);
			view.SettingsButton.OnClickAsObservable().Subscribe(_ => model.SettingsPopup.OpenPopup()).AddTo(disposables);
			view.SkipButton.OnClickAsObservable().Merge(OnBack).Subscribe(_ => End()).AddTo(disposables);
			model.IsShowMessageLog.Subscribe(show => view.LogWindow.Show(show)).AddTo(disposables);
			// Turning auto on restarts the countdown at the full wait instead of a leftover value.
			model.IsAuto.Where(auto => auto).Subscribe(_ => model.AutoModeWaitTime = AutoMsgSpeed).AddTo(disposables);
			Observable.EveryUpdate().Subscribe(_ => Update()).AddTo(disposables);
		}

		private static string GetPath(string file)
		{
			return "Adv/" + file;
		}

		public IObservable<Unit> LoadAdvAsync(string file)
		{
			// This chain is cold, so nothing loads until it is subscribed. Common settings are
			// fetched and parsed before the scenario, so model.CommonSettings is already set when
			// Play runs.
			return Load(CommonSettingsFile)
				.Do(path => model.CommonSettings = AdvCommandIO.ReadCommonSettings(System.IO.File.ReadAllBytes(path)))
				.SelectMany(_ => Load(file))
				.Select(path =>
				{
					Play(AdvCommandIO.TryReadFile(path));
					return Unit.Default;
				});
		}

		public void LoadAdv(string file)
		{
			// Tying the subscription to disposables cancels a load still in flight if the
			// presenter is disposed.
			LoadAdvAsync(file).Subscribe().AddTo(disposables);
		}

		public void ShowMenu(bool enabled)
		{
			view.ShowFunctionButton(enabled && command.IsActiveFunctionButtons);
		}

		public void Dispose()
		{
			// A null view marks a disposed presenter, so repeated Dispose or End calls do nothing.
			if (view == null)
			{
				return;
			}
			// Subscriptions are disposed first, so no tap or per-frame callback reaches the model
			// after it is disposed.
			disposables.Dispose();
			command.Dispose();
			model.Dispose();
			UnityEngine.Object.Destroy(view.gameObject);
			view = null;
		}

		private IObservable<string> Load(string file)
		{
			var name = AssetBundleManagerEx.GetAssetBundleName(GetPath(file));
			// Downloads the bundle only when needed and registers it with AdvAssetBundleManager;
			// either way the result emits LocalPathRoot joined with the bundle name.
			var download = AssetBundleManagerEx.IsNeedDownload(name)
				? AssetBundleManagerEx.DownloadAssetBundles(new[] { name }).AsSingleUnitObservable().Do(_ => AdvAssetBundleManager.AddAsset(name))
				: Observable.ReturnUnit();
			return download.Select(_ => AssetBundleManagerEx.LocalPathRoot + name);
		}

		private void Play(AdvCommandFile commandFile)
		{
			model.CommandFile = commandFile;
			model.Init();
			model.CommandExecutor.ReadCommand(commandFile.Commands.ToArray());
			model.CommandExecutor.Next();
		}

		private void OnTap()
		{
			// Taps are ignored while commands are locked, a timed wait is running, or the log is
			// open.
			if (model.IsCommandLock || model.WaitTime > 0 || model.IsShowMessageLog.Value)
			{
				return;
			}
			// A first tap on text that is still being shown completes it; only a tap on finished
			// text advances.
			if (!view.MessageWindow.Current.IsFinished)
			{
				view.MessageWindow.Current.Skip();
				return;
			}
			model.CommandExecutor.Next();
		}

		private void Update()
		{
			if (!model.IsInitialized.Value || !model.CommandExecutor.IsRun || model.IsCommandLock || model.IsShowMessageLog.Value)
			{
				return;
			}
			// A timed wait pauses auto mode and advances by itself: a WaitTime of 0.5 at 60 frames
			// a second runs out after about 30 frames.
			if (model.WaitTime > 0)
			{
				model.WaitTime -= Time.deltaTime;
				if (model.WaitTime <= 0)
				{
					model.CommandExecutor.Next();
				}
				return;
			}
			// Auto mode counts down only after the current message has finished, then resets the
			// wait and advances.
			if (model.IsAuto.Value && view.MessageWindow.Current.IsFinished)
			{
				model.AutoModeWaitTime -= Time.deltaTime;
				if (model.AutoModeWaitTime <= 0)
				{
					model.AutoModeWaitTime = AutoMsgSpeed;
					model.CommandExecutor.Next();
				}
			}
		}

		private void End()
		{
			if (view == null)
			{
				return;
			}
			// Dispose runs before onEnd, so the callback sees the view already destroyed.
			Dispose();
			if (onEnd != null)
			{
				onEnd();
			}
		}

		private AdvView view;
		private AdvModel model;
		private AdvCommand command;
		private Action onEnd;
		private CompositeDisposable disposables = new CompositeDisposable();
	}
}
