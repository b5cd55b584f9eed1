/*
 * Every frame, in edit mode too, copies fitTarget's sizeDelta onto this RectTransform, skipping
 * frames where isFit is false or no target is set. Only sizeDelta is copied, so the two rects
 * match in size only under equivalent anchors.
 */
using UnityEngine;

namespace Jallalio.UI
{
	/// <summary>
	/// RectTransformのサイズを指定オブジェクトのサイズに合わせる
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	[ExecuteInEditMode]
    public class SizeFitter : MonoBehaviour {
		public RectTransform fitTarget;
		private RectTransform entity;

		public bool isFit = true;

		private void Awake()
		{
			entity = gameObject.GetComponent<RectTransform>();
		}

		// Update is called once per frame
		void Update () {
			if(isFit == false)
			{
				return;
			}

			if(fitTarget == null)
			{
				return;
			}
			entity.sizeDelta = fitTarget.sizeDelta;
		}
    }
}
