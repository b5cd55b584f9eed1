/*
 * Builds the cost of taking a unit from a given rarity to the next from master data: the material
 * items and amounts, the coin price and the resulting level cap. The constructor and Update share
 * one path, so an existing instance can be refilled in place when the unit's rarity changes.
 */
using System;
using System.Linq;
using Jallalio.Master;
using UnityEngine;

namespace Jallalio.Model
{
    [Serializable]
    public class EvolveModel
    {
        public ItemModel[] materials;
        public int coin;
        public int maxLevel;

        public EvolveModel(int evolve_group_id, int rarity, int maxRarity)
        {
            Update(evolve_group_id, rarity, maxRarity);
        }

        public void Update(int evolve_group_id, int rarity, int maxRarity)
        {
            // At or past the top rarity there is nothing to evolve. Materials becomes null, and
            // the early return leaves coin and maxLevel at their previous values, which are 0 on
            // first construction.
            if (rarity > maxRarity)
            {
                materials = null;
                return;
            }
            else
            {
                var materialsMaster = UnitEvolveMaterial.Get(evolve_group_id, rarity);
                materials = new ItemModel[materialsMaster.Count];
                // The lambda writes each master entry into materials at the index it is given, so
                // the array length taken from Count must match the number of entries visited.
                materialsMaster.ForEachWithIncr (
                    (i, info) => { materials[i] = new ItemModel (info.Value.item_id, info.Value.amount); }
                );
            }
            var unitMaster = UnitEvolve.Get(evolve_group_id, rarity);
            coin = unitMaster.need_coin;
            maxLevel = unitMaster.max_level;
        }

        public ItemModel FindMaterial(int id)
        {
            // Returns null when no material has this item id. Materials must not be null here, so
            // this is only usable after Update took the rarity <= maxRarity branch.
            return materials.Where(mat => mat.id == id).FirstOrDefault();
        }

    }
}
