/*
 * Shows the avatar gained by an evolution as an overlay. Open builds the view, plays a completion
 * sound and subscribes so that either button closes it, and Close releases that subscription and
 * destroys the view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home;
using Jallalio.Master;
using UniRx;
using UniRx.Triggers;
using Jallalio.UI;
using DG.Tweening;

namespace Jallalio.Home.UnitSettings
{
	public class UnitEvolveGetAvatarOverlayPage : OverlayPageBase, IDisposable
	{
		private UnitEvolveGetAvatarOverlayView view;

		private IDisposable disposable;

		public void Open(string avatarName)
		{
			OnOpen();
			view = UnitEvolveGetAvatarOverlayView.Create();
			view.SetView(avatarName);
			disposable = view.OnClose.Subscribe(delegate
			{
				Close();
			});
			SoundManager.Instance.PlaySE("Complete");
		}

		public void Close()
		{
			OnClose();
			Dispose();
			UnityEngine.Object.Destroy(view.gameObject);
		}

		public void Dispose()
		{
			disposable?.Dispose();
		}
	}
}
