/*
 * Renders one achievement row. SetData copies an Achievement model into the icon, colour,
 * description, progress text, gauge, reward icons, frames, buttons and deadline displays, and
 * subscribes to the model's EndTimer so the deadline text keeps updating. The three click
 * observables read the Achievement property when the click happens, so a row that SetData has
 * rebound reports its newest model. The page view calls SetConfirmView and SetWhiteOut afterwards,
 * to put one row into confirm mode and dim the others. SetConfirmView(false) reads Achievement, so
 * it needs SetData to have run first.
 */
using System.Linq;
using Jallalio.Home.Achievement.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Achievement.UI {
    public class AchievementElement : MonoBehaviour {
        [SerializeField]
        GameObject root;

        [SerializeField]
        GameObject frameNormal;

        [SerializeField]
        GameObject frameReceivable;

        [SerializeField]
        Image imgCategoryIcon;

        [SerializeField]
        Image imgCategoryColor;

        [SerializeField]
        Text txtDescription;

        [SerializeField]
        Text txtProgress;

        [SerializeField]
        GaugeEx gauge;

        [SerializeField]
        Transform[] rewardIconParents;

        [SerializeField]
        ButtonEx btnReceive;

        [SerializeField]
        ButtonEx btnDetail;

        [SerializeField]
        ButtonEx btnConfirm;

        [SerializeField]
        Term termTop;

        [SerializeField]
        Term termCenter;

        [SerializeField]
        GameObject whiteCover;

        [SerializeField]
        GameObject confirmCover;

        /// <summary>
        /// Loads the row prefab from the resource path and parents it under the given transform
        /// through UICreator.
        /// </summary>
        public static AchievementElement Create (Transform parent) {
            string path = "Prefabs/UI/Achievement/AchievementElement";
            var instance = UICreator.Create<AchievementElement> (path, parent, Vector3.one);

            return instance;
        }

        /// <summary>
        /// Holds the EndTimer subscription of the current binding. SetData replaces it and
        /// OnDestroy disposes it, so an old model's timer cannot write into a rebound row.
        /// </summary>
        CompositeDisposable disposables;

        public System.IObservable<Achievement.Model.Achievement> OnClickReceive {
            get {
                return btnReceive.OnClickAsObservable ().Select (_ => Achievement);
            }
        }

        public System.IObservable<Achievement.Model.Achievement> OnClickDetail {
            get {
                return btnDetail.OnClickAsObservable ().Select (_ => Achievement);
            }
        }

        public System.IObservable<Achievement.Model.Achievement> OnClickConfirm {
            get {
                return btnConfirm.OnClickAsObservable ().Select (_ => Achievement);
            }
        }

        public Achievement.Model.Achievement Achievement { get; private set; }

        public void SetData (Achievement.Model.Achievement achievement) {
            Achievement = achievement;
            if (disposables != null) {
                disposables.Dispose ();
            }

            disposables = new CompositeDisposable ();

            // set sprite
            imgCategoryIcon.sprite = SpriteReference.GetAchievementAtlasImageByName (achievement.Category.GetIcon ());
            imgCategoryColor.color = achievement.Category.GetColor ();

            txtDescription.text = achievement.Description;
            txtProgress.text = string.Format (WordManager.GetWord ("value_current_max"), achievement.CurrentCount,
                achievement.BaseCount);
            // Float division: 3 of 10 gives a gauge of 0.3. The model clamps CurrentCount to
            // BaseCount, so the value stays at or below 1 when BaseCount is positive; a BaseCount
            // of zero gives infinity or NaN instead of an exception.
            gauge.value = (float) achievement.CurrentCount / achievement.BaseCount;

            // Clears the icons left by the previous binding. Unity's Destroy takes effect at the
            // end of the frame, so removing children while this loop walks them does not disturb
            // it.
            foreach (var parent in rewardIconParents) {
                foreach (Transform icon in parent) {
                    Destroy (icon.gameObject);
                }
            }

            // Reward i goes into slot i, so an achievement must not have more rewards than there
            // are rewardIconParents; surplus slots stay empty.
            for (var i = 0; i < achievement.Rewards.Length; i++) {
                var iconParent = rewardIconParents[i];

                ResourceIcon.Create (achievement.Rewards[i], iconParent);
            }

            // A cleared achievement shows the receivable frame and the receive button. An
            // uncleared one shows the detail button only when it has a transition target.
            frameNormal.SetActive (!achievement.IsClear);
            frameReceivable.SetActive (achievement.IsClear);
            btnReceive.gameObject.SetActive (achievement.IsClear);
            btnDetail.gameObject.SetActive (!achievement.IsClear && achievement.TransitionType != TransitionType.None);
            btnConfirm.gameObject.SetActive (false);

            // With a deadline, the term sits at the top when a button occupies the row and in the
            // centre otherwise; an uncleared row without a transition has no button, so it uses
            // the centre.
            if (achievement.EndAt.HasValue) {
                if (!achievement.IsClear) {
                    termTop.SetActive (achievement.TransitionType != TransitionType.None);
                    termCenter.SetActive (achievement.TransitionType == TransitionType.None);
                } else {
                    termTop.SetActive (true);
                    termCenter.SetActive (false);
                }

                // Each emitted value goes into both term displays, shown or hidden, and completion
                // of the timer calls OnExpired.
                achievement.EndTimer
                    .Subscribe (sec => {
                        termTop.SetTerm (sec);
                        termCenter.SetTerm (sec);
                    }, () => {
                        OnExpired ();
                    })
                    .AddTo (disposables);
            } else {
                termTop.SetActive (false);
                termCenter.SetActive (false);
            }
        }

        public void SetActive (bool active) {
            root.SetActive (active);
        }

        /// <summary>
        /// Confirm mode hides receive, detail and both terms. Leaving it restores the two buttons
        /// from the bound model but does not show the terms again.
        /// </summary>
        public void SetConfirmView (bool active) {
            confirmCover.SetActive (active);
            btnConfirm.gameObject.SetActive (active);
            if (active) {
                btnReceive.gameObject.SetActive (false);
                btnDetail.gameObject.SetActive (false);
                termTop.SetActive (false);
                termCenter.SetActive (false);
            } else {
                btnReceive.gameObject.SetActive (Achievement.IsClear);
                btnDetail.gameObject.SetActive (!Achievement.IsClear && Achievement.TransitionType != TransitionType.None);
            }
        }

        /// <summary>
        /// Sets the white out.
        /// 
        /// Elementを白く光らせるかどうか
        /// </summary>
        /// <param name="active">If set to <c>true</c> active.</param>
        public void SetWhiteOut (bool active) {
            whiteCover.SetActive (active);
        }

        public void OnExpired () {
            Debug.Log ("期限切れ " + Achievement.Description);
        }

        public void OnDestroy () {
            if (disposables != null) {
                disposables.Dispose ();
            }
        }
    }
}
