/*
 * Player panel that sets the face image from a unit id, shows the gain with a leading plus, and
 * fills the level gauge; the level text, remaining text and gauge are exposed for other code to
 * update.
 */
using Jallalio.Home.UnitSettings;
using Jallalio.Master;
using Jallalio.Quest.Result.DTO;
using Jallalio.UI;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Result.UI
{
    public class PlayerUI : MonoBehaviour
    {
        [SerializeField]
        private Text txtRemain;
        [SerializeField]
        private Text txtAdd;
        [SerializeField]
        private Text txtLv;
        [SerializeField]
        private GaugeUI gauge;
        [SerializeField]
        private UnitFaceImage faceImage;

        public GaugeUI Gauge { get { return gauge; } }
        public Text TxtLv { get { return txtLv; } }
        public Text TxtRemain { get { return txtRemain; } }

        public void SetUnit(int unit_id)
        {
            faceImage.unitID.Value = unit_id;
        }

        public void SetAdd(int add)
        {
            txtAdd.text = string.Format("+{0}", add);
        }

        /// <summary>
        /// The gauge thresholds are the exp values of user level master rows inside their active
        /// period, in master order, measured against the local user's current total experience.
        /// </summary>
        public void SetGauge()
        {
            var levels = UserLv.GetAll()
                .Where(m => TimeEx.IsWithInPeriod(m.start_at, m.end_at))
                .Select(userLv => userLv.exp);
            
            var current = LocalUser.Instance.UserLv.CurrentTotalExp.Value;
            gauge.SetData(current, levels);
        }
    }
}
