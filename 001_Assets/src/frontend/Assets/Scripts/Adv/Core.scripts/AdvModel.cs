/*
 * Shared state for a running adventure scene. It holds reactive flags that other code subscribes
 * to, wait timers clamped at zero, links to the command executor, command file and settings, and a
 * registry of scene objects keyed by id. RegisterObject attaches an AdvObject whose destroy
 * callback is OnDeleteObject, so destroying the GameObject also drops its registry entry. Init
 * resets the flags, timers and executor. Dispose releases the reactive properties and the popup,
 * then destroys every registered object.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Jallalio.Adv
{
	public class AdvModel : IDisposable
	{
		public IReactiveProperty<bool> IsInitialized
		{
			get { return isInitialized; }
		}

		public IReactiveProperty<bool> IsAuto
		{
			get { return isAuto; }
		}

		public IReactiveProperty<bool> IsShowMessageLog
		{
			get { return isShowMessageLog; }
		}

		public IReactiveProperty<bool> IsFullScreen
		{
			get { return isFullScreen; }
		}

		public IReactiveProperty<bool> IsOpenMenu
		{
			get { return isOpenMenu; }
		}

		public IReactiveProperty<bool> IsDramaMode
		{
			get { return isDramaMode; }
		}

		public float WaitTime
		{
			get { return waitTime; }
			// Negative values are stored as 0, so the wait never goes below zero. AutoModeWaitTime
			// does the same.
			set
			{
				waitTime = value;
				if (waitTime < 0)
				{
					waitTime = 0;
				}
			}
		}

		public float AutoModeWaitTime
		{
			get { return autoModeWaitTime; }
			set
			{
				autoModeWaitTime = value;
				if (autoModeWaitTime < 0)
				{
					autoModeWaitTime = 0;
				}
			}
		}

		public AdvCommandExecutor CommandExecutor
		{
			get { return commandExecutor; }
			set { commandExecutor = value; }
		}

		/// <summary>
		/// Looks up the ACB loaded for the voice cue sheet named in the command file and returns
		/// false when none is loaded. CommandFile must be set before this is called.
		/// </summary>
		public bool HasVoice(string cueName)
		{
			var path = CommandFile.GetInfo(AdvCommandDefine.Info.VoiceCueSheet);
			CriAtomExAcb acb = CriAtom.GetAcb(path);
			if (null == acb)
			{
				return false;
			}
			return acb.Exists(cueName);
		}

		public AdvCommandFile CommandFile
		{
			get { return commandFile; }
			set { commandFile = value; }
		}

		public AdvCommonSettings CommonSettings
		{
			get { return commonSettings; }
			set { commonSettings = value; }
		}

		public Dictionary<string, AdvObject> ObjectList
		{
			get { return objectList; }
		}

		public List<string> NextMsgLipSyncTargets
		{
			get { return nextMsgLipSyncTargets; }
		}

		public bool IsCommandLock
		{
			get { return isCommandLock; }
			set { isCommandLock = value; }
		}

		public AdvSettingsPopup SettingsPopup
		{
			// The popup is created on first access. Dispose only releases it if it was ever
			// created.
			get
			{
				if (settingsPopup == null)
				{
					settingsPopup = AdvSettingsPopup.Create();
				}
				return settingsPopup;
			}
		}

		public bool ExistsObject(string id)
		{
			// Returns false for a null id because Dictionary.ContainsKey throws on a null key.
			if (id == null)
			{
				return false;
			}
			return ObjectList.ContainsKey(id);
		}

		public List<AdvObject> GetObjectList(AdvCommandDefine.ObjectType type)
		{
			// Scans every entry, and the results follow the dictionary's enumeration order.
			var list = new List<AdvObject>();
			foreach (var keyValue in ObjectList)
			{
				if (keyValue.Value.ObjType == type)
				{
					list.Add(keyValue.Value);
				}
			}
			return list;
		}

		public void SortUnitDepth(string speaker)
		{
			if (!ExistsObject(speaker))
			{
				return;
			}
			// Moving the speaker to the last sibling makes it render above the other UI children
			// of the same parent.
			ObjectList[speaker].transform.SetAsLastSibling();
		}

		public void DeleteObject(string id)
		{
			if (!ExistsObject(id))
			{
				return;
			}
			var advObj = ObjectList[id];
			// DestroyImmediate runs OnDestroy at once, and the onDelete callback already removes
			// the entry. The following Remove then simply finds no key.
			GameObject.DestroyImmediate(advObj.gameObject);
			ObjectList.Remove(id);
		}

		private void OnDeleteObject(AdvObject obj)
		{
			// Guarded because DeleteObject and Dispose may have removed or cleared the entry
			// before the callback runs.
			if (ObjectList.ContainsKey(obj.ObjId))
			{
				ObjectList.Remove(obj.ObjId);
			}
		}

		public AdvObject RegisterObject(string id, GameObject obj, AdvCommandDefine.ObjectType objType)
		{
			// An id that is already registered returns the existing object, and the passed
			// GameObject is then not attached.
			if (!ExistsObject(id))
			{
				var advObj = AdvObject.Add(obj, id, objType, OnDeleteObject);
				ObjectList.Add(id, advObj);
			}
			return ObjectList[id];
		}

		public Vector2 GetPosition(string positionId, Vector2 pos)
		{
			// 位置設定のオフセットを加算する
			if (string.IsNullOrEmpty(positionId) || !CommonSettings.PositionSettings.ContainsKey(positionId))
			{
				return pos;
			}
			var setting = CommonSettings.PositionSettings[positionId];
			Vector2 p = setting.Position;
			pos.x += p.x;
			pos.y += p.y;
			return pos;
		}

		public void Init()
		{
			// IsInitialized goes false before the reset and true after it, so subscribers see the
			// whole transition.
			IsInitialized.Value = false;
			IsShowMessageLog.Value = false;
			autoModeWaitTime = 0f;
			waitTime = 0f;
			IsCommandLock = false;
			if (CommandExecutor != null)
			{
				CommandExecutor.Init();
			}
			IsInitialized.Value = true;
		}

		public void Dispose()
		{
			isInitialized.Dispose();
			isAuto.Dispose();
			isShowMessageLog.Dispose();
			isFullScreen.Dispose();
			isDramaMode.Dispose();
			isOpenMenu.Dispose();
			if (settingsPopup != null)
			{
				settingsPopup.Dispose();
			}
			foreach (var obj in ObjectList)
			{
				if (obj.Value == null)
				{
					continue;
				}
				// Destroy is deferred, and the registry is cleared below first. As a result, the
				// later OnDeleteObject callbacks find nothing to remove.
				GameObject.Destroy(obj.Value.gameObject);
			}
			ObjectList.Clear();
		}

		private UniRx.ReactiveProperty<bool> isInitialized = new UniRx.ReactiveProperty<bool>(false);
		private UniRx.ReactiveProperty<bool> isAuto = new UniRx.ReactiveProperty<bool>(false);
		private UniRx.ReactiveProperty<bool> isShowMessageLog = new UniRx.ReactiveProperty<bool>(false);
		private UniRx.ReactiveProperty<bool> isFullScreen = new UniRx.ReactiveProperty<bool>(false);
		private UniRx.ReactiveProperty<bool> isOpenMenu = new UniRx.ReactiveProperty<bool>(false);
		private UniRx.ReactiveProperty<bool> isDramaMode = new UniRx.ReactiveProperty<bool>(false);

		private float waitTime = 0;
		private float autoModeWaitTime = 0;
		private AdvCommandExecutor commandExecutor;
		private AdvCommandFile commandFile;
		private Dictionary<string, AdvObject> objectList = new Dictionary<string, AdvObject>();
		private List<string> nextMsgLipSyncTargets = new List<string>();
		private AdvCommonSettings commonSettings;
		private bool isCommandLock;

		private AdvSettingsPopup settingsPopup;
	}
}
