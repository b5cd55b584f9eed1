/*
 * Combines an item icon and its frame into one widget driven by itemID. Awake creates whichever
 * component is missing, the frame on this object and the icon on a new first child, then
 * subscribes to itemID. Each id change hides both images, reads the frame id from the item master,
 * waits until both images report a set texture, then shows the icon and, one frame later, the
 * frame.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.UI
{
    public class ItemImage : MonoBehaviour
    {
        [SerializeField] ItemRawImage itemImage;
        [SerializeField] ItemFrameImage frameImage;

        public ReactiveProperty<int?> itemID = new ReactiveProperty<int?>();

        void Awake()
        {
            if (frameImage == null)
            {
                frameImage = gameObject.AddComponent<ItemFrameImage>();
            }
            if (itemImage == null)
            {
                // The generated child is placed first among the siblings so it draws beneath any
                // existing children.
                var child = new GameObject("item");
                itemImage = child.AddComponent<ItemRawImage>();

                //親のりぐれくとが邪魔になることが多いため
                itemImage.RawImage.raycastTarget = false;

                //見た目上親子関係をまとめるために、子にして Root の最初に入れておく
                itemImage.transform.SetParent(transform);
                var itemImageRectTransform = itemImage.GetComponent<RectTransform>();
                itemImageRectTransform.FixParent();
                itemImageRectTransform.ResetTRS();
                itemImageRectTransform.SetAsFirstSibling();
            }

            itemID.Subscribe(OnSetItemID)
                .AddTo(this);
        }

        void OnDestroy()
        {
            itemID.Dispose();
        }

        void OnSetItemID(int? id)
        {
            // Both stay hidden until the pair of loads completes, so the previous icon and frame
            // are not seen while new ones load.
            frameImage.RawImage.enabled = false;
            itemImage.RawImage.enabled = false;
            // Stays null when id is null or the item is missing from the master, so the frame gets
            // an empty path.
            int? frameId = null;
            if (id != null)
            {
                var k = Jallalio.Master.Item.Get((int)id);
                if (k != null)
                {
                    frameId = k.bg_id;
                }
            }

            // Zip pairs one OnFinish from each image and Take(1) ends after the first pair, so
            // each call waits for exactly one load from both; every call adds a new subscription
            // tied to this object's lifetime.
            Observable.Zip(frameImage.OnFinish, itemImage.OnFinish)
                .Take(1)
                .Do(_ =>
                {
                    //表示タイミングを敢えて少し遅らせる
                    itemImage.RawImage.enabled = true;
                })
                .DelayFrame(1)
                .Subscribe(_ =>
                {
                    frameImage.RawImage.enabled = true;
                })
                .AddTo(this);

            // The Zip is subscribed before these loads start, so a load that finishes at once
            // still reaches it; forced notification reloads even an unchanged id.
            itemImage.itemID.SetValueAndForceNotify(id);
            frameImage.bgId.SetValueAndForceNotify(frameId);
        }
    }
}
