/*
 * Holds grid settings for each AspectType, for a GridLayoutGroup on the same object.
 * AspectTypeGridParameter bundles padding, cell size, spacing and constraint count for one aspect
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio {
    [ RequireComponent(typeof (GridLayoutGroup)) ]
    public class GridLayoutFitter : MonoBehaviour {

	    [ SerializeField ] private AspectTypeGridParameter[] parameters;

		private void Start() {

		}

	}

	[ System.Serializable ]
	public class AspectTypeGridParameter {

		public AspectType aspectType;

		// ビジュアル用 Inspectorの表示順も変更してはけない
		public float[]  padding;
		public Vector2 cellSize;
		public Vector2 spacing;

		// ロジック用 UIコンテンツのリサイズには使用されない
		public int ConsraintCount;

	}

}
