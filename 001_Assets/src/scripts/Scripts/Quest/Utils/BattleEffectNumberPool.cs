/*
 * Object pool for battle number effects. Its Rent overload takes a pooled instance and sets its
 * number, color and critical style before returning it.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    public class BattleEffectNumberPool : QuestObjectPool<Jallalio.Quest.UI.BattleEffectNumber>
    {
        public BattleEffectNumberPool(Jallalio.Quest.UI.BattleEffectNumber prefab) : base(prefab)
        {
        }

        public Jallalio.Quest.UI.BattleEffectNumber Rent(int num, Color color, bool isCritical = false)
        {
            var instance = Rent();
            instance.Set(num, color, isCritical);
            return instance;
        }
    }
}
