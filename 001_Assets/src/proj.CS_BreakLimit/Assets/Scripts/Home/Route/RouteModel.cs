/*
 * Finds quests that drop the materials of one recipe: Update records the recipe, lists its
 * material item ids, selects the first material and the Main category, and fills a per-material
 * cache of drop quests. displayRoute reads the cache for the selected material and narrows it by
 * category and by the player's quest progress. The selected material and category are
 * ReactiveProperty values that Dispose releases.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Master;
using UniRx;

namespace Jallalio.Home.Route
{
    public class RouteModel : IDisposable
    {
        public RouteModel(int recipeId)
        {
            // Property initializers run before this body, so both reactive properties already
            // exist when Update sets them.
            Update(recipeId);
        }

        public int RecipeId { get; private set; }

        public IEnumerable<int> ResourceIdList { get; private set; }
        public ReactiveProperty<QuestCategory> SelectedQuestCategory { get; private set; } = new ReactiveProperty<QuestCategory>();
        public ReactiveProperty<int> SelectedResourceId { get; private set; } = new ReactiveProperty<int>();

        public string SelectedResourceName { get { return Item.Get(SelectedResourceId.Value).item_name; } }
        public int SelectedResourcePossession { get { return LocalUser.Instance.ItemCount(SelectedResourceId.Value); } }
        public int SelectedResourceNeed { get { return RecipeMaterial.Get(RecipeId).Values.Find(mat => mat.material_item_id == SelectedResourceId.Value).material_item_amount; } }
        
        /// <summary>
        /// Entries are keyed by resource id and never removed, so entries from earlier recipes
        /// remain after Update switches to another recipe.
        /// </summary>
        List<RouteDTO> cache = new List<RouteDTO>();

        public void Update(int recipeId)
        {
            RecipeId = recipeId;
            ResourceIdList = RecipeMaterial.Get(recipeId).Values.Select(mat => mat.material_item_id);
            // ElementAt(0) needs at least one material; a recipe without materials throws here.
            SelectedResourceId.Value = ResourceIdList.ElementAt(0);
            SelectedQuestCategory.Value = QuestCategory.Main;
            Add(ResourceIdList);
        }

        public void Add(IEnumerable<int> resourceIds)
        {
            resourceIds.ForEach(resourceId =>
            {
                if (!cache.Any(dto => dto.resourceId == resourceId))
                {
                    Add(resourceId);
                }
            });
        }

        public void Add(int resourceId)
        {
            // Drop rows for the item give drop group ids, quest ranks in those groups give
            // distinct quest ids, and quest masters are kept when non-null with quest_type 1. The
            // stored query is lazy, so titles are built on each enumeration.
            var drops = Drop.Get(resourceId);
            var groupIds = drops.Select(f => f.drop_group_id);
            var questIds = Master.QuestRank.Get(m => groupIds.Contains(m.drop_group_id)).Select(m => m.quest_id).Distinct();
            var quests = Master.Quest.Gets(questIds);
            var dtos = quests.Where(q => q != null).Where(q => q.quest_type == 1).Select(quest =>
            {
                var title = UserQuestProgressHelper.GetQuestTitle(quest);
                return new RouteQuestDTO(resourceId, quest.quest_id, quest.quest_category, title.Item1, title.Item2);
            });
            cache.Add(new RouteDTO(resourceId, dtos));
        }

        public IEnumerable<RouteQuestDTO> displayRoute(QuestCategory category)
        {
            var resourceId = SelectedResourceId.Value;
            var questCategory = (int)category;
            if (!cache.Any(dto => dto.resourceId == resourceId)) Add(resourceId);
            // The check above guarantees an entry, so Find does not return null here; quests must
            // match the category and pass both CheckIsView and IsClearQuest.
            return cache.Find(dto => dto.resourceId == resourceId).quests.Where(quest => quest.questCategory == questCategory)
                .Where(quest => UserQuestProgressHelper.CheckIsView(quest.questId))
                .Where(quest => UserQuestProgressHelper.IsClearQuest(quest.questId));
        }

        public Jallalio.Model.RecipeModel Recipe { get { return LocalUser.Instance.FindRecipe(RecipeId); } }

        public void Dispose()
        {
            if (SelectedQuestCategory != null) SelectedQuestCategory.Dispose();
            if (SelectedResourceId != null) SelectedResourceId.Dispose();
        }
    }
}
