/*
 * A background variant with a chosen object name whose Snap moves it left of the origin by a fixed
 * offset plus its sprite's width.
 */
using UnityEngine;

namespace Jallalio.Quest
{
	/// <summary>
	/// ステージ背景.
	/// </summary>
	public class StageBackgroundEnd : StageBackground
	{
		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="parent">親のトランスフォーム</param>
		/// <param name="name">オブジェクト名</param>
		/// <returns>背景</returns>
		public static StageBackgroundEnd Create(Transform parent, string name)
		{
			// This matches the base Create except for the object name, and Awake's material is
			// again replaced.
			var game_object = new GameObject(name);
			var background = game_object.AddComponent<StageBackgroundEnd>();
			background.transform.SetParent(parent);
			background.StageMaterial = new Material(Shader.Find(SHADER_NAME));
			return background;
		}

		/// <summary>
		/// ステージスプライト.
		/// </summary>
		public override Sprite StageSprite
		{
			set
			{
				// The override only forwards to the base, so setting a sprite still reapplies the
				// scale.
				base.StageSprite = value;
			}
			get
			{
				return base.StageSprite;
			}
		}

		/// <summary>
		/// カメラに早見する
		/// </summary>
		public void Snap()
		{
			if (StageSprite == null)
			{
				return;
			}
			Vector3 pos = this.transform.localPosition;
			const float SNAP_OFFSET_X = 20.48f;
			// Example: a 1024-pixel-wide texture gives 1024 / 200 = 5.12, so x becomes -20.48 -
			// 5.12 = -25.6. Only x changes.
			var width = StageSprite.texture.width / 200f;
			pos.x = -SNAP_OFFSET_X - width;
			this.transform.localPosition = pos;
		}
	}
}
