/*
 * Shows the friend point total, plus the gain with a leading plus, so 100 gives "+100"; SetTotal
 * updates only the total.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Result.UI
{
    public class FriendPointUI : MonoBehaviour
    {
        [SerializeField]
        private Text txtTotalPoint;
        [SerializeField]
        private Text txtAddPoint;

        public void Set(int currentPoint, int addPoint)
        {
            SetTotal(currentPoint);
            txtAddPoint.text = string.Format("+{0}", addPoint);
        }

        public void SetTotal(int total)
        {
            txtTotalPoint.text = string.Format("{0}", total);
        }
    }
}
