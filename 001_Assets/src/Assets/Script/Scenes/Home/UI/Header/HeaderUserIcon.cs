/*
 * Shows the user's icon in the header and reports taps on it; SetUserIcon only writes the unit id
 * into the face image's unitID value and leaves the picture to that component.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.UI
{
    public class HeaderUserIcon : MonoBehaviour
    {
        [SerializeField]
        private GameObject root = null;

        [SerializeField]
        private Jallalio.UI.UnitFaceImage textureIcon = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btn = null;

        public IObservable<Unit> OnClickIcon { get { return btn.OnClickAsObservable(); } }

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        public void SetUserIcon(int unitId)
        {
            textureIcon.unitID.Value = unitId;
        }
    }
}
