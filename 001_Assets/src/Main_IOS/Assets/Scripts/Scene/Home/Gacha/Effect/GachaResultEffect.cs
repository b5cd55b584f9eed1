/*
 * Shows the still-image result for one unit and reports its progress through three reactive
 * properties. SetUnitInfo chooses the panel for the rarity, fills it and resets the properties.
 * EndEffect, PlaySE and PlayVoice then publish the end flag, an SE cue and the stored unit ID, and
 * GachaEffectView subscribes to all three.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.Gacha
{
    /// <summary>
    /// シーン４の静止画を表示するクラス
    /// </summary>
    public class GachaResultEffect : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;

        /// <summary> 召喚演出パラメータ </summary>
        public Animator animator => _animator;

        /// <summary>
        /// Rarity 1 to 4 selects index 0 to 3, so rarity 4 uses the SSR panel; 0 or a value above
        /// the array length is out of range in SetUnitInfo.
        /// </summary>
        [SerializeField,Header("[0]: N, [1]: R, [2]: SR, [3]: SSR")]
        private GachaStillUnitInfo[] unitInfos = default;

        private ReactiveProperty<bool> isEffectEnd;  // アニメーションが終わったかどうか

        private ReactiveProperty<string> playResultEffectSE;  //  「星がパカっと開く」SEの再生

        private ReactiveProperty<int> playResultEffectVoice;  // ボイス再生

        private int UnitID;  // 該当ユニットID

        /// <summary>
        /// The properties are created here, so subscribers must attach after Awake.
        /// </summary>
        private void Awake()
        {
            isEffectEnd = new ReactiveProperty<bool>();
            playResultEffectSE = new ReactiveProperty<string>();
            playResultEffectVoice = new ReactiveProperty<int>();

            isEffectEnd.Value = false;
            playResultEffectSE.Value = string.Empty;
            playResultEffectVoice.Value = 0;
        }

        /// <summary> アニメーション終了時のコールバック </summary>
        public IReadOnlyReactiveProperty<bool> IsEffectEnd => isEffectEnd;

        /// <summary> Seを鳴らす前 </summary>
        public IReadOnlyReactiveProperty<string> PlayResultEffectSE => playResultEffectSE;

        /// <summary> Voiceを鳴らす前 </summary>
        public IReadOnlyReactiveProperty<int> PlayResultEffectVoice => playResultEffectVoice;

        /// <summary>
        /// rarity に応じてデータを入れ替える。
        /// </summary>
        /// <param name="rarity">レアリティ</param>
        public void SetUnitInfo(int rarity, int unitId, int	charaId, string anotherName, int style, bool isNew = false, string flaver = null)
        {
            UnitID = unitId;
            // Resetting to false, empty and 0 lets the same values fire again later, since
            // ReactiveProperty skips repeats; GachaEffectView filters these defaults out.
            isEffectEnd.Value = false;
            playResultEffectSE.Value = string.Empty;
            playResultEffectVoice.Value = 0;

            var currentInfo = unitInfos[rarity - 1];
            
            // Every card in the panel shows the same unit.
            foreach (UnitCard card in currentInfo.stills)
            {
                card.SetUnit(unitId);
            }

            currentInfo.characterName.SetNameImage(charaId);
            currentInfo.anotherName.text = anotherName;
            currentInfo.styleIcon.style.Value = style;

            // Only the rarity 4 panel has its flavor text written; other panels never touch
            // txtFlaver.
            if(rarity == 4) {
                currentInfo.txtFlaver.text = flaver;
            }

            currentInfo.goNew.SetActive(isNew);
        }

        /// <summary>
        /// アニメーション終了のコールバック
        /// </summary>
        public void EndEffect()
        {
            // Stays true until the next SetUnitInfo.
            isEffectEnd.Value = true;
        }

        /// <summary>
        /// SeStop前にSCENE4Mに知らせる
        /// </summary>
        public void PlaySE(string cueName)
        {
            playResultEffectSE.Value = cueName;
        }

        /// <summary>
        /// 静止画レアリティ６演出開始時にSCENE4Mに知らせる
        /// </summary>
        public void PlayVoice()
        {
            // Publishes the ID stored by the last SetUnitInfo; the subscriber ignores 0.
            playResultEffectVoice.Value = this.UnitID; 
        }
    }

    /// <summary>
    /// 静止画で表示するユニット情報
    /// </summary>
    [System.Serializable]
    public class GachaStillUnitInfo
    {
        public UnitCard[] stills;

        public CharacterNameImage characterName;

        public Text anotherName;

        public GachaStyleIconImage styleIcon;

        public GameObject goNew;

        public Text txtFlaver;
    }
}
