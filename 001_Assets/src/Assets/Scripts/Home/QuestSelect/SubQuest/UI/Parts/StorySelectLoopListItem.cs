/*
 * Shows one story card in the carousel. It stores the data it is given and toggles the new badge.
 * The banner texture loads only once data has arrived and a render event has fired. The list sets
 * scale, grey-out and tape around the centred card; scale changes tween, the other two apply at
 * once.
 */
using DG.Tweening;
using Jallalio.Home.QuestSelect.SubQuest.Model;
using Jallalio.UI;
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.SubQuest.UI
{
    public class StorySelectLoopListItem : MonoBehaviour
    {
        [SerializeField] private Transform scaleParent;

        [SerializeField] private ButtonEx btn;

        [SerializeField] private GameObject imgParent;

        [SerializeField] private RawImage imgSubStory;

        [SerializeField] private GameObject imgNew;

        [SerializeField] private GameObject imgTape;

        [SerializeField] private ObservableRenderEvent[] renderEvents;

        [SerializeField] float scaleTimeSec = 0.1f;

        [SerializeField] Ease scaleEase = Ease.InCubic;

        [SerializeField] Color grayoutColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

        private Tweener tweener;

        private Subject<Unit> onSetData = new Subject<Unit>();

        public IObservable<Tuple<SubQuestStoryDTO, Transform>> OnClick {
            // Each click reports the DTO held at that moment, together with this card's transform.
            get { return btn.OnClickAsObservable().Select(_ => new Tuple<SubQuestStoryDTO, Transform>(DTO, transform)); }

        }

        public SubQuestStoryDTO DTO { get; private set; }

        private void Awake()
        {
            // The image stays hidden until its texture has loaded.
            imgParent.SetActive(false);

            IObservable<Unit> render = Observable.Merge(renderEvents.Select(r => r.OnRender));
            // Zip pairs the nth SetData with the nth render event from any listed renderer, in
            // order. Each pair starts one banner load using whichever DTO is current by then.
            Observable.Zip(onSetData, render)
                .Subscribe(_ =>
                {
                    // AddTo ties the load subscription to this GameObject's lifetime.
                    ResourceLoader.LoadFromAssetBundleAsync<Texture>(AssetPath.ToSubStoryImage(DTO.mSubQuest.banner_img), gameObject, false, false, LoadPriority.Normal)
                        .Subscribe(tex =>
                        {
                            imgParent.SetActive(true);
                            imgSubStory.texture = tex;
                        })
                        .AddTo(this);
                })
                .AddTo(this);
        }

        public void SetData(SubQuestStoryDTO dto)
        {
            // 渡されたデータを保持
            DTO = dto;

            // 新着状態を設定
            imgNew.SetActive(dto.IsNew);

            // データが渡された後に描画すると描画が終わった後にTextureを設定できないので、データが渡されたらOnSetData発火
            onSetData.OnNext(Unit.Default);
        }

        // 中心からの距離に応じてテープを表示非表示
        public void SetActiveTape(bool active)
        {
            imgTape.SetActive(active);
        }

        // 中心からの距離に応じて大きさを滑らかに変化させる
        public void SetScale(float scale)
        {
            if (tweener != null) {
                // Kills the running tween so a new scale request does not compete with the old
                // one.
                tweener.Kill();
            }
            tweener = scaleParent.DOScale(new Vector3(scale, scale), scaleTimeSec)
                .SetEase(scaleEase);
        }

        // 中心からの距離に応じて色を変化させる
        public void SetGrayout(bool grayout)
        {
            imgSubStory.color = grayout ? grayoutColor : Color.white;
        }
    }
}
