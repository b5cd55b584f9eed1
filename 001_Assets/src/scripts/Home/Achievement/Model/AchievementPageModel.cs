/*
 * Holds the achievement page's state: the selected tab as a ReactiveProperty starting at All, and
 * an AchievementList whose Update replaces the stored array and signals OnUpdate.
 * GetValidAchievements builds the rows to show. It keeps a category's achievements that are within
 * their period, collapses each group_id to its unreceived entry with the lowest group_order, and
 * sorts cleared entries first. Update must run before any query, because the array starts null and
 * the LINQ calls would throw ArgumentNullException on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Jallalio.Home.Achievement.Model
{
    public class AchievementPageModel : IDisposable
    {
        public AchievementList List { get; private set; } = new AchievementList();
        public ReactiveProperty<CategoryType> CurrentTab = new ReactiveProperty<CategoryType>(CategoryType.All);

        public void Dispose()
        {
            List.Dispose();
            CurrentTab.Dispose();
        }

        public class AchievementList : IDisposable
        {
            private Achievement[] list;
            private Subject<Unit> _onUpdate = new Subject<Unit>();
            public IObservable<Unit> OnUpdate => _onUpdate;

            public void Update(Achievement[] list)
            {
                this.list = list;
                _onUpdate.OnNext(Unit.Default);
            }

            public Achievement[] GetValidAchievements(CategoryType category)
            {
                if (category == CategoryType.All)
                {
                    // For All, each CategoryType value, All included, is processed on its own and
                    // sorted by category, then order. The final stable sort puts cleared entries
                    // first while keeping that order among equals.
                    var validAchievements = Enum.GetValues(typeof(CategoryType))
                        .OfType<CategoryType>()
                        .SelectMany(c =>
                        {
                            return list.Where(a => a.Category == c)
                                .Where(a => a.IsWithinPeriod(TimeEx.NowDateTime()))
                                .GroupBy(a => a.mAchievement.group_id)
                                .Select(g =>
                                {
                                    // 最小group_order優先
                                    var gl = g.OrderBy(v => v.mAchievement.group_order);
                                    // 報酬受取済みは除外
                                    var receivedCheckedAchievement = gl.FirstOrDefault(v => !v.IsReceive);
                                    // E.g. a group with group_order 1 received and 2 and 3
                                    // unreceived yields the order-2 entry. A fully received group
                                    // yields null and is filtered out.
                                    return receivedCheckedAchievement;
                                })
                                .Where(g => g != null).OrderBy(g => g.mAchievement.category).ThenBy(g => g.mAchievement.order);
                        })
                        .OrderByDescending(a => a.IsClear);
                    return validAchievements.ToArray();
                }

                var categoryAchievements = list.Where(a => a.Category == category)
                    .Where(a => a.IsWithinPeriod(TimeEx.NowDateTime()))
                    .GroupBy(a => a.mAchievement.group_id)
                    .Select(g =>
                    {
                        // 最小group_order優先
                        var gl = g.OrderBy(v => v.mAchievement.group_order);
                        // 報酬受取済みは除外
                        var receivedCheckedAchievement = gl.FirstOrDefault(v => !v.IsReceive);
                        return receivedCheckedAchievement;
                    })
                    .Where(g => g != null).OrderByDescending(g => g.IsClear).ThenBy(g => g.mAchievement.order);
                return categoryAchievements.ToArray();
            }

            public void Dispose()
            {
                _onUpdate.Dispose();
            }
        }
    }
}
