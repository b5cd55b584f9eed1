/*
 * Base view that shows and hides by toggling its own GameObject; Destroy removes that GameObject,
 * and subclasses may override all three.
 */
using UnityEngine;

namespace Jallalio.Home
{
    public class ViewBase : MonoBehaviour
    {
        public virtual void Show()
        {
            this.gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public virtual void Destroy()
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
