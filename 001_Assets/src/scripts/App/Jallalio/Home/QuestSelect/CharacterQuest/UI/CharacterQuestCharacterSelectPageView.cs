/*
 * Unity view for the character selection page. It forwards the loop list's center, scroll-start
 * and click streams and the filter button's clicks to the presenter. It also passes data and
 * scroll requests down to the list. The name plate and the filter button are public so the
 * presenter can drive them directly. Start shows or hides a gradation overlay depending on whether
 * the UI aspect is iPad.
 */
using System;
using System.Linq;
using UniRx;
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.UI;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.CharacterQuest.UI
{
    public class CharacterQuestCharacterSelectPageView : MonoBehaviour
    {
        [SerializeField] private GameObject root;

        [SerializeField] private CharacterSelectLoopList characterList;

        [SerializeField] private DivisionLargeImage divisionImage;

        [SerializeField] public NamePlate namePlate;

        [SerializeField] public FilterButton filterButton;

        [SerializeField] private GameObject imgGradation;

        private IObservable<Tuple<CharacterQuestGroupDTO, Transform>> _onClickCharacter;
        public IObservable<Tuple<CharacterQuestGroupDTO, Transform>> OnClickCharacter
        {
            get
            {
                // Each time CharacterListItems emits a new item set, the OnClick streams of those
                // items are merged, and Switch drops the previous set's clicks.
                // Publish().RefCount() shares one upstream subscription between the page's two
                // click handlers. The stream is built lazily and cached in the field.
                return _onClickCharacter ?? (_onClickCharacter = characterList.CharacterListItems.Select(v => Observable.Merge(v.Select(item => item.OnClick))).Switch().Publish().RefCount());
            }
        }

        public static CharacterQuestCharacterSelectPageView Create()
        {
                // This resource path is loaded by UICreator.CreatePage.
                const string path = "Prefabs/UI/QuestSelect/CharacterQuest/CharacterQuestCharacterSelectPageUI";

                return UICreator.CreatePage<CharacterQuestCharacterSelectPageView>(path);
        }

        public IObservable<Tuple<CharacterQuestGroupDTO, Transform>> OnCenter
        {
            get
            {
                return characterList.OnCenter;
            }
        }

        public IObservable<Unit> OnScrollStart
        {
            get
            {
                return characterList.OnScrollStart;
            }
        }

        public Tuple<CharacterQuestGroupDTO, Transform> CenterItem
        {
            get
            {
                return characterList.CenterItem;
            }
        }

        public IObservable<Unit> OnClickFilter
        {
            get
            {
                return filterButton.OnClick;
            }
        }

        private void Start()
        {
            // The overlay is toggled only when its current state differs from the one the aspect
            // requires.
            if (CanvasManager.Instance.UIAspect == AspectType.IPad && !imgGradation.activeSelf)
            {
                imgGradation.SetActive(true);
            }
            else if (CanvasManager.Instance.UIAspect != AspectType.IPad && imgGradation.activeSelf)
            {
                imgGradation.SetActive(false);
            }
        }

        public void SetData(CharacterQuestGroupDTO[] dtos)
        {
            characterList.SetData(dtos);
        }

        public void Scroll(int addIndex, bool immediate)
        {
            characterList.Scroll(addIndex, immediate);
        }

        public void Scroll(CharacterQuestGroupDTO dto, bool immediate)
        {
            characterList.Scroll(dto, immediate);
        }
        public void Scroll(Transform target, bool immediate)
        {
            characterList.Scroll(target, immediate);
        }

        public void SetActiveDivisionImage(bool active)
        {
            divisionImage.gameObject.SetActive(active);
        }
        public void SetDivisionImage(int divisionId)
        {
            divisionImage.divisionId.Value = divisionId;
        }

        /// <summary>
        /// The serialized root is toggled, not the view component's own GameObject.
        /// </summary>
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }
    }
}
