/*
 * A banner view that downloads its image from the web and exposes each click as the BannerData it
 * currently shows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.UI
{
    public class HeaderBanner : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] RawImage rawImage;
        [SerializeField] private ButtonEx btn;
        IDisposable loadDisposable;

        public static HeaderBanner Create(Transform parent)
        {
            var obj = UnityEngine.Object.Instantiate(ResourceLoader.Load<GameObject>("Prefabs/UI/Top/HeaderBanner"));
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<HeaderBanner>();
        }
    
        /// <summary>
        /// BannerData is read at click time, so a click after SetData reports the newest banner.
        /// </summary>
        public IObservable<BannerData> OnClick => btn.OnClickAsObservable().Select(_ => BannerData);

        public BannerData BannerData { get; private set; }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetData(BannerData data)
        {
            BannerData = data;

            // Cancels any unfinished earlier download so a late texture cannot overwrite the new
            // banner. The image stays hidden until the new texture arrives.
            loadDisposable.DisposeSafe();
            rawImage.color = Color.clear;

            loadDisposable = ResourceLoader.LoadWebImage(data.BannerImg, gameObject)
                .Subscribe(tex =>
                {
                    rawImage.texture = tex;
                    rawImage.color = Color.white;
                });
        }
    }
}
