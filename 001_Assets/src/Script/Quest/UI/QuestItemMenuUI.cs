/*
 * Menu opened and closed through an Animator, with both buttons disabled during each transition.
 * Open and Close trigger the animation and start a timed coroutine on QuestManager. When the wait
 * ends, the coroutine re-enables the opposite button and runs the callback. Only the latest
 * coroutine is kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest.UI
{
	public class QuestItemMenuUI : MonoBehaviour
	{
		public List<QuestItemButton> ItemButtonList { get; } = new List<QuestItemButton>();

		[SerializeField] private ButtonEx btnOpen;
		[SerializeField] private ButtonEx btnClose;
		[SerializeField] private RectTransform tfBgMenu;
		[SerializeField] private Animator animator;
		[SerializeField] private float openTime = 0.5f;
		[SerializeField] private float closeTime = 0.5f;

		private Coroutine coroutine;

		/// <summary>
		/// Set true as soon as Open starts and cleared only when a close finishes, so it still
		/// reads true during the closing animation.
		/// </summary>
		public bool IsOpen { get; private set; }
		
		public RectTransform MenuBackgroundTransform => tfBgMenu;
		public IObservable<Unit> OpenButtonOnClickAsObservable => btnOpen.OnClickAsObservable();

		public IObservable<Unit> CloseButtonOnClickAsObservable => btnClose.OnClickAsObservable();
		public void SetOpenButtonInteractable(bool value)
		{
			btnOpen.interactable = value;
		}

		public void SetCloseButtonInteractable(bool value)
		{
			btnClose.interactable = value;
		}
		

		public void Open(Action onOpen = null)
		{
			IsOpen = true;
			
			SetCloseButtonInteractable(false);
			SetOpenButtonInteractable(false);

			
			animator.SetTrigger("Open");
			// Cancelling a pending close drops onClose and leaves IsOpen true.
			if (coroutine != null)
				QuestManager.Instance.StopCoroutine(coroutine);
			coroutine = QuestManager.Instance.StartCoroutine(OpenCore(onOpen));
		}

		public void Close(Action onClose = null)
		{
			SetOpenButtonInteractable(false);
			SetCloseButtonInteractable(false);

			animator.SetTrigger("Close");
			// Cancelling a pending open drops onOpen, and the close button is not re-enabled by
			// it.
			if (coroutine != null)
				QuestManager.Instance.StopCoroutine(coroutine);
			coroutine = QuestManager.Instance.StartCoroutine(CloseCore(onClose));
		}

		IEnumerator OpenCore(Action onOpen)
		{
			// WaitForSeconds counts scaled time, so a lower Time.timeScale makes the wait longer.
			yield return new WaitForSeconds(openTime);
			
			SetCloseButtonInteractable(true);
			onOpen?.Invoke();
		}

		IEnumerator CloseCore(Action onClose)
		{
			yield return new WaitForSeconds(closeTime);
			
			SetOpenButtonInteractable(true);
			onClose?.Invoke();
			IsOpen = false;
		}
	}
}
