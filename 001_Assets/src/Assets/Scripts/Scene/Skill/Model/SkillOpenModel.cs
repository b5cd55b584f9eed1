/*
 * Sets the material items and gold cost tied to a rarity tier. The tiers are fixed here in code,
 * and only each item's record comes from master data through ItemModel. The constructor and Update
 * share one path, so an instance can be refilled for another rarity.
 */
using System;
using System.Linq;
using Jallalio.Master;
using UnityEngine;

namespace Jallalio.Model
{
    [Serializable]
    public class SkillOpenModel
    {
        public ItemModel[] materials;
        public int gold;

        public SkillOpenModel(int rarity)
        {
            Update(rarity);
        }

        public void Update(int rarity)
        {
            // Higher tiers use a longer prefix of this id list. Normal needs only the first id,
            // and SSRare needs all four, with larger amounts at each step.
            var itemIds = new int[] { 1001, 1002, 1003, 1004 };
            // A rarity value without a case leaves materials and gold unchanged. On construction
            // that means materials stays null and gold stays 0.
            switch ((Rarity)rarity)
            {
                case Rarity.Normal:
                    this.materials = new ItemModel[1];
                    this.materials[0] = new ItemModel(itemIds[0], 1);
                    this.gold = 4000;
                    break;
                case Rarity.Rare:
                    this.materials = new ItemModel[2];
                    this.materials[0] = new ItemModel(itemIds[0], 3);
                    this.materials[1] = new ItemModel(itemIds[1], 1);
                    this.gold = 10000;
                    break;
                case Rarity.SRare:
                    this.materials = new ItemModel[3];
                    this.materials[0] = new ItemModel(itemIds[0], 5);
                    this.materials[1] = new ItemModel(itemIds[1], 3);
                    this.materials[2] = new ItemModel(itemIds[2], 1);
                    this.gold = 20000;
                    break;
                case Rarity.SSRare:
                    this.materials = new ItemModel[4];
                    this.materials[0] = new ItemModel(itemIds[0], 250);
                    this.materials[1] = new ItemModel(itemIds[1], 50);
                    this.materials[2] = new ItemModel(itemIds[2], 25);
                    this.materials[3] = new ItemModel(itemIds[3], 4);
                    this.gold = 40000;
                    break;
            }
        }

        public ItemModel FindMaterial(int id)
        {
            // Returns null when no listed material has this id. Materials must already be set,
            // which is not the case after constructing with a rarity that has no case above.
            return materials.Where(mat => mat.id == id).FirstOrDefault();
        }
    }
}
