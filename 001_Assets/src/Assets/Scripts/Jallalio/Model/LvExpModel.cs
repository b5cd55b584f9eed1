using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.Model
{
    public class LvExpModel
    {
        public LvExpModel(UserUnitModel userUnitModel)
        {
            // The growth curve is fixed at construction. Update does not refresh it if the unit's
            // growth changes later.
            Growth = GrowthModel.GetUnitExp(userUnitModel.UnitGrowth);
            Update(userUnitModel);
        }

        /// <summary>
        /// Gets the exp.
        /// </summary>
        /// <value>The exp.</value>
        public int Exp { get; private set; }

        /// <summary>
        /// Gets the level.
        /// </summary>
        /// <value>The level.</value>
        public int Level { get; private set; }

        /// <summary>
        /// Gets the max level.
        /// </summary>
        /// <value>The max level.</value>
        public int MaxLevel { get; private set; }

        /// <summary>
        /// Gets the remain exp.
        /// </summary>
        /// <value>The remain exp.</value>
        public int RemainExp { get; private set; }

        /// <summary>
        /// Gets or sets the growth.
        /// </summary>
        /// <value>The growth.</value>
        private GrowthModel Growth { get; set; }

        /// <summary>
        /// Gets the exp sections.
        /// </summary>
        /// <value>The exp sections.</value>
        public int[] ExpSections
        {
            get { return Growth.ValueSections; }
        }

        /// <summary>
        /// Gets the total exp sections.
        /// </summary>
        /// <value>The total exp sections.</value>
        public int[] TotalExpSections
        {
            get { return Growth.TotalValueSections; }
        }

        /// <summary>
        /// Gets the total exp sections up to the max level.
        /// </summary>
        /// <value>The total exp sections up to the max level.</value>
        public IEnumerable<int> TotalExpSectionsByMaxLevel
        {
            // These are the cumulative exp thresholds for levels 1 to MaxLevel only.
            get { return Growth.TotalValueSections.Take(MaxLevel); }
        }

        /// <summary>
        /// level is 1-based, so level 1 reads index 0. A level of 0, or one past the table length,
        /// throws IndexOutOfRangeException.
        /// </summary>
        public int TotalExpByLevel(int level) {
            return Growth.TotalValueSections[level - 1];
        }

        public void Update(UserUnitModel userUnitModel) {
            Exp = userUnitModel.Exp;
            Level = userUnitModel.Level;
            MaxLevel = userUnitModel.MaxLevel;

            // At max level no further exp is needed, so the calculator is skipped and RemainExp is
            // 0.
            if (Level == MaxLevel)
            {
                RemainExp = 0;
            }
            else
            {
                RemainExp = Jallalio.Calculator.GetExpToNextLevel(Level, Exp, Growth.TotalValueSections);
            }
        }
    }
}
