/*
 * Event bonus view that builds one reward cell per bonus day in a grid, fills the result panel
 * with today's reward and finishes on screen taps. The screen button stays hidden until
 * ActivateScreenButton is called. After that, a tap first reveals the reward if it is not showing,
 * and a later tap invokes OnFinish.
 */
using Jallalio.Master;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.LoginBonus
{
    public class EventLoginBonusView : LoginBonusViewBase
    {
        
        [SerializeField] LoginBonusGrid grid = null;

        [SerializeField] LoginBonusRewardEventUI rewardUIPrefab = null;
        [SerializeField] ButtonEx screenButton = null;

        [SerializeField] LoginBonusRewardResultUI rewardResultUI;

        System.Action onFinish;

        public System.Action OnFinish { get => onFinish; set => onFinish = value; }

        public void OnScreenClick()
        {
            if (!rewardResultUI.gameObject.activeInHierarchy)
            {
                ShowReward();
                return;
            }

            OnFinish?.Invoke();
        }

        public void ActivateScreenButton()
        {
            screenButton.gameObject.SetActive(true);
        }

        public void ShowReward()
        {
            SoundManager.Instance.PlaySE("LoginBonusItemOpen");
            rewardResultUI.gameObject.SetActive(true);
        }

        public void HideReward()
        {
            rewardResultUI.gameObject.SetActive(false);
        }

        public override void SetUI(LoginBonusModelBase modelData)
        {
            screenButton.gameObject.SetActive(false);
            CreateRewardUI(modelData);
            // This is the same master lookup as the model's Reward property.
            rewardResultUI.Set(Jallalio.Master.LoginBonusReward.GetFirst(modelData.LoginBonusId, modelData.SheetId, modelData.Day));
            base.SetUI(modelData);
        }

        void CreateRewardUI(LoginBonusModelBase modelData)
        {
            // Cells are built only once per view. rewardUI, a base field, must be non-null here.
            if (rewardUI.Length > 0) return;

            // One cell is made per day up to the bonus's max_day, and the grid lays them out once
            // all of them exist.
            var maxDayCount = modelData.LoginBonus.max_day;
            rewardUI = new LoginBonusRewardEventUI[maxDayCount];
            for (int i = 0; i < rewardUI.Length; i++)
            {
                rewardUI[i] = Instantiate(rewardUIPrefab, grid.transform);
            }
            grid.UpdateUI();
        }
    }
}
