/*
 * Turns clicks on six serialized weapon buttons into a single stream of WeaponType values. Each
 * private property maps one button's click observable onto its own fixed WeaponType.
 * MergedObservable merges all six, so a subscriber receives whichever type was clicked.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using Jallalio.Model;
using Jallalio.UI;
using Jallalio.Home;
using Jallalio.Quest;
using Jallalio.Home.Campaign;
namespace Jallalio.Home.Atelier
{
  public class AtelierEntranceView : ViewBase
  {
    [SerializeField]
    private ButtonEx btnSword;
    [SerializeField]
    private ButtonEx btnShortSword;
    [SerializeField]
    private ButtonEx btnGun;
    [SerializeField]
    private ButtonEx btnThrow;
    [SerializeField]
    private ButtonEx btnPhysical;
    [SerializeField]
    private ButtonEx btnSpear;
    private IObservable<WeaponType> OnSword => from _ in this.btnSword.OnClickAsObservable() select WeaponType.Sword;

    private IObservable<WeaponType> OnShortSword => from _ in this.btnShortSword.OnClickAsObservable() select WeaponType.ShortSword;

    private IObservable<WeaponType> OnGun => from _ in this.btnGun.OnClickAsObservable() select WeaponType.Gun;

    private IObservable<WeaponType> OnThrow => from _ in this.btnThrow.OnClickAsObservable() select WeaponType.Throw;

    private IObservable<WeaponType> OnPhysical => from _ in this.btnPhysical.OnClickAsObservable() select WeaponType.Physical;

    private IObservable<WeaponType> OnSpear => from _ in this.btnSpear.OnClickAsObservable() select WeaponType.Spear;

    /// <summary>
    /// Builds a new merged observable on every access. The six buttons must be assigned in the
    /// inspector, because each mapping property reads its button's click observable when the merge
    /// is built.
    /// </summary>
    public IObservable<WeaponType> MergedObservable => Observable.Merge(new IObservable<WeaponType>[]
    {
      this.OnSword,
      this.OnShortSword,
      this.OnGun,
      this.OnThrow,
      this.OnPhysical,
      this.OnSpear
    });
  }
}
