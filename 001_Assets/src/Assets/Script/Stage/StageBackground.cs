/*
 * Draws one stage background layer as a sprite with an Unlit/Transparent material. RepeatX and
 * RepeatY scale both the transform and the texture tiling, and Layer plus Depth set the sorting
 * order. UpdatePosition moves the layer from its recorded start by the camera's travel times
 * parallax, and Update scrolls the texture offset during play. Because of ExecuteInEditMode, Awake
 * also runs in the editor, and the material property switches between material and sharedMaterial
 * so that edit mode does not create per-renderer copies.
 */
using Jallalio;
using UnityEngine;

namespace Jallalio.Quest
{
	/// <summary>
	/// ステージ背景.
	/// </summary>
	[ExecuteInEditMode]
	[RequireComponent(typeof(SpriteRenderer))]
	public class StageBackground : MonoBehaviour
	{
		/// <summary> シェーダ名 </summary>
		protected static readonly string SHADER_NAME = "Unlit/Transparent";

		/// <summary>
		/// The renderer may be assigned in the Inspector; otherwise the SpriteRenderer getter
		/// fetches it on first use.
		/// </summary>
		[SerializeField]
		protected SpriteRenderer spriteRenderer;

		[SerializeField]
		private int depth = 0;

		[SerializeField]
		private bool isChangeLayerWhenBranch = false;

		[SerializeField]
		private StageLayer layer = StageLayer.Middleground;

		[SerializeField]
		private int repeatX = 1;

		[SerializeField]
		private float repeatY = 1;

		/// <summary>
		/// A factor of 0 keeps the layer at InitPosition, and 1 moves it the full camera distance.
		/// </summary>
		[SerializeField]
		private Vector2 parallax = Vector2.zero;

		[SerializeField]
		private Vector2 uvScroll = Vector2.zero;

		[SerializeField]
		private StageLayer destUpLayer = StageLayer.Middleground;

		[SerializeField]
		private StageLayer destDownLayer = StageLayer.Middleground;

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="parent">親のトランスフォーム</param>
		/// <returns>背景</returns>
		public static StageBackground Create(Transform parent)
		{
			var game_object = new GameObject("StageBackground");
			// AddComponent runs Awake right away, which already assigns a material, so the next
			// line replaces it with a second new one.
			var background = game_object.AddComponent<StageBackground>();
			background.transform.SetParent(parent);
			background.StageMaterial = new Material(Shader.Find(SHADER_NAME));
			return background;
		}

		/// <summary>
		/// スプライトレンダラー
		/// </summary>
		public SpriteRenderer SpriteRenderer
		{
			get
			{
				if (spriteRenderer == null)
				{
					spriteRenderer = GetComponent<SpriteRenderer>();
				}
				return spriteRenderer;
			}
		}

		/// <summary>
		/// マテリアル.
		/// </summary>
		public Material StageMaterial
		{
			set
			{
				// In play mode the per-renderer material is used, so each layer can scroll its own
				// offset.
				if (Application.isPlaying)
				{
					SpriteRenderer.material = value;
				}
				else
				{
					SpriteRenderer.sharedMaterial = value;
				}
			}
			get
			{
				if (Application.isPlaying)
				{
					return SpriteRenderer.material;
				}
				return SpriteRenderer.sharedMaterial;
			}
		}

		/// <summary>
		/// ステージスプライト.
		/// </summary>
		public virtual Sprite StageSprite
		{
			set
			{
				SpriteRenderer.sprite = value;
				// The scale is reapplied here because SetScale does nothing while no sprite is
				// set.
				SetScale();
			}
			get
			{
				return SpriteRenderer.sprite;
			}
		}

		/// <summary>
		/// 配置レイヤ.
		/// </summary>
		public StageLayer Layer
		{
			get
			{
				return layer;
			}
			set
			{
				layer = value;
				SetDepth();
			}
		}

		/// <summary>
		/// 深度.
		/// </summary>
		public int Depth
		{
			get
			{
				return depth;
			}
			set
			{
				depth = value;
				SetDepth();
			}
		}

		/// <summary>
		/// X軸繰り返し数.
		/// </summary>
		public int RepeatX
		{
			get
			{
				return repeatX;
			}
			set
			{
				repeatX = value;
				SetScale();
			}
		}

		/// <summary>
		/// Y軸繰り返し数.
		/// </summary>
		public float RepeatY
		{
			get
			{
				return repeatY;
			}
			set
			{
				repeatY = value;
				SetScale();
			}
		}

		/// <summary>
		/// 視差.
		/// </summary>
		public Vector2 Parallax
		{
			get
			{
				return parallax;
			}
			set
			{
				parallax = value;
			}
		}

		/// <summary>
		/// UVスクロール.
		/// </summary>
		public Vector2 UVScroll
		{
			get
			{
				return uvScroll;
			}
			set
			{
				uvScroll = value;
			}
		}

		/// <summary>
		/// 分岐時にレイヤーを移動するか.
		/// </summary>
		public bool IsChangeLayerWhenBranch
		{
			get
			{
				return isChangeLayerWhenBranch;
			}
			set
			{
				isChangeLayerWhenBranch = value;
			}
		}

		/// <summary>
		/// 分岐時に上方向に再配置する場所.
		/// </summary>
		public StageLayer DestUpLayer
		{
			get
			{
				return destUpLayer;
			}
			set
			{
				destUpLayer = value;
			}
		}

		/// <summary>
		/// 分岐時に下方向に再配置する場所.
		/// </summary>
		public StageLayer DestDownLayer
		{
			get
			{
				return destDownLayer;
			}
			set
			{
				destDownLayer = value;
			}
		}

		/// <summary>
		/// 初期座標.
		/// </summary>
		public Vector3 InitPosition
		{
			get;
			private set;
		}

		/// <summary>
		/// 深度を設定する.
		/// </summary>
		private void SetDepth()
		{
			// Example: if Layer's value were 100 and Depth were 3, the sorting order would be 103.
			SpriteRenderer.sortingOrder =
				(int)Layer +
				Depth;
		}

		/// <summary>
		/// スケールを設定する.
		/// </summary>
		private void SetScale()
		{
			// Repeat values set before a sprite exists take effect only when StageSprite is
			// assigned.
			if (StageSprite == null)
			{
				return;
			}

			// The two-argument constructor leaves z at 0. The tiling uses only x and y, so RepeatX
			// 3 stretches the sprite three times wide and repeats the texture three times across
			// it.
			var scale = new Vector3(
				RepeatX,
				RepeatY);

			transform.localScale = scale;
			StageMaterial.mainTextureScale = scale;
		}

		/// <summary>
		/// 初期座標を設置する.
		/// </summary>
		public void SetInitPosition()
		{
			// This must run before UpdatePosition, which otherwise offsets from the zero vector.
			InitPosition = transform.localPosition;
		}

		/// <summary>
		/// 座標更新.
		/// </summary>
		/// <param name="startCameraPos">開始時のカメラ座標</param>
		/// <param name="currentCameraPos">現在のカメラ座標</param>
		public void UpdatePosition(Vector3 startCameraPos, Vector3 currentCameraPos)
		{
			// Example: with parallax.x 0.5 and a camera that has moved +4, x becomes
			// InitPosition.x + 2.
			float x = InitPosition.x + ((currentCameraPos.x - startCameraPos.x) * parallax.x);
			float y = InitPosition.y + ((currentCameraPos.y - startCameraPos.y) * parallax.y);
			transform.localPosition = new Vector3(x, y, transform.localPosition.z);
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		void Awake()
		{
			// The material is created before SetScale, which writes the tiling into it.
			StageMaterial = new Material(Shader.Find(SHADER_NAME));
			SetScale();
		}

		/// <summary>
		/// 更新.
		/// </summary>
		void Update()
		{
			if (Application.isPlaying)
			{
				var offset = StageMaterial.mainTextureOffset;
				// uvScroll is added once per frame, not scaled by deltaTime, so the scroll speed
				// follows the frame rate.
				offset += uvScroll;
				// The offset wraps into the range [0,1): for example, 0.98 + 0.05 = 1.03 becomes
				// 0.03.
				offset.x = Mathf.Repeat(offset.x, 1.0f);
				offset.y = Mathf.Repeat(offset.y, 1.0f);
				StageMaterial.mainTextureOffset = offset;
			}
		}
	}
}
