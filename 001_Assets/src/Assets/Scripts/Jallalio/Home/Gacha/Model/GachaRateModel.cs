/*
 * Turns the server's rate-list response into a read-only tree for display. The root holds either a
 * normal gacha or a set of step-up steps. Each of these has rarity groups keyed by rarity and
 * fixed-draw groups keyed by DetailId. A rarity group lists its elements and their rates, and
 * elements of unit type also resolve the master unit. Rates stay as the strings the server sent,
 * and the ToString overrides produce multi-line text of the whole tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jallalio.Home.Gacha.Model
{
    public class GachaRateModel
    {
        /// <summary>
        /// A non-null NormalGacha wins even when the step-up list is also filled. Exactly one of
        /// Normal and Stepup is set and the other stays null. A response with neither throws.
        /// </summary>
        public GachaRateModel(int gachaId, Spy.Gacha.ResponseRateList response)
        {
            GachaId = gachaId;
            if (response.NormalGacha != null)
            {
                GachaType = Jallalio.Home.Gacha.GachaType.Normal;
                Normal = new NormalGacha(response.NormalGacha);
            }
            else if (response.StepupGachaList.Any())
            {
                GachaType = Jallalio.Home.Gacha.GachaType.StepUp;
                Stepup = new StepupGacha(response.StepupGachaList);
            }
            else
            {
                throw new NotImplementedException("対応していないガチャタイプ");
            }
        }

        public int GachaId { get; private set; }
        public Jallalio.Home.Gacha.GachaType GachaType { get; private set; }
        public NormalGacha Normal { get; private set; }
        public StepupGacha Stepup { get; private set; }

        public class NormalGacha
        {
            public NormalGacha(Spy.Gacha.ResponseRateList.Types.NormalGacha normalGacha)
            {
                // ToDictionary throws ArgumentException on a duplicate key, so the response must
                // hold at most one entry per rarity and one per DetailId.
                RarityGroups = normalGacha.RareRateList
                    .Select(r => new RarityGroup(r))
                    .ToDictionary(r => r.Rarity, r => r);
                FixedGroups = normalGacha.FixedDrawList
                    .Select(f => new FixedGroup(f))
                    .ToDictionary(f => f.DetailId, f => f);
            }

            public IReadOnlyDictionary<Rarity, RarityGroup> RarityGroups { get; private set; }
            public IReadOnlyDictionary<int, FixedGroup> FixedGroups { get; private set; }

            public override string ToString()
            {
                return string.Join("\n", RarityGroups.Values.Select(r => r.ToString()).ToArray());
            }
        }

        public class StepupGacha
        {
            public StepupGacha(IEnumerable<Spy.Gacha.ResponseRateList.Types.StepupGacha> stepupGachas)
            {
                // Keyed by Step, so two steps with the same number throw. Dictionary enumeration
                // order is not guaranteed, which is why the popup sorts by key.
                StepupGroups = stepupGachas
                    .Select(s => new StepupGroup(s))
                    .ToDictionary(s => s.Step, s => s);
            }

            public IReadOnlyDictionary<int, StepupGroup> StepupGroups { get; private set; }

            public override string ToString()
            {
                return string.Join("\n", StepupGroups.Values.Select(s => s.ToString()).ToArray());
            }
        }

        public class StepupGroup
        {
            public StepupGroup(Spy.Gacha.ResponseRateList.Types.StepupGacha stepupGacha)
            {
                Step = stepupGacha.Step;
                RarityGroups = stepupGacha.RareRateList
                    .Select(r => new RarityGroup(r))
                    .ToDictionary(r => r.Rarity, r => r);
                FixedGroups = stepupGacha.FixedDrawList
                    .Select(f => new FixedGroup(f))
                    .ToDictionary(f => f.DetailId, f => f);
            }

            public int Step { get; private set; }
            public IReadOnlyDictionary<Rarity, RarityGroup> RarityGroups { get; private set; }
            public IReadOnlyDictionary<int, FixedGroup> FixedGroups { get; private set; }
            public override string ToString()
            {
                // Produces "Step N" on the first line, followed by each rarity group's text, one
                // group per line.
                return $"Step {Step} \n {string.Join("\n", RarityGroups.Values.Select(r => r.ToString()).ToArray())}";
            }
        }

        public class FixedGroup
        {
            public FixedGroup(Spy.Gacha.ResponseRateList.Types.FixedDraw fixedDraw)
            {
                DetailId = fixedDraw.DetailId;
                FixedDrawCount = fixedDraw.FixedDrawCount;
                RarityGroups = fixedDraw.RareRateList
                    .Select(r => new RarityGroup(r))
                    .ToDictionary(r => r.Rarity, r => r);
            }

            public int DetailId { get; private set; }
            public int FixedDrawCount { get; private set; }
            public IReadOnlyDictionary<Rarity, RarityGroup> RarityGroups { get; private set; }
        }

        public class RarityGroup
        {
            public RarityGroup(Spy.Gacha.ResponseRateList.Types.RareRate rareRate)
            {
                // A plain int cast with no range check. A value with no matching enum member is
                // kept as its number.
                Rarity = (Rarity)rareRate.Rare;
                // Kept as the raw string, with no numeric parsing; it is displayed exactly as
                // received.
                TotalRate = rareRate.Rate;
                Elements = rareRate.ResourceRateList
                    .Select(r => new Element(r))
                    .ToArray();
            }

            public Rarity Rarity { get; private set; }
            public string TotalRate { get; private set; }
            public Element[] Elements { get; private set; }

            public override string ToString()
            {
                return $"{Rarity.ToString()} {TotalRate} \n {string.Join("\n", Elements.Select(e => e.ToString()).ToArray())}";
            }
        }

        public class Element
        {
            public Element(Spy.Gacha.ResponseRateList.Types.ResourceRate resourceRate)
            {
                ResourcePair = new ResourcePair((ResourceType)resourceRate.ResourceType, resourceRate.ResourceId, resourceRate.Amount, resourceRate.ResourceValueId);
                Rate = resourceRate.Rate;
                // Only unit resources look up master data. For every other type MUnit stays null.
                if (ResourcePair.resource_type == ResourceType.Unit)
                {
                    MUnit = Jallalio.Master.Unit.Get(ResourcePair.resource_id);
                }
            }

            public ResourcePair ResourcePair { get; private set; }
            public string Rate { get; private set; }
            public Jallalio.Master.Unit MUnit { get; private set; }

            public override string ToString()
            {
                if (MUnit != null)
                {
                    return $"{MUnit.nickname} {MUnit.Name} : {Rate}";
                }
                // Falls back to object.ToString, which returns the type name, when there is no
                // master unit.
                return base.ToString();
            }
        }
    }
}
