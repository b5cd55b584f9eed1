/*
 * Wraps the quest info prefab: Create instantiates it through UICreator, and the page uses the
 * book area and mission board fields directly. OnClickNext exposes clicks on the next button.
 * SetActive toggles only the root object, so the one instance is reused across visits.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using UniRx;
using Jallalio.Quest;

namespace Jallalio.Home.QuestSelect.UI
{
    public class QuestInfoView : MonoBehaviour
    {
        [SerializeField] private GameObject root;
        [SerializeField] public QuestBookArea questBookArea;
        [SerializeField] public QuestMissionDetail questMissionDetail;
        [SerializeField] private ButtonEx btnNext;

        public static QuestInfoView Create()
        {
            return UICreator.CreatePage<QuestInfoView>("Prefabs/UI/QuestInfo/QuestInfoView");
        }

        public IObservable<Unit> OnClickNext => btnNext.OnClickAsObservable();

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }
    }
}
