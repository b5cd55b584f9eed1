/*
 * Displays the group and team names and exposes clicks on the edit button. Both texts are set
 * through SetTextSafe.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.Deck.UI
{
	public class TeamNameUI : MonoBehaviour
	{
		[SerializeField]
		Text txtGroupName;

		[SerializeField]
		Text txtTeamName;

		[SerializeField]
		ButtonEx btnTeamNameEdit;

		public IObservable<Unit> OnEditTeamName
		{
			get { return btnTeamNameEdit.OnClickAsObservable(); }
		}

		public void SetView(string groupName,string teamName)
		{
			txtGroupName.SetTextSafe(groupName);
			txtTeamName.SetTextSafe(teamName);
		}
	}
}
