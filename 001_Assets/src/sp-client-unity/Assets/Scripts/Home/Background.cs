/*
 * Loads a background texture from an asset bundle into a RawImage, either by master id or by name,
 * and reports completion as a single Unit. The id overload resolves a file path, and the name
 * overload turns it into a bundle path for LoadCore.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace Jallalio.Home {
	public class Background : MonoBehaviour {
		[SerializeField] RawImage img;

		public IObservable<Unit> LoadBG (int background_id)
		{
			string name = Jallalio.Master.Background.Get(background_id).file_path;
			return LoadBG (name);
		}

		public IObservable<Unit> LoadBG (string bgName)
		{
			var bundleName = AssetPath.ToBackground (bgName);
			return LoadCore(bundleName);
		}

		/// <summary>
		/// Nothing loads until the result is subscribed. The texture is assigned before OnNext, so
		/// subscribers see it already applied.
		/// </summary>
		IObservable<Unit> LoadCore(string path){
			return Observable
				.Create<Unit>((observer)=>{
					return ResourceLoader.LoadFromAssetBundleAsync<Texture> (path, gameObject, priority: LoadPriority.Normal)
						.Subscribe((tex)=>{
							img.texture = tex;
							observer.OnNext(Unit.Default);
							observer.OnCompleted();
						});
				});
		}

		void Reset(){
			img = GetComponent<RawImage> ();
		}
	}
}
