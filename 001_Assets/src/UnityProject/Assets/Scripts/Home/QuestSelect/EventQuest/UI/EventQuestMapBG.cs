/*
 * Loads an event's quest map background as four asset-bundle textures, one per split image, and
 * sizes each image's layout to its texture. SetImage starts one cold load per split and completes
 * once all four have loaded.
 */
using System;
using System.Collections.Generic;

using UniRx;

using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    public class EventQuestMapBG : MonoBehaviour
    {
        private const int SPLIT_COUNT = 4;

        [SerializeField]
        private SplitBG[] splits;

        [Serializable]
        private class SplitBG
        {
            [SerializeField]
            private RawImage img;

            [SerializeField]
            private LayoutElement layout;

            public IObservable<Unit> Load(string path)
            {
                // Nothing loads until this is subscribed. Disposing the returned subscription
                // drops the load, and the load is also tied to the image's GameObject.
                return Observable.Create<Unit>(observer =>
                {
                    var objResourceLoader = ResourceLoader.LoadFromAssetBundleAsync<Texture>(
                        path: path,
                        reference: this.img.gameObject,
                        isDontDestroyOnLoad: false
                    ).Subscribe(tex =>
                    {
                        this.img.texture = tex;
                        this.img.color = Color.white;
                        // The preferred size follows the texture's pixel size, for example 1024 by
                        // 512.
                        this.layout.preferredWidth = tex.width;
                        this.layout.preferredHeight = tex.height;

                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    }).AddTo(this.img.gameObject);

                    return objResourceLoader;
                });
            }
        }

        public IObservable<Unit> SetImage(int eventId)
        {
            var list = new List<IObservable<Unit>>();
            for (int i = 0; i < SPLIT_COUNT; ++i)
            {
                // The splits array needs at least four entries; split i loads part i + 1, so the
                // parts run from 1 to 4.
                SplitBG splitBG = this.splits[i];
                string path = AssetPath.ToEventQuestMapBg(eventId, i + 1);
                list.Add(splitBG.Load(path));
            }
            return Observable.Zip(list).Select(_ => Unit.Default);
        }
    }
}
