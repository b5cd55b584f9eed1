/*
 * Runs the login bonus overlay. It builds a queue of presenters, loads their resources, then shows
 * them one at a time and closes once the queue is empty. Prepare returns the load sequence for the
 * caller to run. Open starts popping presenters at once and does not wait on that sequence. Each
 * presenter is disposed when its own finish callback fires, and the next one starts from inside
 * that callback. Close disposes the page model before calling OnClose. CreateRewardIcon is a
 * shared static helper that the reward UIs also call.
 */
using Google.Protobuf.Collections;
using Jallalio.Adv;
using Jallalio.Home;
using Jallalio.Home.LoginBonus;
using Jallalio.UI;
using System;
using System.Collections.Generic;
using Spy.Mypage;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.LoginBonus
{
    public class LoginBonusPage : OverlayPageBase, System.IDisposable
    {
        /// <summary>
        /// The values are cast directly from the master's login_bonus_type, so each number must
        /// match the master data.
        /// </summary>
        public enum LoginBonusType
        {
            Normal = 1,
            Beginner = 2,
            Event = 3,
            Birthday = 4
        }

        LoginBonusPageModel pageModel;
        List<LoginBonusPresenterBase> loginBonusPresenters;
        /// <summary>
        /// Hides the raw image first. Unit, recipe, weapon and item rewards get a dedicated icon
        /// under parent, stretched to the parent's rect size. Any other type loads a texture into
        /// the raw image and shows the image only once the texture arrives.
        /// </summary>
        public static void CreateRewardIcon(RectTransform parent, RawImage iconImage, ResourceType resourceType, int resourceId, CurrencyIconType currencyIconType = CurrencyIconType.x64 )
        {
            iconImage.gameObject.SetActive(false);
            switch (resourceType)
            {
                case ResourceType.Unit:
                    {
                        var unitIcon = UnitIcon.Create(parent, resourceId);
                        unitIcon.transform.ResetTRS();

                        var rect = unitIcon.GetComponent<RectTransform>();
                        rect.sizeDelta = parent.rect.size;
                    } break;
                case ResourceType.Recipe:
                    {
                        var recipeIcon = RecipeIcon.Create(parent);
                        recipeIcon.SetData(resourceId);
                        recipeIcon.transform.ResetTRS();

                        var rect = recipeIcon.GetComponent<RectTransform>();
                        rect.sizeDelta = parent.rect.size;
                    } break;
                case ResourceType.Weapon:
                    {
                        var weaponIcon = WeaponIcon.Create(parent);
                        weaponIcon.SetDataPlane(resourceId);
                        weaponIcon.transform.ResetTRS();

                        var rect = weaponIcon.GetComponent<RectTransform>();
                        rect.sizeDelta = parent.rect.size;
                    } break;
                case ResourceType.Item:
                    {
                        var itemIcon = ItemIcon.Create(parent);
                        itemIcon.SetData(resourceId);
                        itemIcon.transform.ResetTRS();

                        var rect = itemIcon.GetComponent<RectTransform>();
                        rect.sizeDelta = parent.rect.size;
                    } break;
                default:
                    {
                        ResourceLoader.LoadTexture(resourceType, resourceId, iconImage.gameObject, currencyIconType)
                            .Subscribe(texture =>
                            {
                                iconImage.texture = texture;
                                iconImage.gameObject.SetActive(true);
                            });
                    } break;
            }
        }

        /// <summary>
        /// ページを開く準備をする
        /// </summary>
        /// <returns>ロード用IObservable</returns>
        public IObservable<Unit> Prepare(RepeatedField<Spy.Mypage.ResponseIndex.Types.TUserLoginBonus> response)
        {
            // Disposes the presenters from an earlier preparation before the page model is
            // replaced.
            Dispose();
            pageModel = new LoginBonusPageModel();
            foreach (var loginBonus in response)
            {
                pageModel.AddLoginBonus(loginBonus);
            }
            // The loads are chained rather than run in parallel. With presenters A and B the
            // sequence is Return, then A's load, then B's load once A emits.
            // AsSingleUnitObservable reduces the whole chain to a single Unit.
            IObservable<Unit> loadSequence = Observable.ReturnUnit();
            foreach (var presenter in pageModel.PresenterList )
            {
                loadSequence = loadSequence.SelectMany(_ => presenter.OnLoadResources());
            }
            return loadSequence.AsSingleUnitObservable();
        }
        /// <summary>
        /// ページを開く準備をする
        /// </summary>
        /// <returns>ロード用IObservable</returns>
        public IObservable<Unit> Prepare(IEnumerable<LoginBonusPresenterBase> presenterBases)
        {
            // Builds the same chain as the response overload, but here the presenters arrive
            // already built.
            Dispose();
            pageModel = new LoginBonusPageModel();
            foreach (var presenterBase in presenterBases)
            {
                pageModel.AddLoginBonus(presenterBase);
            }
            IObservable<Unit> loadSequence = Observable.ReturnUnit();
            foreach (var presenter in pageModel.PresenterList)
            {
                loadSequence = loadSequence.SelectMany(_ => presenter.OnLoadResources());
            }
            return loadSequence.AsSingleUnitObservable();
        }
        public void Open()
        {
            OnOpen();
            NextLoginBonus();
        }

        /// <summary>
        /// 次のログインボーナス表示
        /// </summary>
        void NextLoginBonus()
        {
            if (pageModel == null)
            {
                Debug.LogError("ne");
            }
            // When the queue is empty the page closes, which also disposes every presenter through
            // the page model.
            if (!pageModel.HasNext)
            {
                Close();
                return;
            }
            LoginBonusPresenterBase loginBonusPresenter = pageModel.Pop();
            // The callback disposes this presenter before recursing, so its view is destroyed
            // before the next presenter creates its own.
            loginBonusPresenter.Play(() =>
            {
                loginBonusPresenter.Dispose();
                NextLoginBonus();
            });
        }

        public void Dispose()
        {
            pageModel.DisposeSafe();
        }

        public void Close()
        {
            // The model is disposed before OnClose, so every queued presenter is disposed even if
            // some were never shown.
            Dispose();
            OnClose();
        }
    }
}
