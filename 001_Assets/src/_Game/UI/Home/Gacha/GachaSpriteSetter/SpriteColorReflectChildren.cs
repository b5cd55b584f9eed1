/*
 * Copies rootColor to every listed SpriteRenderer whenever that color changes, checking once per
 * frame.
 */
using UnityEngine;

namespace Jallalio.Home.Gacha
{
	public class SpriteColorReflectChildren : MonoBehaviour {
		//子を検査する
		[SerializeField] private Color rootColor;
		[SerializeField] private SpriteRenderer[] sprites;

		/******/
		//計算用変数段
		/******/

		private Color rootPreColor;

		/******/
		//ここからメソッド群
		/******/
		private void Start()
		{
			//何もなければreturn
			if (sprites.Length == 0) { return; }

			// Records the starting color, so the renderers are recolored only after rootColor
			// changes.
			rootPreColor = rootColor;
		}

		private void Update()
		{
			//何もなければreturn
			if (sprites.Length == 0) { return; }

			if(rootColor == rootPreColor) { return; }

			rootPreColor = rootColor;

			foreach (var sprite in sprites)
			{
				sprite.color = rootPreColor;
			}
		}
	}
}
