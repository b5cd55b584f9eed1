/*
 * Gives quest code one shared place to reach its overlay effects. Each effect getter builds its
 * object under effectUIParent the first time it is read, keeps it in a private field and returns
 * that same object on later reads, so an effect is not built until something uses it. Awake
 * publishes the component through the static Instance. Update copies the field camera's position
 * onto effectsParentPosition every frame. Callers must not read Instance before this component's
 * Awake has run, because the static field stays null until then.
 */
using DG.Tweening;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest
{
    public class OverlayEffectManager : MonoBehaviour
    {
        #region properties
        /// <summary>
        /// シングルトン登録用.
        /// </summary>
        private static OverlayEffectManager instance = null;
        /// <summary>
        /// Read-only access to the reference stored by Awake; nothing here creates a manager on
        /// demand.
        /// </summary>
        public static OverlayEffectManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Built by SkillCutIn.Create on first read and cached; later reads return the cached
        /// object as long as the field is non-null.
        /// </summary>
        public SkillCutIn SkillCutIn
        {
            get
            {
                if (_skillCutIn == null)
                {
                    // Create receives the serialized effectUIParent, so that field must be set in
                    // the Inspector before any getter is first read.
                    _skillCutIn = SkillCutIn.Create(effectUIParent);
                }
                return _skillCutIn;
            }
        }

        public EnemySkillCutIn EnemySkillCutIn
        {
            get
            {
                if (_enemySkillCutIn == null)
                {
                    _enemySkillCutIn = EnemySkillCutIn.Create(effectUIParent);
                }
                return _enemySkillCutIn;
            }
        }

        public GimmickReleaseCutIn GimmickReleaseCutIn
        {
            get
            {
                if (_gimmickReleaseCutIn == null)
                {
                    _gimmickReleaseCutIn = GimmickReleaseCutIn.Create(effectUIParent);
                }
                return _gimmickReleaseCutIn;
            }
        }

        /// <summary>
        /// Shares the QuestFadeEffect type with BattleTransitionEffect; the two differ only in the
        /// prefab path given to Create. Each keeps its own cached field, so reading one never
        /// builds or returns the other.
        /// </summary>
        public QuestFadeEffect GimmickFailedBattleCutIn
        {
            get
            {
                if (_gimmickFailedBattleCutIn == null)
                {
                    _gimmickFailedBattleCutIn = QuestFadeEffect.Create("Prefabs/Quest/Effects/GimmickFailedBattleCutIn", effectUIParent);
                }
                return _gimmickFailedBattleCutIn;
            }
        }

        /// <summary>
        /// Same lazy pattern as above, using the quest transition prefab path.
        /// </summary>
        public QuestFadeEffect BattleTransitionEffect
        {
            get
            {
                if (_battleTransitionEffect == null)
                {
                    _battleTransitionEffect = QuestFadeEffect.Create("Prefabs/Quest/Transition/QuestTransition", effectUIParent);
                }
                return _battleTransitionEffect;
            }
        }

        public NormalBossAppearEffect NormalBossAppearEffect
        {
            get
            {
                if (_normalBossAppearEffect == null)
                {
                    _normalBossAppearEffect = NormalBossAppearEffect.Create(effectUIParent);
                }
                return _normalBossAppearEffect;
            }
        }

        public UniqueBossAppearEffect UniqueBossAppearEffect
        {
            get
            {
                if (_uniqueBossAppearEffect == null)
                {
                    _uniqueBossAppearEffect = UniqueBossAppearEffect.Create(effectUIParent);
                }
                return _uniqueBossAppearEffect;
            }
        }

        public QuestStartEffect QuestStartEffect
        {
            get
            {
                if (_questStartEffect == null)
                {
                    _questStartEffect = QuestStartEffect.Create(effectUIParent);
                }
                return _questStartEffect;
            }
        }


        /// <summary>
        /// Same lazy pattern: the first read creates the clear effect and later reads reuse it.
        /// </summary>
        public QuestClearEffect QuestClearEffect
		{
			get
			{
				if (_questClearEffect == null)
				{
					_questClearEffect = QuestClearEffect.Create(effectUIParent);
				}
				return _questClearEffect;
			}
		}

		public QuestFailedEffect QuestFailedEffect
		{
			get
			{
				if (_questFailedEffect == null)
				{
					_questFailedEffect = QuestFailedEffect.Create(effectUIParent);
				}
				return _questFailedEffect;
			}
		}
		#endregion

		#region variables
		/// <summary>
		/// Backing caches for the getters above; null means that effect has not been built yet.
		/// </summary>
		private SkillCutIn _skillCutIn;
        private EnemySkillCutIn _enemySkillCutIn;
        private GimmickReleaseCutIn _gimmickReleaseCutIn;
        private QuestFadeEffect _gimmickFailedBattleCutIn;
        private QuestFadeEffect _battleTransitionEffect;
        private NormalBossAppearEffect _normalBossAppearEffect;
        private UniqueBossAppearEffect _uniqueBossAppearEffect;
        private QuestStartEffect _questStartEffect;
		private QuestClearEffect _questClearEffect;
		private QuestFailedEffect _questFailedEffect;

		/// <summary>
		/// フィールドカメラ.
		/// </summary>
		[SerializeField]
        private Camera fieldCamera;

        /// <summary>
        /// エフェクト親.
        /// </summary>
        [SerializeField]
        private Transform effectsParent;

        /// <summary>
        /// エフェクト親の位置を合わせるためのTransform.
        /// </summary>
        [SerializeField]
        private Transform effectsParentPosition;

        /// <summary>
        /// エフェクト親.
        /// </summary>
        [SerializeField]
        private Transform effectUIParent;
		#endregion

		#region unity function
		/// <summary>
		/// Registers this component as the singleton when Unity wakes it; Instance is null until
		/// this runs.
		/// </summary>
		private void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// Update.
		/// </summary>
		private void Update()
        {
            // カメラの位置にエフェクト親の位置を合わせる.
            effectsParentPosition.position = fieldCamera.transform.position;
		}
		#endregion
	}
}
