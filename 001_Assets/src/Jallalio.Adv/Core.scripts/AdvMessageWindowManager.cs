/*
 * Holds the character-message window and the system-message window and exposes one of them as
 * Current, chosen by the type last passed to SetMsgWindow. Init and HideAll act on both windows,
 * so a window that is not current is still reset or hidden.
 */
using UnityEngine;

namespace Jallalio.Adv
{
	public class AdvMessageWindowManager : MonoBehaviour
	{
		public AdvMessageWindow MessageWindow
		{
			get { return messageWindow; }
		}

		public AdvMessageWindow SystemMessageWindow
		{
			get { return systemMessageWindow; }
		}

		public AdvMessageWindow Current
		{
			get
			{
				switch (currentWindowType)
				{
					case AdvCommandDefine.MsgWindowType.CharMsg:
						return messageWindow;
					case AdvCommandDefine.MsgWindowType.SystemMsg:
						return systemMessageWindow;
					// Any type other than the two listed falls back to the character window.
					default:
						return messageWindow;
				}
			}
		}

		public void SetMsgWindow(AdvCommandDefine.MsgWindowType type)
		{
			currentWindowType = type;
		}

		public void HideAll()
		{
			messageWindow.SetViewActive(false);
			systemMessageWindow.SetViewActive(false);
		}

		public void Init()
		{
			messageWindow.Init();
			systemMessageWindow.Init();
		}

		[SerializeField] private AdvMessageWindow messageWindow;
		[SerializeField] private AdvMessageWindow systemMessageWindow;
		private AdvCommandDefine.MsgWindowType currentWindowType;
	}
}
