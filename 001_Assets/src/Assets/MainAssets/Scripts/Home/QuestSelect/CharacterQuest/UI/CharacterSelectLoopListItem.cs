/*
 * One carousel item. It shows a character's standing image, or a silhouette while the character is
 * not released, plus a NEW mark. The texture loads only after the item has been given a character
 * and a render event has fired, and it then fills both images. SetScale and SetGrayout apply the
 * centre and off-centre looks chosen by CharacterSelectLoopList.
 */
using DG.Tweening;
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.UI;
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.CharacterQuest.UI {
    
    /// <summary>
    /// キャラクター選択用ループスクロールの項目
    /// </summary>
    public class CharacterSelectLoopListItem : MonoBehaviour {

        [SerializeField]
        private ButtonEx button;

        [SerializeField]
        private Transform scaleParent;
        
        [SerializeField]
        private GameObject characterParent;
        
        [SerializeField]
        private RawImage imgCharacter;

        [SerializeField]
        private RawImage imgCharacterSilhouette;

        [SerializeField]
        private GameObject imgNew;

        [SerializeField]
        private ObservableRenderEvent[] renderEvents;

        [SerializeField]
        private float scaleTimeSec = 0.1f;
        
        [SerializeField]
        private Ease scaleEase = Ease.InCubic;

        [SerializeField]
        private Color grayoutColor = new Color(0.5f, 0.5f, 0.5f, 1);

        private Tweener tweener;
        
        public CharacterQuestGroupDTO DTO { get; private set; }
        
        public int CharacterId { get; private set; }

        private Subject<int> onSetCharacter = new Subject<int>();

        /// <summary>
        /// Each click emits the DTO and transform held at the moment of the click.
        /// </summary>
        public IObservable<Tuple<CharacterQuestGroupDTO, Transform>> OnClick => button.OnClickAsObservable().Select(_ => new Tuple<CharacterQuestGroupDTO, Transform>(this.DTO, this.transform));

        void Awake() {
            // Stays hidden until the first texture arrives.
            this.characterParent.SetActive(false);
            
            var onRender = this.renderEvents.Select(r => r.OnRender).Merge();
            
            // Zip pairs the n-th SetCharacter call with the n-th render event from any of
            // renderEvents, so loading waits for a render. The id is read when a pair fires, so
            // the latest character set is loaded. AddTo(this) ends both subscriptions when the
            // GameObject is destroyed.
            Observable.Zip(this.onSetCharacter.Select(_ => Unit.Default), onRender).Subscribe(_ => {
                ResourceLoader.LoadFromAssetBundleAsync<Texture>(AssetPath.ToCharacterStandingImage(this.CharacterId), this.gameObject).Subscribe(tex => {
                    this.characterParent.SetActive(true);
                    // The same texture backs both images, and SetUnkown decides which one is
                    // visible.
                    this.imgCharacter.texture = this.imgCharacterSilhouette.texture = tex;
                }).AddTo(this);
            }).AddTo(this);
        }

        public void SetCharacter(CharacterQuestGroupDTO dto) {
            this.DTO = dto;
            this.CharacterId = dto.CharacterId;
            this.imgNew.SetActive(dto.IsNew);
            this.SetUnkown(!dto.IsRelease);
            
            this.onSetCharacter.OnNext(this.CharacterId);
        }
        
        public void SetScale(float scale) {
            // Kills any running scale tween first, so the old tween does not fight the new target.
            if (this.tweener != null) {
                this.tweener.Kill();
            }
            this.tweener = this.scaleParent.DOScale(new Vector3(scale, scale), this.scaleTimeSec).SetEase(this.scaleEase);
        }
        
        public void SetGrayout(bool grayout) {
            // Only the normal image is tinted; the silhouette keeps its colour.
            this.imgCharacter.color = grayout ? this.grayoutColor : Color.white;
        }

        public void SetUnkown(bool unkown) {
            this.imgCharacter.gameObject.SetActive(!unkown);
            this.imgCharacterSilhouette.gameObject.SetActive(unkown);
        }

        public void OnDestroy() {
            this.onSetCharacter?.Dispose();
        }
    }
}
