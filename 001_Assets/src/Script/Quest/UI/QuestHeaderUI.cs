/*
 * Top bar of the quest screen. It exposes pause and tutorial skip clicks as observables, along
 * with the auto and speed toggles, the warning and wave progress views, and the default and
 * tutorial right-side roots. It also formats the drop count and the elapsed time.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
	public class QuestHeaderUI : MonoBehaviour
	{
		[SerializeField] private GameObject defaultRightUIRoot;
		[SerializeField] private GameObject tutorialRightUIRoot;
		[SerializeField] private ButtonEx btnPause;
		[SerializeField] private ButtonOnOff btnAuto;
		[SerializeField] private ButtonOnOff btnGameSpeed;
		[SerializeField] private Text txtItemDrop;
		[SerializeField] private Text txtTimeElapsed;
		[SerializeField] private WarningUI warningUI;
		[SerializeField] private ButtonEx btnTutorialSkip;
		[SerializeField] private QuestWaveProgressUI waveProgressUI;

		public GameObject DefaultRightUIRoot => defaultRightUIRoot;
		public GameObject TutorialRightUIRoot => tutorialRightUIRoot;
		public ButtonOnOff AutoButton { get { return btnAuto; } }
		public ButtonOnOff GameSpeedButton { get { return btnGameSpeed; } }
		public WarningUI WarningUI => warningUI;
		public QuestWaveProgressUI WaveProgressUI => waveProgressUI;

		public IObservable<Unit> PauseButtonOnClickAsObservable { get { return btnPause.OnClickAsObservable(); } }
		public IObservable<Unit> TutorialSkipButtonOnClickAsObservable => btnTutorialSkip.OnClickAsObservable();

		public void SetItemDropText(int count)
		{
			// Pads to at least four digits: 7 shows "0007", and 12345 stays "12345".
			txtItemDrop.text = count.ToString("0000");
		}

		public void SetTimeElapsedText(float time)
		{
			TimeSpan ts = TimeSpan.FromSeconds(time);
			// Shows minutes, seconds and hundredths with no hours, so 75.5 s reads "01:15:50" and
			// 3700 s reads "01:40:00".
			txtTimeElapsed.text = ts.ToString(@"mm\:ss\:ff");
		}
	}
}
