/*
 * Holds one granted resource and, once replaced, the Item-typed pairs that stand in for it.
 */
using Jallalio;
using Jallalio.Master;
using System.Collections.Generic;

namespace Jallalio
{
public class ReceiveResource
{
    public bool isReplace;
    public int resource_type;
    public int resource_id;
    public int resource_value_id;
    public int amount;
    public List<ResourcePair> repladedResourceList;

    /// <summary>
    /// isReplace stays false and repladedResourceList stays null until Replace is called.
    /// </summary>
    public ReceiveResource(int type, int id, int value_id, int amount)
    {
        resource_type = type;
        resource_id = id;
        resource_value_id = value_id;
        this.amount = amount;
    }

    public void Replace(IEnumerable<ResourceReplace> resources)
    {
        isReplace = true;
        
        // A fresh list is built on each call, so calling Replace again drops the earlier pairs.
        repladedResourceList = new List<ResourcePair>();
        resources.ForEach(r =>
        {
            ResourcePair resource = new ResourcePair(ResourceType.Item, r.replace_item_id, r.replace_amount, 0);
            repladedResourceList.Add(resource);
        });
    }
}
}
