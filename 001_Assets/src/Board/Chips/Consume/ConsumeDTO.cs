/*
 * Value type describing one consumption entry: a box id, a resource given by type, id and value
 * id, and the needed and possessed amounts.
 */
namespace Jallalio.Home.Board {
    /// <summary>
    /// The readonly fields are set only by the constructor; default(ConsumeDTO) has every field at
    /// zero.
    /// </summary>
    public struct ConsumeDTO {
        public readonly int box_id;
        public readonly int resource_type;
        public readonly int resource_id;
        public readonly int resource_value_id;
        public readonly int need;
        public readonly int possession;

        public ConsumeDTO (int box_id, int resource_type, int resource_id, int resource_value_id, int need,
            int possession) {
            this.box_id = box_id;
            this.resource_type = resource_type;
            this.resource_id = resource_id;
            this.resource_value_id = resource_value_id;
            this.need = need;
            this.possession = possession;
        }
    }
}
