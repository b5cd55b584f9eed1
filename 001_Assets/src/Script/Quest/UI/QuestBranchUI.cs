/*
 * Up and down branch buttons whose clicks are exposed as observables. Callers set which arrow is
 * usable and how both arrows are tilted for the branch type.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
	public class QuestBranchUI : MonoBehaviour
	{
		[SerializeField] private ButtonEx btnUp;
		[SerializeField] private Image imgUp;
		[SerializeField] private ButtonEx btnDown;
		[SerializeField] private Image imgDown;

		public IObservable<Unit> UpButtonOnClickAsObservable { get { return btnUp.OnClickAsObservable(); } }
		public IObservable<Unit> DownButtonOnClickAsObservable { get { return btnDown.OnClickAsObservable(); } }

		/// <summary>
		/// Only the button toward successDest depends on isSuccess, and its image shows only on
		/// success. The opposite button is always made interactable, and any other destination
		/// value changes nothing.
		/// </summary>
		public void SetButtonInteractable(StageBranchDestination successDest, bool isSuccess)
		{
			switch (successDest)
			{
				case StageBranchDestination.Up :
					btnUp.interactable = isSuccess;
					imgUp.gameObject.SetActive(isSuccess);

					btnDown.interactable = true;
					break;
				case StageBranchDestination.Down :
					btnDown.interactable = isSuccess;
					imgDown.gameObject.SetActive(isSuccess);
					
					btnUp.interactable = true;
					break;
			}
		}

		/// <summary>
		/// Stairs points both arrows straight, and JumpDown tilts both by 35 degrees around Z. Any
		/// other type leaves the current rotation in place.
		/// </summary>
		public void SetArrowRotation(StageBranchType branchType)
		{
			switch (branchType)
			{
				case StageBranchType.Stairs :
					btnUp.transform.eulerAngles = Vector3.zero;
					btnDown.transform.eulerAngles = Vector3.zero;
					break;
				case StageBranchType.JumpDown :
					var angle = new Vector3(0, 0, 35);
					btnUp.transform.eulerAngles = angle;
					btnDown.transform.eulerAngles = angle;
					break;
			}
		}
	}
}
