/*
 * Persistent singleton that switches Unity scenes one at a time. ChangeTo takes a static lock,
 * shows a touch guard, stores the data for the next scene and runs a coroutine that frees memory
 * and loads the scene. The chain then hides the guards and closes popups. It waits for the new
 * scene's SceneManagerBase to report that it is initialized before it releases the lock.
 * ResetToFirstScene clears global state and returns to Title without taking the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jallalio.Home.Campaign;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

namespace Jallalio
{
	public class LevelManager : MonoBehaviour
	{
		static LevelManager instance;
		IDisposable loadLevelDisposable;

		Dictionary<string, object> _sceneData = new Dictionary<string, object>();

		public static LevelManager Instance {
			get
			{
				// AddComponent runs Awake at once, which assigns instance, so the getter returns
				// the new component.
				if (instance == null)
				{
					// シーンに配置していないの場合、とりあえず作る
					var go = new GameObject("LevelManager");
					var manager = go.AddComponent<LevelManager>();
					manager.CurrentScene = manager.GetSceneTypeByName(SceneManager.GetActiveScene().name);
				}
				return instance;
			}
		}

		/// <summary>
		/// Matches the scene name to a SceneType member by text: a scene named Home gives
		/// SceneType.Home, and a name with no match falls back to Title.
		/// </summary>
		SceneType GetSceneTypeByName(string name) {
			var values = Enum.GetValues(typeof(SceneType));
			foreach(var value in values) {
				var scene = (SceneType)value;
				if(scene.ToString() == name) return scene;
			}
			return SceneType.Title;
		}

		public IReadOnlyDictionary<string, object> SceneData {
			get {
				return _sceneData;
			}
		}

		public SceneType CurrentScene
		{
			get;
			private set;
		}

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
		
		
		public bool ChangeTo(SceneType scene, Dictionary<string, object> data = null)
		{
			// Get returns null while another transition holds the lock, so the call is refused and
			// returns false. The lock is released only in Finally below.
			var semaphore = Semaphore.Get();
			if(semaphore == null) {
				// すでに別のシーン遷移中
				return false;
			}

			TouchGuard.Instance.Show();

			SoundManager.Instance.UnregisterCueSheetsWhenSceneChanged();
			loadLevelDisposable.DisposeSafe();
			// Take(1) ends the chain after the first initialized signal, so Finally runs and frees
			// the lock.
			loadLevelDisposable = LoadLevelAsync(scene, data)
				.Select(_ => FindObjectOfType<SceneManagerBase>())
				.Do (_ => TouchGuard.Instance.Hide())
				.Do (_ => TouchGuardUnderPopup.Instance.Hide())
				.Do(_ => Jallalio.UI.PopupManager.CloseAll())
				.SelectMany(sm => sm.OnSceneInitialized)
				.Take(1) // UnsubscribeできないStream対策
				.Finally(() => {
					semaphore.Dispose();
				})
				.Subscribe ();
			return true;
		}
		
		public bool ChangeTo(SceneType scene, Action onComplete, Dictionary<string, object> data = null)
		{
			var semaphore = Semaphore.Get();
			if(semaphore == null) {
				// すでに別のシーン遷移中
				return false;
			}

			TouchGuard.Instance.Show();

			SoundManager.Instance.UnregisterCueSheetsWhenSceneChanged();
			loadLevelDisposable.DisposeSafe();
			// Same chain as the other overload, except that it leaves TouchGuardUnderPopup alone
			// and calls onComplete once the new scene is initialized.
			loadLevelDisposable = LoadLevelAsync(scene, data)
				.Select(_ => FindObjectOfType<SceneManagerBase>())
				.Do (_ => TouchGuard.Instance.Hide())
				.Do(_ => Jallalio.UI.PopupManager.CloseAll())
				.SelectMany(sm => sm.OnSceneInitialized)
				.Take(1) // UnsubscribeできないStream対策
				.Finally(() => {
					semaphore.Dispose();
				})
				.Subscribe (_ => {
					onComplete?.Invoke();
				});
			return true;
		}

		/// <summary>
		/// Titleシーンに戻す
		/// </summary>
		public void ResetToFirstScene()
		{
			SceneInitializer.Instance.Reset();
			RegistManager.Reset();
			OtherAssetManager.Reset();
			MasterData.Reset();
			LocalUser.Reset();
			Networking.API.ClearRequestQueue();
			CampaignManager.Reset();

			// Releases a lock held by an interrupted transition, so later ChangeTo calls are not
			// refused.
			Semaphore.Reset();

			SoundManager.Instance.UnregisterCueSheetsWhenSceneChanged();

			Loading.Instance.Hide();

			if(PageTransitionOverlay.IsShown) PageTransitionOverlay.Instance.PageIn();

			// Loads Title directly, outside the lock. Asset bundles are reset and time scale is
			// restored only after the load emits.
			LoadLevelAsync(SceneType.Title, null)
				.Subscribe (_ => {
					AssetBundleManagerEx.Reset();
					Time.timeScale = 1.0f;
				});
		}



		IObservable<Unit> LoadLevelAsync (SceneType scene, Dictionary<string, object> data) {
			if(data == null) data = new Dictionary<string, object>();
			// Stored at call time, before the coroutine runs, so the new scene can read it from
			// SceneData. A null argument becomes an empty dictionary.
			_sceneData = data;
			return Observable.FromCoroutine<Unit>( observer => LoadLevelAsyncCore(observer, scene) );
		}

		
		IEnumerator LoadLevelAsyncCore(IObserver<Unit> observer, SceneType scene)
		{
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();

			yield return Resources.UnloadUnusedAssets();
			yield return null;
			
			// LoadScene completes on the next frame, which is why a frame is yielded before
			// emitting.
			SceneManager.LoadScene(scene.ToString());
			
			CurrentScene = scene;
			
			yield return null;
			
			System.GC.Collect();
			
			observer.OnNext(Unit.Default);
			observer.OnCompleted();
		}


		/// <summary>
		/// One-slot static lock: a non-null instance means a transition is running, and Dispose
		/// empties the slot.
		/// </summary>
		class Semaphore : IDisposable {
			static Semaphore instance;

			public static Semaphore Get() {
				if(instance == null) {
					instance = new Semaphore();
					return instance;
				} else {
					return null;
				}
			}

			public void Dispose ()
			{
				instance = null;
			}

			public static void Reset() {
				if(instance != null) {
					instance.Dispose();
				}
			}
		}

		/// <summary>
		/// シーンの種類
		/// </summary>
		public enum SceneType {
			Title,
			Download,
			Home,
			Quest,
		}
	}
}
