/*
 * Holds no logic; it exposes its level text, remaining text and gauge read-only so other code can
 * fill them.
 */
using Jallalio.Home.UnitSettings;
using Jallalio.Quest.Result.DTO;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Result.UI
{
    public class FriendlyUI : MonoBehaviour
    {
        [SerializeField]
        private Text txtLv;
        [SerializeField]
        private Text txtRemain;
        [SerializeField]
        private GaugeUI gauge;

        public GaugeUI Gauge { get { return gauge; } }
        public Text TxtRemain { get { return txtRemain; } }
        public Text TxtLv { get { return txtLv; } }
    }
}
