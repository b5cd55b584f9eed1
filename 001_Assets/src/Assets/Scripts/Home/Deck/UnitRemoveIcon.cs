/*
 * A remove-slot icon: Create instantiates its prefab under the given parent, OnClick exposes the
 * button's clicks and SetActive toggles the whole object.
 */
using UnityEngine;
using System;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home
{
    public class UnitRemoveIcon : MonoBehaviour
    {
        [SerializeField]
        private ButtonEx btn;

        public static UnitRemoveIcon Create(Transform parent)
        {
            return UICreator.Create<UnitRemoveIcon>("Prefabs/UI/UnitSettings/UnitRemoveIcon", parent);
        }

        public IObservable<Unit> OnClick => btn.OnClickAsObservable();

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
