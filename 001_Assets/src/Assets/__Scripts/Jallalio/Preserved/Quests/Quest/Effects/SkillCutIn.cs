/*
 * Skill cut-in whose length follows an Animator state rather than TimeSec. Set loads the
 * character's three face textures and stores the cut-in type. Play restarts the named state and
 * starts a timer-free PlayCore. The run ends when Finish or Cancel clears IsPlaying.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest
{
    public class SkillCutIn : OverlayEffectBase
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private RawImage imgChar_0;
        [SerializeField]
        private RawImage imgChar_1;
        [SerializeField]
        private RawImage[] imgChar_2;

        public bool IsPlaying { get; set; }

        private int cutInType;

        public static SkillCutIn Create(Transform parent)
        {
            const string path = "Prefabs/Quest/Effects/SkillCutIn";

            var instance = Instantiate(ResourceLoader.Load<GameObject>(path));
            instance.transform.SetParent(parent, false);
            instance.SetActive(false);

            return instance.GetComponent<SkillCutIn>();
        }

        public IObservable<Unit> Play(string stateName, Action onComplete = null, Action onCancel = null)
        {
            SetActive(true);
            // base.Play cancels any earlier run and shows root again through Init. The animator
            // state is then restarted at normalized time 0 on layer 0.
            var observable = base.Play(onComplete, onCancel);
            animator.Play(stateName, 0, 0);
            return observable;
        }

        protected override IEnumerator PlayCore()
        {
            var id = playId;
            IsPlaying = true;
            // The cut-in type from Set is only passed to the animator here, so Set must be called
            // before Play for it to take effect.
            animator.SetInteger("CutInType", cutInType);
            // Polls once per frame until Finish or Cancel sets IsPlaying to false.
            while (IsPlaying)
            {
                yield return null;
            }
            if (id != playId)
            {
                yield break;
            }
            onCancel = null;
            onComplete?.Invoke();
            SetActive(false);
        }

        public override void Cancel()
        {
            base.Cancel();
            // Clearing IsPlaying lets the waiting loop exit, and the playId changed by base.Cancel
            // then stops it before onComplete.
            IsPlaying = false;
        }

        public void Finish()
        {
            IsPlaying = false;
        }

        public void Set(int charId, int cutInType)
        {
            imgChar_0.texture = ResourceLoader.LoadFromAssetBundle<Texture>(AssetPath.GetCharacterIconPath(charId, SDCharacterFaceType.Attack), gameObject);
            imgChar_1.texture = ResourceLoader.LoadFromAssetBundle<Texture>(AssetPath.GetCharacterIconPath(charId, SDCharacterFaceType.CloseEye), gameObject);
            for (int i = 0; i < imgChar_2.Length; i++)
            {
                imgChar_2[i].texture = ResourceLoader.LoadFromAssetBundle<Texture>(AssetPath.GetCharacterIconPath(charId, SDCharacterFaceType.Awakening), gameObject);
            }
            this.cutInType = cutInType;
        }
    }
}
