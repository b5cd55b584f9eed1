/*
 * Drives the quest result screen through Animator triggers and exposes its panels and timing
 * settings to the code that sequences it. QuestResultView owns the main animator and the rank
 * animator. Open activates the object, fires the open trigger and copies clip lengths from both
 * controllers into the duration fields, so the duration properties report clip-based values only
 * after Open has run. QuestResultViewFirst and QuestResultViewSecond hold the two pages' UI parts,
 * turn their buttons into UniRx observables and offer setters for button interactability.
 */
using UnityEngine;
using System;
using UniRx;
using Cysharp.Threading.Tasks;

namespace Jallalio.Quest.Result
{
    public class QuestResultView : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Animator rankAnimator;

        /// <summary>
        /// These are trigger parameter names set in the Inspector. They are separate from the
        /// clip-name constants below, which are only used to look up clip lengths.
        /// </summary>
        [SerializeField]
        private string showFirstView;

        [SerializeField]
        private string hideFirstView;

        [SerializeField]
        private string showSecondView;
        
        [SerializeField]
        private string rankPerform;

        [SerializeField]
        private string open;

        [SerializeField]
        private string close;

        /// <summary>
        /// These durations are serialized, but Open overwrites each one whose clip it finds. A
        /// duration keeps its Inspector value if no clip with the matching name exists.
        /// </summary>
        [SerializeField]
        private float showFirstViewDuration;

        [SerializeField]
        private float hideFirstViewDuration;        
        
        [SerializeField]
        private float showSecondViewDuration;

        [SerializeField]
        private float rankPerformDuration;

        [SerializeField]
        private float openDuration;

        [SerializeField]
        private Result.UI.QuestInfoUI questInfo;

        [SerializeField]
        private QuestResultViewFirst firstView;

        [SerializeField]
        private QuestResultViewSecond secondView;

        [SerializeField]
        private QuestResultTimeDefine timeDefine;

        /// <summary>
        /// Each clip name is matched exactly in Open. If a clip in the controller is renamed, its
        /// duration silently stays at the Inspector value.
        /// </summary>
        private const string ANIM_NAME_SHOW_FIRSTVIEW = "ShowFirst";
        private const string ANIM_NAME_HIDE_FIRSTVIEW = "HideFirst";
        private const string ANIM_NAME_SHOW_SECONDVIEW = "ShowSecond";
        private const string ANIM_NAME_OPEN = "Open";
        private const string ANIM_NAME_SHOW_RANK = "Show";

        public Result.UI.QuestInfoUI QuestInfo => questInfo;

        public QuestResultViewFirst FirstView => firstView;

        public QuestResultViewSecond SecondView => secondView;
        
        public QuestResultTimeDefine TimeDefine => timeDefine;

        public void Open()
        {
            gameObject.SetActive(true);
            animator.SetTrigger(open);

            // animationClips lists the clips used by the controller. ForEach here is an extension
            // method, since arrays have no instance ForEach.
            var clips = animator.runtimeAnimatorController.animationClips;
            clips.ForEach(clip =>
            {
                // If a controller has two clips with the same name, the last one enumerated sets
                // the duration.
                switch (clip.name)
                {
                    case ANIM_NAME_SHOW_FIRSTVIEW:
                        showFirstViewDuration = clip.length;
                        break;
                    
                    case ANIM_NAME_HIDE_FIRSTVIEW:
                        hideFirstViewDuration = clip.length;
                        break;

                    case ANIM_NAME_SHOW_SECONDVIEW:
                        showSecondViewDuration = clip.length;
                        break;

                    case ANIM_NAME_OPEN:
                        openDuration = clip.length;
                        break;
                }
            });

            // Only the Show clip is looked for in the rank controller, and its length becomes
            // RankPerformDuration.
            var clips_rankAnimator = rankAnimator.runtimeAnimatorController.animationClips;
            clips_rankAnimator.ForEach(clip =>
            {
                if (clip.name == ANIM_NAME_SHOW_RANK)
                {
                    rankPerformDuration = clip.length;
                }
            });
        }

        /// <summary>
        /// This only fires the close trigger. The GameObject stays active.
        /// </summary>
        public void Close()
        {
            animator.SetTrigger(close);
        }

        public void ShowFirstView()
        {
            animator.SetTrigger(showFirstView);
        }

        public void HideFirstView()
        {
            animator.SetTrigger(hideFirstView);
        }

        public void ShowSecondView()
        {
            animator.SetTrigger(showSecondView);
        }
        
        /// <summary>
        /// This changes the main animator only; rankAnimator keeps its speed. Clip lengths read in
        /// Open ignore speed, so at speed 2 a clip of length 1.0 plays in about 0.5 while its
        /// duration property still reports 1.0.
        /// </summary>
        public void SetAnimatorSpeed(float speed)
        {
            animator.speed = speed;
        }

        /// <summary>
        /// Each of these returns its Inspector value until Open has read the clips.
        /// </summary>
        public float ShowFirstViewDuration => showFirstViewDuration;
        public float HideFirstViewDuration => hideFirstViewDuration;
        public float ShowSecondViewDuration => showSecondViewDuration;
        public float RankPerformDuration => rankPerformDuration;
        public float OpenDuration => openDuration;
    }

    /// <summary>
    /// Holds the first result page: unit slots, the player and friend-point panels, and the Next
    /// and Skip buttons.
    /// </summary>
    public class QuestResultViewFirst : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private GameObject[] unitParents;

        [SerializeField]
        private Result.UI.UnitUI[] unitSingles;

        [SerializeField]
        private Result.UI.UnitPairUI[] unitPairs;

        [SerializeField]
        private Result.UI.PlayerUI playerUI;

        [SerializeField]
        private Result.UI.FriendPointUI friendPointUI;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnNext;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnSkip;

        public GameObject[] UnitParents => unitParents;
        /// <summary>
        /// The unitSingles array is exposed under the name UnitUIs.
        /// </summary>
        public Result.UI.UnitUI[] UnitUIs => unitSingles;
        public Result.UI.UnitPairUI[] UnitPairs => unitPairs;
        public Result.UI.PlayerUI Player => playerUI;
        public Result.UI.FriendPointUI FriendPoint => friendPointUI;

        /// <summary>
        /// Each read calls OnClickAsObservable again, so every caller gets a fresh observable over
        /// the same button.
        /// </summary>
        public IObservable<Unit> OnNext => btnNext.OnClickAsObservable();
        public IObservable<Unit> OnSkip => btnSkip.OnClickAsObservable();
        /// <summary>
        /// The Skip button itself is exposed, unlike Next, so callers can do more with it than
        /// toggle interactability.
        /// </summary>
        public Jallalio.UI.ButtonEx SkipButton => btnSkip;

        public void SetNextBtnInteractable(bool b)
        {
            btnNext.interactable = b;
        }
    }

    /// <summary>
    /// Holds the second result page: the rank, time, quest mission, drop list and gold panels, plus
    /// the Score, Restart, Next and Skip buttons.
    /// </summary>
    public class QuestResultViewSecond : MonoBehaviour
    {
        [SerializeField]
        private Result.UI.RankUI rankUI;

        [SerializeField]
        private Result.UI.TimeUI timeUI;

        [SerializeField]
        private Home.QuestSelect.UI.QuestMissionDetail questMissionUI;

        [SerializeField]
        private Result.UI.DropListUI dropList;

        [SerializeField]
        private Result.UI.GoldUI goldUI;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnScore;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnRestart;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnNext;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnSkip;

        public Result.UI.RankUI Rank => rankUI;
        public Result.UI.TimeUI Time => timeUI;
        public Home.QuestSelect.UI.QuestMissionDetail QuestMission => questMissionUI;
        public Result.UI.GoldUI Gold => goldUI;
        public Result.UI.DropListUI DropList => dropList;
        public Jallalio.UI.ButtonEx SkipButton => btnSkip;

        public IObservable<Unit> OnScore => btnScore.OnClickAsObservable();
        public IObservable<Unit> OnRestart => btnRestart.OnClickAsObservable();
        public IObservable<Unit> OnNext => btnNext.OnClickAsObservable();
        public IObservable<Unit> OnSkip => btnSkip.OnClickAsObservable();

        /// <summary>
        /// Interactability setters exist for Next, Score and Restart. Skip is reached through
        /// SkipButton instead.
        /// </summary>
        public void SetNextBtnIntaractable(bool b)
        {
            btnNext.interactable = b;
        }

        public void SetScoreBtnIntaractable(bool b)
        {
            btnScore.interactable = b;
        }

        public void SetRestartBtnIntaractable(bool b)
        {
            btnRestart.interactable = b;
        }
    }
}
