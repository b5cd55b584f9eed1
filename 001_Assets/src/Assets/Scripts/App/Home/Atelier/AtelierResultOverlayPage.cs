/*
 * Shows the crafting result as an overlay page. OpenWeapon and OpenItem both go through Open,
 * which resets subscriptions, creates the view on first use, plays the completion sound and waits
 * for one close click. That click runs the caller's onClose and then Close, which hides the view.
 */
using System;
using System.Linq;
using Jallalio.Home.UnitSettings;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home
{
    public class AtelierResultOverlayPage : OverlayPageBase, IDisposable
    {
        CompositeDisposable disposables;

        AtelierResultOverlayView view;

        public void OpenWeapon(int user_weapon_id, System.Action onClose)
        {
            Open(onClose);
            // Open has already run, so the view exists before it is filled here.
            var weapon = LocalUser.Instance.FindWeapon(user_weapon_id);

            var skills = weapon.GetWeaponSkillDisps();

            var normal_attack = Skill.Get(weapon.weapon.normal_attack_id);

            view.SetWeapon(weapon.weapon, normal_attack, skills);
        }

        public void OpenItem(Item item, int amount, Action onClose)
        {
            Open(onClose);
            view.SetItem(item, amount);
        }

        void Open(Action onClose)
        {
            //親FO
            OnOpen();
            // Drops the subscription from any earlier open so a stale onClose cannot fire, then
            // makes a fresh set.
            Dispose();
            disposables = new CompositeDisposable();

            if (view == null)
                view = AtelierResultOverlayView.Create();

            view.SetActive(true);
            SoundManager.Instance.PlaySE("Complete");

            view.OnClose.Take(1).Subscribe(_ =>
            {
                onClose();
                Close();
            }).AddTo(disposables);
        }

        void Close()
        {
            Dispose();
            if (view != null)
            {
                //親FC
                OnClose();
                view.SetActive(false);
            }
        }

        public void Dispose()
        {
            if (disposables != null)
            {
                disposables.Dispose();
                disposables = null;
            }
        }
    }
}
