/*
 * Builds the expedition top page from a prefab and keeps a reactive list of SpyContent rows that
 * are reused between refreshes and shown to match the playing list, plus a used/maximum counter.
 * Init, called by Create, wires four public event streams that merge every row's own stream.
 * ExpeditionUnitListModel, also in this file, puts the first selected unit at the front of the
 * unit list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio;
using Jallalio.Model;
using Jallalio.Master;
using Jallalio.UI;
using Jallalio.Home.Expedition.UI;

namespace Jallalio.Home.Expedition
{
    public class ExpeditionTopView : ViewBase
    {
        [SerializeField] private ScrollRect scrollview;
        [SerializeField] private RectTransform contentParent;
        [SerializeField] private Text txtAvailableCount;
        [SerializeField] private SubscriptionTerm subscriptionTermUI;

        public ReactiveCollection<SpyContent> contents = new ReactiveCollection<SpyContent>();

        public static ExpeditionTopView Create()
        {
            var path = "Prefabs/UI/Expedition/ExpeditionTopView";
            var ui = UICreator.CreatePage<ExpeditionTopView>(path);
            // Only Init assigns the event properties, so they stay null on an instance not made
            // through Create.
            ui.Init();
            return ui;
        }

        public IObservable<int> OnSelect { get; private set; }
        public IObservable<int> OnStop { get; private set; }
        public IObservable<int> OnClear { get; private set; }
        public IObservable<int> OnForceClear { get; private set; }
        public SubscriptionTerm SubscriptionTermUI { get { return subscriptionTermUI;} }

        private void Init()
        {
            // ObserveCountChanged(true) emits at once and again on each add or remove. Each
            // emission merges the rows present at that moment, Switch drops the old merge, and
            // Publish().RefCount shares one upstream subscription among subscribers. The three
            // streams below work the same way.
            OnSelect = contents.ObserveCountChanged(true)
                .Select(_ =>Observable.Merge(contents.Select(content => content.OnSelect)))
                .Switch().Publish().RefCount();

            OnStop = contents.ObserveCountChanged(true)
                .Select(_ =>Observable.Merge(contents.Select(content => content.OnStop)))
                .Switch().Publish().RefCount();

            OnClear = contents.ObserveCountChanged(true)
                .Select(_ =>Observable.Merge(contents.Select(content => content.OnClear)))
                .Switch().Publish().RefCount();

            OnForceClear = contents.ObserveCountChanged(true)
                .Select(_ =>Observable.Merge(contents.Select(content => content.OnForceClear)))
                .Switch().Publish().RefCount();
        }

        public virtual void SetView(ExpeditionModel model)
        {
            SetContents(model.SpyPlayingList);
            int current = model.CurrentCount;
            int max = model.MaxCount;
            txtAvailableCount.text = string.Format("{0}/{1}", current.ToString().ToWaterMelon(), max);
        }

        protected virtual void SetContents(IEnumerable<UserSpyPlayingModel> data)
        {
            // Hiding every row first keeps rows past the end of the new data hidden, and null or
            // empty data leaves all rows hidden.
            contents.ForEach(icon => icon.gameObject.SetActive(false));

            if (data.IsNullOrNotAny())
            {
                Debug.LogWarning("dataがNullかCountが0");
                return;
            }

            data.ForEachWithIncr((int i, UserSpyPlayingModel model) =>{
                var content = GetOrCreate(i);
                content.gameObject.SetActive(true);
            });
        }

        private SpyContent GetOrCreate(int index)
        {
            // Reuses the row at index when it exists. Otherwise it creates one under contentParent
            // and appends it, which fires a count change and re-merges the event streams. Example:
            // with 3 rows and 5 items, indices 0 to 2 are reused and 3 and 4 are created.
            if(!contents.IsNullOrNotAny() && contents.Count > index){
                return contents.ElementAt(index);
            }
            var icon = SpyContent.Create(contentParent);
            contents.Add(icon);
            return icon;
        }

        void OnDestroy()
        {
            if (contents == null) return;
            contents.Dispose();
        }
    }

	public class ExpeditionUnitListModel : Jallalio.Home.UnitSettings.UnitListModel
	{
		public int SelectIndex { get; set; }
		public int SelectUserSpyID { get; set; }
		public IntReactiveProperty SelectFirstUnitID { get; private set; } = new IntReactiveProperty(0);
		public IntReactiveProperty SelectSecondUnitID { get; private set; } = new IntReactiveProperty(0);

		public ExpeditionUnitListModel(string pageName) : base(pageName)
		{
			Update();
		}

		public override IEnumerable<UserUnitModel> DisplayModels
		{
			get
			{
				IEnumerable<UserUnitModel> origin = base.DisplayModels;

				int selectUnitId = SelectFirstUnitID.Value;

				// Zero means no unit is selected, so the base list passes through unchanged.
				if(selectUnitId == 0)
                {
					return origin;
                }

				// An empty base list yields just the selected unit, looked up from the local user.
				if(origin.IsNullOrNotAny())
                {
					UserUnitModel target = LocalUser.Instance.FindUnit(selectUnitId);
					return new [] { target };
                }

				UserUnitModel res = origin.FirstOrDefault(model => model.UnitID == selectUnitId);
				if(res != null)
                {
					// OrderByDescending on a bool puts true first and keeps the rest in their
					// order, so base [5, 7, 9] with 9 selected gives [9, 5, 7].
					return base.DisplayModels.OrderByDescending(unit => unit.UnitID == selectUnitId);
                }

				// When the base list lacks the selected unit, it is appended and then moved first,
				// so [5, 7, 9] with 4 selected gives [4, 5, 7, 9].
				return origin.Append(LocalUser.Instance.FindUnit(selectUnitId)).OrderByDescending(unit => unit.UnitID == selectUnitId);
			}
		}

        public override void Dispose()
        {
			base.Dispose();
            SelectFirstUnitID?.Dispose();
            SelectSecondUnitID?.Dispose();
        }
    }
}
