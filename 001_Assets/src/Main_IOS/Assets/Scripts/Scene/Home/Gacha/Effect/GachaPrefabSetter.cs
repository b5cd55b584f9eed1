/*
 * Loads and places the gacha effect prefabs listed in the serialized prefabs array.
 * InstantiateGachaEffect stores the lever type and Scene 3 route, then returns a stream in two
 * stages. The first stage loads the asset bundles of every listed prefab and scales their progress
 * into 0 to 0.5. Only after that completes does a coroutine instantiate the matching entries under
 * their parents, reporting 0.5 to 1. Prefabs flagged with animation events get an
 * AnimationEventComponent on this object that targets the new instance.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using UniRx;
using static Jallalio.Home.Gacha.PrefabPaths;

namespace Jallalio.Home.Gacha
{

    /// <summary>
    /// Prefab用クラス
    /// </summary>
    [System.Serializable]
    public class GachaPrefabs

    {

        /// <summary>
        /// 指定するRoot
        /// </summary>
        public GameObject parent;

        /// <summary>
        /// シーン２で指定対象となるRarity
        /// </summary>
        public EffectRarity Scene2Rarity;

        /// <summary>
        /// シーン３で指定対象となるRarity
        /// </summary>
        public EffectRarity Scene3Rarity;

        /// <summary>
        /// 取得するPrefabのパス情報
        /// </summary>
        public PrefabPaths[] paths;
    }

    /// <summary>
    /// 各Prefabのファイル名のリスト用クラス
    /// </summary>
    [System.Serializable]
    public class PrefabPaths
    {
        /// <summary>
        /// Values start at 1, so a folder left at 0 has no case in GetFolderPath and yields an
        /// empty prefix.
        /// </summary>
        public enum EffectFolder
        {
            Animals = 1,
            Character = 2,
            Gate = 3,
            Lantern = 4,
            Lever = 5
        }

        /// <summary>
        /// フォルダのパス名
        /// (Animals, Character, Gate, Lantern, Lever)
        /// </summary>
        public EffectFolder folder;

        /// <summary>
        /// 取得するPrefab名
        /// </summary>
        public string prefabName;

        /// <summary>
        /// Prefabにアニメーションイベントがあるかないか
        /// </summary>
        public bool hasAnimationEvent;
    }

    /// <summary>
    /// Prefabをねじ込む奴
    /// </summary>
    public class GachaPrefabSetter : MonoBehaviour
    {
        /// <summary>
        /// エフェクトのPrefabデータリスト
        /// シーン2、シーン3で直接Hierarchyに加えるので、
        /// アセットバンドルから展開してPrefabを取得しているが、
        /// シーン4、静止画は静的なので、アセットバンドルから一時的にPrefabを取得してコンテンツに加えている。
        /// </summary>
        [SerializeField]
        private GachaPrefabs[] prefabs;

        /// <summary>
        /// The two rates add up to 1, splitting the reported progress evenly between loading and
        /// instantiating.
        /// </summary>
        readonly float PRELOAD_PROGRESS_RATE = 0.5f;

        readonly float INSTANTIATE_PROGRESS_RATE = 0.5f;

        /// <summary>
        /// Kept in fields because the coroutine reads them later, after preloading.
        /// </summary>
        private int LeverType = 0;

        private int Scene3Route = 0;

        public IObservable<float> InstantiateGachaEffect(int levetType, int scene3Type)
        {
            LeverType = levetType;
            Scene3Route = scene3Type;

            // ダウンロード
            var preload = Observable.Create<float>(observer =>
            {
                // Every path of every entry is loaded, whatever the lever type or route; filtering
                // happens only when instantiating.
                var preloadPaths = prefabs.SelectMany(prefab => prefab.paths)
                                     .Select(pathInfo => GetFolderPath((int)pathInfo.folder) + pathInfo.prefabName)
                                     .ToArray();

                var res = ResourceLoader.LoadAssetBundles(preloadPaths, gameObject);

                // Nothing loads until the returned stream is subscribed, since Observable.Create
                // runs this body once per subscription.
                return res.Subscribe(progress => observer.OnNext(progress * PRELOAD_PROGRESS_RATE),
                                     () => observer.OnCompleted());
            });

            // 展開
            var inst = Observable.FromCoroutine<float>(observer =>
            {
                return InstantiateCore(observer);
            });

            // Concat subscribes to inst only after preload completes, so instantiation never
            // starts before the bundles are loaded.
            return Observable.Concat(preload, inst);
        }

        private IEnumerator InstantiateCore(IObserver<float> observer)
        {
            {
                // count goes up once per entry, whether it is instantiated or skipped, so progress
                // reaches 0.5 + 0.5 = 1 after the last entry. With 4 entries, the second gives 0.5
                // + (2 / 4) * 0.5 = 0.75.
                int count = 0;
                // prefabData配下を全展開する。
                foreach (var prefab in prefabs)
                {
                    if (prefab.parent == null)
                    {
                        observer.OnNext(PRELOAD_PROGRESS_RATE + ((float)(++count) / (float)prefabs.Count()) * INSTANTIATE_PROGRESS_RATE);
                        continue;
                    }

                    // A Scene2Rarity of 0 matches any lever; otherwise its numeric value must
                    // equal LeverType. For example, LeverType 2 skips an entry whose value is 3.
                    if ((int)prefab.Scene2Rarity != 0 && (int)prefab.Scene2Rarity != LeverType)
                    {
                        // 予定されているLeverTypeを打ち消すPrefabデータは読み飛ばす。
                        observer.OnNext(PRELOAD_PROGRESS_RATE + ((float)(++count) / (float)prefabs.Count()) * INSTANTIATE_PROGRESS_RATE);
                        continue;
                    }

                    // A Scene3Rarity of 0 or Always matches any route; otherwise its numeric value
                    // must equal Scene3Route.
                    if ((int)prefab.Scene3Rarity != 0 && prefab.Scene3Rarity != EffectRarity.Always && (int)prefab.Scene3Rarity != Scene3Route)
                    {
                        // 予定されているLeverTypeを打ち消すPrefabデータは読み飛ばす。
                        observer.OnNext(PRELOAD_PROGRESS_RATE + ((float)(++count) / (float)prefabs.Count()) * INSTANTIATE_PROGRESS_RATE);
                        continue;
                    }

                    foreach (var pathInfo in prefab.paths)
                    {

                        string path = GetFolderPath((int)pathInfo.folder) + pathInfo.prefabName;

                        // 取り出したPrefabのParentにprefabData配下のDataにおける、parentを入れる。
                        var go = Instantiate(
                            ResourceLoader.LoadFromAssetBundle<GameObject>(path, gameObject),
                            prefab.parent.transform);

                        // Waits a frame after each instantiation, spreading the work over several
                        // frames.
                        yield return null;

                        //　アニメーションイベントが存在するPrefabに限り、AnimationEventComponentを付ける。
                        if (pathInfo.hasAnimationEvent)
                        {
                            // The component goes on this setter object, one per flagged prefab,
                            // and SetTarget points it at the new instance.
                            var animationEvent = gameObject.AddComponent<AnimationEventComponent>();

                            animationEvent.SetTarget(go);
                        }
                    }

                    // 演出データ数を分母に足していく。
                    observer.OnNext(PRELOAD_PROGRESS_RATE + ((float)(++count) / (float)prefabs.Count()) * INSTANTIATE_PROGRESS_RATE);
                }
            }

            // Sends a final 1 even if the per-entry values already reached it, then waits a frame
            // before completing.
            observer.OnNext(1f);

            yield return null;
            observer.OnCompleted();
            yield break;
        }

        /// <summary>
        /// フォルダのパス名を返す
        /// </summary>
        /// <param name="folderType">フォルダ名用の数字</param>
        /// <returns></returns>
        private string GetFolderPath(int folderType)
        {
            // Any value not listed falls through with an empty string, so the path becomes the
            // prefab name alone.
            string prefabPath = string.Empty;
            switch (folderType)
            {
                case (int)EffectFolder.Animals:
                    prefabPath = "GachaEffect/prefabs/Animals/";
                    break;
                case (int)EffectFolder.Character:
                    prefabPath = "GachaEffect/prefabs/Character/";
                    break;
                case (int)EffectFolder.Gate:
                    prefabPath = "GachaEffect/prefabs/Gate/";
                    break;
                case (int)EffectFolder.Lantern:
                    prefabPath = "GachaEffect/prefabs/Lantern/";
                    break;
                case (int)EffectFolder.Lever:
                    prefabPath = "GachaEffect/prefabs/Lever/";
                    break;
            }

            return prefabPath;
}
    }
}
