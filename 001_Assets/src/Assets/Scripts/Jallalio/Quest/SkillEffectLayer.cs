/*
 * Sets this object's Z position when the trigger fires, based on the Y positions of all actors
 * known to SkillEffectManager. The layer type chooses a reference Y: ten above the highest actor
 * for Background, ten below it for Foreground, or the Y of a chosen actor row for Character. That
 * Y, lowered by depth + 1 and scaled by 0.01, becomes Z; X and Y are untouched.
 */
using System.Collections.Generic;
using UnityEngine;



namespace Jallalio.Quest
{
	/// <summary>
	/// トリガー発生時にキャラクターの位置を基準としてエフェクトのZ位置を調整する
	/// </summary>
	public class SkillEffectLayer : SkillEventTimeTrigger
	{
		//---------------------------------------------------------------------
		// serializeField
		//---------------------------------------------------------------------
		private enum LayerType
		{
			/// <summary> 手前 </summary>
			Foreground,
			/// <summary> 奥 </summary>
			Background,
			/// <summary> キャラクター基準 </summary>
			Character,
		}
		/// <summary>
		/// キャラの列ID
		/// </summary>
		[SerializeField, Tooltip("キャラの列ID")]
		private int characterRowId;

		/// <summary>
		/// レイヤーのタイプ
		/// </summary>
		[SerializeField, Tooltip("レイヤー")]
		private LayerType layer = LayerType.Background;

		/// <summary>
		/// 深度
		/// </summary>
		[SerializeField, Tooltip("深度")]
		private int depth;


		//---------------------------------------------------------------------
		// method
		//---------------------------------------------------------------------

		/// <summary>
		/// レイヤー調整
		/// </summary>
		private void UpdateLayer()
		{
			// A null actor array leaves the position unchanged.
			Actor[] actors = SkillEffectManager.GetAllActors();
			if( actors == null )
			{
				return;
			}

			float minY = float.MaxValue;
			float maxY = float.MinValue;

			Dictionary<int, float> positionDictionary = new Dictionary<int, float>();
			for( int i = 0; i < actors.Length; i++ )
			{
				Actor actor = actors[i];
				if( actor == null )
				{
					continue;
				}

				float y = actor.transform.position.y;
				minY = Mathf.Min( minY, y );
				maxY = Mathf.Max( maxY, y );

				// Rows are keyed by PositionIndex.y, and the first actor found in a row sets that
				// row's Y.
				if( !positionDictionary.ContainsKey( actor.PositionIndex.y ) )
				{
					positionDictionary.Add( actor.PositionIndex.y, y );
				}
			}

			float posY = 0.0f;
			switch( this.layer )
			{
				case LayerType.Background:
					posY = maxY + 10;
					break;
				case LayerType.Foreground:
					posY = maxY - 10;
					break;
				case LayerType.Character:
                    if( positionDictionary.ContainsKey( this.characterRowId ) )
                    {
                        posY = positionDictionary[this.characterRowId];
                    }
                    else
                    {
                        // A row with no actor falls back to the Background value.
                        posY = maxY + 10;
                    }
					break;
			}

			var position = this.transform.position;
			// A highest actor Y of 3 with Background gives 13, so depth 0 yields Z 0.12. A
			// Character row Y of 2 with depth 1 yields Z 0. If the array is empty or all entries
			// are null, maxY stays float.MinValue and Z becomes a huge negative number.
			position.z = (posY - (this.depth + 1)) * 0.01f;
			this.transform.position = position;
		}


		//---------------------------------------------------------------------
		// Event Methods
		//---------------------------------------------------------------------

		/// <summary>
		/// トリガー発生
		/// </summary>
		protected override void OnTrigger()
		{
			UpdateLayer();
		}
	}
}
