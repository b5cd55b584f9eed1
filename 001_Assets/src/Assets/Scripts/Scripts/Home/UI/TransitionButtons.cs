/*
 * Groups the quest, team and facility buttons. Exposes each one's clicks as an observable and
 * shows or hides all three through one root object.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
   
namespace Jallalio.Home.Top.UI
{
    public class TransitionButtons : MonoBehaviour
    {
        [SerializeField] private GameObject root = null;
        [SerializeField] private Jallalio.UI.ButtonEx btnQuest = null;
        [SerializeField] private Jallalio.UI.ButtonEx btnTeam = null;
        [SerializeField] private Jallalio.UI.ButtonEx btnFacility = null;
        
        public IObservable<Unit> OnClickQuest => btnQuest.OnClickAsObservable();
        public IObservable<Unit> OnClickTeam => btnTeam.OnClickAsObservable();
        public IObservable<Unit> OnClickFacility => btnFacility.OnClickAsObservable();

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }
    }
}
