/*
 * Loads the sprites listed in the Inspector from asset bundles and, once loading completes,
 * assigns each one to its Image or SpriteRenderer.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Gacha
{
	public class GachaSpriteSetter : MonoBehaviour {
		[SerializeField]
		private SpriteInfo[] Infos;

		public IObservable<float> SetSprites()
		{
			// Entries with an empty name are left out; for example, a name of star in folder None
			// becomes GachaEffect/sprites/star.
			var setInfoArray = Infos
				.Where(info => !(string.IsNullOrEmpty(info.SpriteName))) //名前がないInfoを除く
				.Select(info => GetFolderPath((int)info.Folder) + info.SpriteName)
				.ToArray();

			return ResourceLoader.LoadAssetBundles(setInfoArray, this.gameObject)
				.DoOnCompleted(() => {
					for (int i = 0; i < Infos.Length; i++)
					{
						var info = Infos[i];
						string path = GetFolderPath((int)info.Folder) + info.SpriteName;

						// An Image takes precedence over a SpriteRenderer; an entry with neither
						// only logs its index.
						if (info.TargetImage != null)
						{
							info.TargetImage.sprite = ResourceLoader.LoadFromAssetBundle<Sprite>(path, this.gameObject);
						}
						else if(info.TargetSpriteRenderer != null)
						{
							info.TargetSpriteRenderer.sprite = ResourceLoader.LoadFromAssetBundle<Sprite>(path, this.gameObject);
						}
						else
						{
							UnityEngine.Debug.Log("<color=#ff00ff> Gacha Sprite Set Error </color>" + i.ToString());
						}
					}
				});
		}

		private string GetFolderPath(int folderType)
		{
			string path = "GachaEffect/";

			// Only value 0 adds the sprites/ subfolder; any other value leaves the bare
			// GachaEffect/ prefix.
			switch (folderType)
			{
				case 0: { path += "sprites/"; } break;
			}

			return path;
		}
	}

	[Serializable]
	public class SpriteInfo
	{
		public enum EffectFolder
		{
			None = 0,
		}

		public Image TargetImage;
		public SpriteRenderer TargetSpriteRenderer;
		public EffectFolder Folder;
		public string SpriteName = string.Empty;
	}
}
