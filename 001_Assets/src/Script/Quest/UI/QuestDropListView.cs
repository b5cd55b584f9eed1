/*
 * Drop list screen showing the gold gained and the gold held, with restart and next buttons
 * exposed as click observables.
 */
using System;
using Jallalio;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class QuestDropListView : MonoBehaviour
{
	[SerializeField] private ButtonEx btnRestart;
	[SerializeField] private ButtonEx btnNext;
	[SerializeField] private Text txtGetGold;
	[SerializeField] private Text txtPossessionGold;

	public IObservable<Unit> OnRestart { get { return btnRestart.OnClickAsObservable(); } }
	public IObservable<Unit> OnNext { get { return btnNext.OnClickAsObservable(); } }




	/// <summary>
	/// Both amounts go through the same FormatGold extension, so they are displayed in one format.
	/// </summary>
	public void SetGold(int getGold, int possessGold)
	{
		txtGetGold.text = getGold.FormatGold();
		txtPossessionGold.text = possessGold.FormatGold();
	}
	
	public void SetActive(bool b)
	{
		gameObject.SetActive(b);
	}
}
