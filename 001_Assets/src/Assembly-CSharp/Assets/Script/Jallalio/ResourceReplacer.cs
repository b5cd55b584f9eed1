/*
 * Swaps units and recipes the player already owns for replacement item rewards. CheckAndReplace
 * first takes a snapshot of the local user's owned unit ids and owned item and weapon recipe ids.
 * It then walks the incoming resources in order, replacing the owned ones and recording the
 * unowned ones as owned, so a later duplicate in the same batch is replaced. Replacement records
 * come from ResourceReplace.Gets, keyed by resource type and id. GetReplacedResources applies them
 * with no ownership check.
 */
using Jallalio;
using Jallalio.Model;
using Jallalio.Master;
using System.Collections.Generic;
using System.Linq;

namespace Jallalio
{
public static class ResourceReplacer
{
    public static void CheckAndReplace(IEnumerable<ReceiveResource> resources)
    {
        var user = LocalUser.Instance;
        var unitIdList = user.UserUnitList.Values.Select(unit => unit.UnitID).ToList();
        // Item and weapon recipe ids share one list, so a match in either one counts as owned.
        var recipeIdList = user.UserRecipeList.ItemRecipeList.Select(recipe => recipe.RecipeID).Concat(user.UserRecipeList.WeaponRecipeList.Select(recipe => recipe.RecipeID)).ToList();

        //所持しているかどうか確認して 所持していれば 所持していないリソースを追加する
        resources.ForEach(resource =>
        {
            if ((ResourceType)resource.resource_type == ResourceType.Unit)
            {
                // List<int>.Find yields 0 when nothing matches, so id is never null and the
                // non-zero test is what detects ownership; a resource_id of 0 always counts as
                // unowned.
                int? id = unitIdList.Find((int d) => d == resource.resource_id);
                if (id != null && id != 0)
                {
                    Replace(resource);
                }
                else
                {
                    //持っていない場合は持っているリストに追加
                    unitIdList.Add(resource.resource_id);
                }
            }
            else if ((ResourceType)resource.resource_type == ResourceType.Recipe)
            {
                int? id = recipeIdList.Find((int d) => d == resource.resource_id);
                if (id != null && id != 0)
                {
                    Replace(resource);
                }
                else
                {
                    //持っていない場合は持っているリストに追加
                    recipeIdList.Add(resource.resource_id);
                }
            }
        });
    }

    static void Replace(ReceiveResource resource)
    {
        var gets = ResourceReplace.Gets(resource.resource_type, resource.resource_id);

        resource.Replace(gets);
    }

    /// <summary>
    /// Returns (replace_item_id, replace_amount) pairs without building a ReceiveResource.
    /// </summary>
    public static IEnumerable<System.Tuple<int, int>> Replace(int resource_type, int resource_id)
    {
        var gets = ResourceReplace.Gets(resource_type, resource_id);
        return gets.Select(get => new System.Tuple<int, int>(get.replace_item_id, get.replace_amount));
    }


    //置き換えられたリソースリストを取得
    public static IEnumerable<ReceiveResource> GetReplacedResources(IEnumerable<int> unit_id_list, IEnumerable<int> recipe_id_list)
    {
        List<ReceiveResource> replacedResources = new List<ReceiveResource>();
        //結果ユニットが存在していたら取得 
        if(!unit_id_list.IsNullOrNotAny())
        {
            foreach(var unit_id in unit_id_list)
            {
                replacedResources.Add(GetReplacedResource((int)ResourceType.Unit, unit_id));
            }
        }

        if(!recipe_id_list.IsNullOrNotAny())
        {
            foreach(var recipe_id in recipe_id_list)
            {
                replacedResources.Add(GetReplacedResource((int)ResourceType.Recipe, recipe_id));
            }
        }

        return replacedResources;
    }

    //置き換え対象リソース取得
    private static ReceiveResource GetReplacedResource(int orig_resource_type, int orig_resource_id)
    {
        // Uses amount 1 and value id 0, and the resource is replaced whether or not the user owns
        // it.
        ReceiveResource resource = new ReceiveResource(orig_resource_type,
                                                        orig_resource_id,
                                                        0,
                                                        1);
        Replace(resource);
        return resource;
    }
}
}
