/*
 * Reward cell for event bonuses that loads the per-bonus stamp, frame and day-count textures from
 * asset bundles before running the base setup. It draws reward icons at the x128 framed size.
 */
using Jallalio.Home;
using Jallalio.Master;
using Jallalio.UI;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.LoginBonus
{
    public class LoginBonusRewardEventUI : LoginBonusRewardUIBase
    {
        public void PlaySound(string cueName)
        {
            SoundManager.Instance.PlaySE(cueName);
        }

        public override void Set(LoginBonusModelBase modelData, Jallalio.Master.LoginBonusReward reword)
        {
            var baseStr = string.Format("TextureLoginBonus/{0}/", modelData.LoginBonusId);
            imgGetStamp.gameObject.SetActive(false);
            // The stamp image stays inactive here and only its texture is set. The frame and count
            // images are re-enabled when their textures arrive.
            ResourceLoader.LoadFromAssetBundleAsync<Texture>(baseStr + "stamp", this.gameObject)
                .Subscribe(texture =>
                {
                    imgGetStamp.texture = texture;
                })
                .AddTo(this);

            imgRewordIconFrame.gameObject.SetActive(false);
            // Each load is tied to this component through AddTo, so a destroyed cell drops its
            // pending loads instead of writing to them.
            ResourceLoader.LoadFromAssetBundleAsync<Texture>(baseStr + "frame", this.gameObject)
                .Subscribe(texture =>
                {
                    imgRewordIconFrame.texture = texture;
                    imgRewordIconFrame.gameObject.SetActive(true);
                })
                .AddTo(this);

            imgDayBG.gameObject.SetActive(false);
            ResourceLoader.LoadFromAssetBundleAsync<Texture>(baseStr + "count", this.gameObject)
                .Subscribe(texture =>
                {
                    imgDayBG.texture = texture;
                    imgDayBG.gameObject.SetActive(true);
                })
                .AddTo(this);

            // This runs after the loads are started, not after they finish.
            base.Set(modelData, reword);
        }

        protected override void CreateRewardIcon(RectTransform iconParent, RawImage rawImage, ResourceType resourceType, int resourceId)
        {
            LoginBonusPage.CreateRewardIcon(iconParent, rawImage, resourceType, resourceId, CurrencyIconType.x128_WithFrame);
        }
    }
}
