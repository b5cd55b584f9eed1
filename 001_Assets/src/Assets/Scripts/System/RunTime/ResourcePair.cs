/*
 * Serializable record of a resource type, id, amount and optional value id, with string getters
 * for the id and the amount.
 */
namespace Jallalio
{
    using System;
    using Jallalio.Master;

    /// <summary> リソースIDと個数をペアにして表現するクラス </summary>
    [Serializable]
    public class ResourcePair
    {
        public ResourceType resource_type;
        public int resource_id;
        public int resource_value_id;
        public int amount;

        /// <summary>
        /// Leaves every field at its default value.
        /// </summary>
        public ResourcePair()
        {
        }

        public ResourcePair(ResourceType resource_type, int resource_id, int amount, int resource_value_id = 0)
        {
            this.resource_type = resource_type;
            this.resource_id = resource_id;
            this.amount = amount;
            this.resource_value_id = resource_value_id;
        }

        /// <summary>
        /// Copies a Spy.Common.Resource, casting its numeric resource type into ResourceType and
        /// carrying over its value id.
        /// </summary>
        public ResourcePair(global::Spy.Common.Resource resource) : this((ResourceType)resource.ResourceType, resource.ResourceId, resource.Amount, resource.ResourceValueId) { }


        public string ResourceIDToString
        {
            get
            {
                return resource_id.ToString();
            }
        }

        public string AmountToString
        {
            get
            {
                return amount.ToString();
            }
        }
    }
}
