/*
 * Base for components that keep an Image's sprite in step with a reactive ID. Awake subscribes,
 * GetSprite maps each ID to a sprite, OnSetSprite applies it, and OnDestroy ends the subscription.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	/// <summary>
	/// IDに対応するSpriteをImageに設定するクラス
	/// </summary>
	[RequireComponent(typeof(Image))]
    public abstract class SpriteFromAtlas<T> : MonoBehaviour
    {
		[SerializeField]
		protected Image image;

		private System.IDisposable disposable = null;

		protected abstract IReadOnlyReactiveProperty<T> ID { get; }
		protected abstract Sprite GetSprite(T id);

		public Image GetImage { get { return image; } }

		/// <summary>
		/// 初期化
		/// </summary>
		protected virtual void Awake()
        {
            if (image == null)
            {
                image = GetComponent<Image>();
            }
            
			// A reactive property pushes its current value on subscribe, so the sprite is already
			// set during Awake; ID must be available by then.
			disposable = ID.Subscribe((id) =>
			{
				OnSetSprite(GetSprite(id));
			});
		}

		protected virtual void OnSetSprite(Sprite s)
        {
            image.sprite = s;
            // A null sprite turns the Image transparent rather than blank white.
            image.color = s != null ? Color.white : Color.clear;
        }

		/// <summary>
		/// 終了処理
		/// </summary>
		protected virtual void OnDestroy()
		{
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

        protected virtual void Reset()
        {
            image = GetComponent<Image>();
        }
    }
}
