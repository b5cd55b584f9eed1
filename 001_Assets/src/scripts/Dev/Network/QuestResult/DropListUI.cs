/*
 * Turns a list of cleared-quest resources into hidden drop icons, then reveals them either one by
 * one on a timer or all at once. When a reveal finishes, a replace animation plays on each icon
 * that is marked as replaced. SetData must run before ShowInterval or ShowForce, because both only
 * walk the icons collection it fills. OnDropIcon is built once and then follows whatever icons the
 * collection holds at the time.
 */
using Spy.Common;
using Jallalio.Master;
using Jallalio.Quest.Result.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Result.UI
{
    public class DropListUI : MonoBehaviour
    {

        [SerializeField]
        private ScrollRect scrollview;

        [SerializeField]
        private Transform iconParent;

        // 子クラスで自身を購読できるようにIObservableを自前で作る
        public IObservable<DropResourceIcon> OnDropIcon;

        /// <summary>
        /// This is a reactive collection so that count changes can rebuild the merged click stream;
        /// it is disposed in OnDestroy.
        /// </summary>
        ReactiveCollection<DropResourceIcon> icons { get; set; } = new ReactiveCollection<DropResourceIcon>();
        /// <summary>
        /// Holds the timed reveal subscription so that ShowForce can cancel it.
        /// </summary>
        CompositeDisposable disposable = new CompositeDisposable();

        public void SetData(IEnumerable<ClearResourceDTO> resources, List<int> existUnitIdList, List<int> existRecipeIdList)
        {
            // Old icons are destroyed and removed first, so a repeated SetData replaces the icons
            // instead of appending to them.
            if (!icons.IsNullOrNotAny())
            {
                icons.ForEach(icon => {
                    UnityEngine.Object.Destroy(icon.gameObject);
                });
                icons.Clear();
            }

            // ObserveCountChanged(true) emits the current count at once and again on every Clear
            // or Add. Each emission merges the OnClick streams of all current icons, and Switch
            // drops the previous merge, so only live icons report clicks. Publish and RefCount
            // share one subscription among all subscribers.
            if (OnDropIcon == null)
            {
                // 複数のGameObjectイベントをまとめる
                OnDropIcon = icons.ObserveCountChanged(true)
                            .Select(_ => icons.Select(icon => icon.OnClick).Merge())
                            .Switch()
                            .Publish()
                            .RefCount();
            }

            resources.ForEach(data => 
            {
                // For units and recipes, an id already in the caller's list marks the icon as
                // replaced; otherwise the id is added to the list. Example: with an empty unit
                // list, two drops of unit X give a normal first icon and a replaced second one.
                // The caller's lists are changed by this call.
                bool isReplace = false;
                IEnumerable<Tuple<int, int>> replaceResources = Enumerable.Empty<Tuple<int, int>>();
                if (data.resourceType == (int)ResourceType.Unit)
                {
                    isReplace = existUnitIdList.Contains(data.resourceId);
                    if (isReplace)
                    {
                        replaceResources = ResourceReplacer.Replace(data.resourceType, data.resourceId);
                    }
                    else
                    {
                        existUnitIdList.Add(data.resourceId);
                    }
                }

                if (data.resourceType == (int)ResourceType.Recipe)
                {
                    isReplace = existRecipeIdList.Contains(data.resourceId);
                    if (isReplace)
                    {
                        replaceResources = ResourceReplacer.Replace(data.resourceType, data.resourceId);
                    }
                    else
                    {
                        existRecipeIdList.Add(data.resourceId);
                    }
                }

                // Adding the icon also rebuilds OnDropIcon; the icon stays hidden until a reveal
                // method shows it.
                var icon = DropResourceIcon.Create(iconParent);
                icon.SetData(data, isReplace, replaceResources);
                icons.Add(icon);
                icon.Hide();
            });
        }

        /// <summary>
        /// Interval first fires after one interval, and Take reads the icon count at call time.
        /// Example: 3 icons and an interval of 0.2 show the icons at 0.2, 0.4 and 0.6 seconds, then
        /// run the completion, which scrolls to the top (1 is the top). With no icons, the
        /// completion runs immediately.
        /// </summary>
        public void ShowInterval(float interval, System.Action onComplete)
        {
            int count = 0;

            Observable.Interval(TimeSpan.FromSeconds(interval))
                .Take(icons.Count)
                .Subscribe(_ => 
                {
                    SoundManager.Instance.PlaySE("DropItemOpen");
                    icons.ElementAtOrDefault(count++).Show();
                }, onCompleted: () =>
                {
                    ReplaceEffect();
                    onComplete?.Invoke();
                    scrollview.verticalNormalizedPosition = 1f;
                }).AddTo(disposable);
        }

        /// <summary>
        /// Disposing first stops a running timed reveal, so its completion will not also fire; this
        /// path does not reset the scroll position.
        /// </summary>
        public void ShowForce(System.Action onComplete = null)
        {
            if (disposable != null) disposable.Dispose();

            icons.ForEach(icon =>
            {
                icon.Show();
            });

            ReplaceEffect();

            onComplete?.Invoke();
        }

        /// <summary>
        /// The IsExecReplaceEffect check makes the animation start at most once per icon, even when
        /// both reveal paths call this method.
        /// </summary>
        public void ReplaceEffect()
        {
            icons.ForEach(icon => 
            {
                if (icon.IsReplaced && !icon.IsExecReplaceEffect)
                {
                    icon.StartReplaceAnimation();
                }
            });
        }

        private void OnDestroy()
        {
            icons?.Dispose();
        }
    }

}
