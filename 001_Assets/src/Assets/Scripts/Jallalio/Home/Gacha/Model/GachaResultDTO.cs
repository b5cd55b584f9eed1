/*
 * Builds the result of a gacha draw. Each drawn resource becomes a Unit entry, marked as replaced
 * when the unit was owned before the draw or already appeared earlier in the same result. Replaced
 * units also load their conversion items from the ResourceReplace master. Bonus resources become
 * ResourcePairs, and the lever and effect types are copied as given.
 */
using Jallalio.Master;
using System.Collections.Generic;
using System.Linq;

namespace Jallalio.Home.Gacha.Model
{
    public class GachaResultDTO
    {
        public GachaResultDTO(
            IEnumerable<Spy.Common.Resource> units,
            IEnumerable<Spy.Common.Resource> omakes,
            int[] possessionUnitIdsBeforeGacha,
            int leverType,
            int effetctType,
            IEnumerable<int> unitsEffectType)
        {
            // Effects are paired with units by position, so this array needs at least as many
            // entries as there are units. Otherwise indexing throws IndexOutOfRangeException.
            var effects = unitsEffectType.ToArray();

            var ls = new List<Unit>();
            var i = 0;
            foreach (var u in units)
            {
                var effect = effects[i];
                if (u.ResourceType == (int)ResourceType.Unit)
                {
                    // With previously owned ids [10] and drawn ids [10, 20, 20], the flags are
                    // true, false, true: the second 20 matches an entry already added to ls.
                    var isReplace = possessionUnitIdsBeforeGacha.Any(id => u.ResourceId == id) ||
                        ls.Any(u2 => u.ResourceId == u2.UnitId);
                    ls.Add(new Unit(u, isReplace, effect));
                }
                else
                {
                    // Any non-unit resource in the drawn list aborts the whole construction, so no
                    // partial result is produced.
                    throw new System.Exception("対応していないResourceType " + u.ResourceType);
                }

                i++;
            }
            Units = ls.ToArray();
            Omakes = omakes.Select(r => new ResourcePair(r)).ToArray();
            LeverType = leverType;
            EffectType = effetctType;
        }

        public Unit[] Units { get; private set; }
        public ResourcePair[] Omakes { get; private set; }
        public int LeverType { get; private set; }
        public int EffectType { get; private set; }

        public class Unit
        {
            public Unit(Spy.Common.Resource resource, bool isReplace, int effectType)
            {
                UnitId = resource.ResourceId;
                ResourcePair = new ResourcePair(resource);
                MasterUnit = Jallalio.Master.Unit.Get(resource.ResourceId);
                IsReplaced = isReplace;
                if (isReplace)
                {
                    // Each replacement row becomes an Item pair with its amount and a value id of
                    // 0. For a unit that is not replaced, ReplacedResources stays null.
                    var replaces = Jallalio.Master.ResourceReplace.Gets((int)ResourcePair.resource_type, ResourcePair.resource_id);
                    ReplacedResources = replaces.Select(m => new ResourcePair(ResourceType.Item, m.replace_item_id, m.replace_amount, 0))
                        .ToList();
                }
                EffectType = effectType;
            }

            public int UnitId { get; private set; }
            public ResourcePair ResourcePair { get; private set; }
            public Jallalio.Master.Unit MasterUnit { get; private set; }
            public bool IsReplaced { get; private set; }
            public IReadOnlyList<ResourcePair> ReplacedResources { get; private set; }
            public int EffectType { get; private set; }
        }
    }
}
