/*
 * Keeps exactly one child ActivateSwitcherTarget active at a time. Awake finds all targets,
 * including inactive ones, subscribes to their activation, hides them all, and can show the
 * default or the first target. When a target is enabled, the one active before it is hidden.
 */
using UnityEngine;
using UniRx;
#pragma warning disable CS0067

namespace Jallalio.UI
{
    public class ActivateSwitcher : MonoBehaviour
    {
        [SerializeField]
        private ActivateSwitcherTarget defaultTarget = null;
        private ActivateSwitcherTarget[] targets;
        private ActivateSwitcherTarget currentActiveTarget;
        [SerializeField] private bool activateOnAwake = true;

        private void OnActivateTarget(ActivateSwitcherTarget target)
        {
            if (currentActiveTarget != null)
            {
                currentActiveTarget.gameObject.SetActive(false);
            }

            currentActiveTarget = target;
        }

        public void ActivateDefault()
        {
            if (defaultTarget != null)
            {
                defaultTarget.Activate();
            }
            else if (targets.Length > 0)
            {
                targets[0].Activate();
            }
        }

        private void Awake()
        {
            // Passing true includes inactive children, so targets hidden in the scene still take
            // part.
            targets = gameObject.GetComponentsInChildren<ActivateSwitcherTarget>(true);

            for (var i = 0; i < targets.Length; i++)
            {
                var target = targets[i];
                target.OnActivate.Subscribe(t => OnActivateTarget(t)).AddTo(this.gameObject);
                target.gameObject.SetActive(false);
            }

            if (activateOnAwake)
            {
                ActivateDefault();
            }
        }
    }
}
