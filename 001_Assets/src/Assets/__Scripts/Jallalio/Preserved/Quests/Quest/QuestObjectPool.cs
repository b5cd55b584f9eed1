/*
 * Object pool that fills itself with copies of one prefab component, relying on UniRx's ObjectPool
 * for renting and returning.
 */
using UniRx.Toolkit;
using UnityEngine;


namespace Jallalio.Quest
{
    public class QuestObjectPool<T> : ObjectPool<T> where T: Component
    {
        protected T prefab;

        public QuestObjectPool(T prefab)
        {
            this.prefab = prefab;
        }



        protected override T CreateInstance()
        {
            // New copies are created without a parent.
            var gameObject = MonoBehaviour.Instantiate(prefab);
            return gameObject;
        }
    }
}
