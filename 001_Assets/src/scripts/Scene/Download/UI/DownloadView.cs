/*
 * Loading-screen view that shows download progress as counts, a percentage and a gauge, while an
 * animator plays a running unit chosen from the ids passed to Init. ChangeUnit moves through those
 * ids and loads each unit's Spine skeleton through ResourceLoader. UnitDetailIn fills the name,
 * code name, cv and description texts and the division image from master data for the current
 * unit, then sets the TitleIn animator flag.
 */
using Spine.Unity;
using Jallalio.Master;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Download.UI
{
    public class DownloadView : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] Animator animator;
        [SerializeField] Text txtCurrentCount;
        [SerializeField] Text txtMaxCount;
        [SerializeField] Text txtPercent;
        [SerializeField] GaugeEx gauge;

        [SerializeField] private Text txtUnitName;
        [SerializeField] private Text txtCodeName;
        [SerializeField] private Text txtCV;
        [SerializeField] private Text txtDescription;
        [SerializeField] RawImage imgDiv;

        [SerializeField] SkeletonGraphic skeletonGraphic;
        int[] units;
        /// <summary>
        /// Index into units; it is -1 until Init picks a random starting position.
        /// </summary>
        int unitIndex = -1;

        /// <summary>
        /// The last progress value shown, used to reject values that go backwards. Init resets it
        /// to -1.
        /// </summary>
        float beforeCurrent = -1f;

        public void SetAcrive(bool active)
        {
            root.SetActive(active);
        }

        public void Init(int[] units)
        {
            this.units = units;
            beforeCurrent = -1;

            txtMaxCount.text = string.Empty;
            gauge.value = 0.0f;

            // The integer Random.Range excludes its upper bound, so the index stays inside the
            // array.
            unitIndex = Random.Range(0, units.Length);

            animator.SetBool("StartSpine", true);
        }

        public void SetProgress(float current, int total)
        {
            // Once a positive value has been shown, any smaller value is ignored, so the gauge
            // never moves backwards.
            if (beforeCurrent > 0f && beforeCurrent > current) return; // おかしい・・・

            beforeCurrent = current;

            // For example, 2.5 of 10 gives a percent of 0.25 and the text 25%. The count text is
            // 2, because the count is floored while the percentage is rounded up.
            var percent = current / total;

            int ps = Mathf.CeilToInt(percent * 100.0f);

            txtMaxCount.text = total.ToString();
            txtCurrentCount.text = System.Math.Floor(current).ToString();
            txtPercent.text = string.Format("{0}%", ps);
            gauge.value = percent;
        }

        void SetUnitSpine(int unitId)
        {
            skeletonGraphic.startingAnimation = "run";
            skeletonGraphic.startingLoop = true;
            skeletonGraphic.skeletonDataAsset = ResourceLoader.Load<SkeletonDataAsset>($"Download/{unitId}/{unitId}_SkeletonData");
            // Initialize(true) rebuilds the skeleton from the new data asset, so the looping run
            // animation plays on the new unit.
            skeletonGraphic.Initialize(true);
            skeletonGraphic.Update();
            skeletonGraphic.color = Color.white;
        }

        void SetUnitDetail(int unitId)
        {
            // Looks up the unit's master record, then its character, to fill the texts and the
            // division image.
            var tuUnit = Unit.Get(unitId);
            var tCharacter = Character.Get(tuUnit.character_id);
            txtUnitName.text = tCharacter.name;
            txtCodeName.text = tCharacter.code_name;
            txtCV.text = tCharacter.cv;
            txtDescription.text = tCharacter.description;

            imgDiv.texture = ResourceLoader.Load<Texture>($"Download/Division/{tCharacter.division_id}");
            imgDiv.color = Color.white;
        }

        public void ChangeUnit()
        {
            // Advances before reading, so the first call after Init shows the unit after the
            // random start, and the index wraps to 0 past the end.
            unitIndex++;
            if (unitIndex >= units.Length) unitIndex = 0;
            var unitId = units[unitIndex];
            SetUnitSpine(unitId);
        }

        public void UnitDetailIn()
        {
            var unitId = units[unitIndex];
            SetUnitDetail(unitId);
            animator.SetBool("TitleIn", true);
        }

        public void UnitDetailOut()
        {
            animator.SetBool("TitleIn", false);
        }
    }
}
