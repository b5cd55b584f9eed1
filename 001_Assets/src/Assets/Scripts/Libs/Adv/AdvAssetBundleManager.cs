/*
 * Keeps a record of registered cue sheet names and asset names in a JSON file under Unity's
 * persistent data path, so they can be removed later, including in later sessions. The static
 * constructor loads the file once, before first use. Each Add call appends a name and rewrites the
 * file. DeleteAllAssets deletes every recorded cue sheet through SoundManager and every asset
 * through AssetBundleManagerEx, then clears both lists and saves.
 */
namespace Jallalio.Adv
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// 新ADVのASSETBUNDLE管理
	/// </summary>
	public static class AdvAssetBundleManager
	{
		// アセットバンドルマネージャーのデータ
		class Data
		{
			public List<string> cueSheetList = new List<string>();
			public List<string> assetList = new List<string>();
		}

		static Data data;

		// 静的コンストラクタ
		static AdvAssetBundleManager()
		{
			data = new Data();
			if (System.IO.File.Exists(FilePath))
			{
				data = JsonUtility.FromJson<Data>(System.IO.File.ReadAllText(FilePath));
				// Any list left null after loading is replaced with an empty one, so Add and the
				// loops below can assume non-null lists.
				if (data.assetList == null)
				{
					data.assetList = new List<string>();
				}
				if (data.cueSheetList == null)
				{
					data.cueSheetList = new List<string>();
				}
			}
		}

		static public string FilePath
		{
			get
			{
				return UnityEngine.Application.persistentDataPath + "/l92u8yrhfjaw0u";
			}
		}

		/// <summary>
		/// シートの登録
		/// </summary>
		static public void AddCueSheet(string sheetName)
		{
			if (string.IsNullOrEmpty(sheetName))
			{
				return;
			}
			// Names are not checked for duplicates, so registering one twice stores it twice.
			data.cueSheetList.Add(sheetName);
			UpdateFile();
		}

		/// <summary>
		/// アセットの登録
		/// </summary>
		static public void AddAsset(string assetName)
		{
			if (string.IsNullOrEmpty(assetName))
			{
				return;
			}
			data.assetList.Add(assetName);
			UpdateFile();
		}

		/// <summary>
		/// ファイルを更新
		/// </summary>
		static void UpdateFile()
		{
			// The whole record is serialized and the file overwritten, so the file matches the
			// in-memory lists after each save.
			string json = JsonUtility.ToJson(data);
			System.IO.File.WriteAllText(FilePath, json);
		}

		/// <summary>
		/// 全CueSheetの登録解除
		/// </summary>
		static public void UnregisterCueSheet()
		{
			for (int i = 0; i < data.cueSheetList.Count; i++)
			{
				// The list is kept, so DeleteAllAssets can still delete these sheets afterwards.
				SoundManager.Instance.UnregisterCueSheet(data.cueSheetList[i]);
			}
		}

		/// <summary>
		/// 全アセットの削除
		/// </summary>
		static public void DeleteAllAssets()
		{
			for (int i = 0; i < data.cueSheetList.Count; i++)
			{
				string cueSheet = data.cueSheetList[i];
				SoundManager.Instance.DeleteCueSheet(cueSheet);
			}
			// Each list is cleared after its loop, and the file is saved once at the end.
			data.cueSheetList.Clear();
			for (int i = 0; i < data.assetList.Count; i++)
			{
				string assetName = data.assetList[i];
				AssetBundleManagerEx.RemoveAssetBundleFile(assetName);
			}
			data.assetList.Clear();
			// ファイル更新
			UpdateFile();
		}
	}
}
