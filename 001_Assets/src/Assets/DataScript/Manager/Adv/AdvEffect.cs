/*
 * Loads an effect prefab by id from the asset bundle path "AdvEffect/{id}", instantiates it under
 * a parent with its transform reset, and emits the copy's AdvEffect component through an
 * observable.
 */
using UnityEngine;
using System;
using UniRx;

namespace Jallalio.Adv
{
    /// <summary>
    /// アドベンチャーエフェクト
    /// </summary>
    public class AdvEffect : MonoBehaviour
    {
        public static string GetPath(string name)
        {
            return string.Format("AdvEffect/{0}", name);
        }

        public static IObservable<AdvEffect> Create(Transform parent, int id)
        {
            // The int is formatted as text, so id 5 loads "AdvEffect/5".
            return Create(parent, id.ToString());
        }

        public static IObservable<AdvEffect> Create(Transform parent, string id)
        {
            // Observable.Create waits for a subscription, and each subscription loads and
            // instantiates a new copy.
            return Observable.Create<AdvEffect>((IObserver<AdvEffect> observer) =>
            {
                var path = GetPath(id);
                return ResourceLoader.LoadFromAssetBundleAsync<GameObject>(path, parent.gameObject).Subscribe((data) =>
                {
                    data = GameObject.Instantiate(data, parent);
                    data.transform.ResetTRS();

                    // If the prefab has no AdvEffect component, this is null and null is emitted.
                    var effect = data.GetComponent<AdvEffect>();

                    observer.OnNext(effect);
                    observer.OnCompleted();
                });
            });
        }
    }
}
