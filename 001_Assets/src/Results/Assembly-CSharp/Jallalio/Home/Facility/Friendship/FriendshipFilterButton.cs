/*
 * Filter button on the detail screen. It exposes its clicks and shows either the "all" label or
 * the chosen division's name, and each setter makes exactly one of the two texts visible.
 * SetDivision uses only the name, not the id.
 */
using System;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.Facility.Friendship
{
    public class FriendshipFilterButton : MonoBehaviour
    {
        [SerializeField] ButtonEx btn;
        [SerializeField] Text txtAll;
        [SerializeField] Text txtDivision;
        public IObservable<Unit> OnClick { get { return btn.OnClickAsObservable(); } }

        /// <summary>
        /// 全職を表示しているかを明示的に示す
        /// </summary>
        public void SetAll()
        {
            txtAll.gameObject.SetActive(true);
            txtDivision.gameObject.SetActive(false);
        }

        /// <summary>
        /// 職を絞った時に、絞った職を明示する
        /// </summary>
        /// <param name="divisionName"></param>
        public void SetDivision(int divisionId, string divisionName)
        {
            txtAll.gameObject.SetActive(false);
            txtDivision.gameObject.SetActive(true);
            txtDivision.text = divisionName;
        }
    }
}
