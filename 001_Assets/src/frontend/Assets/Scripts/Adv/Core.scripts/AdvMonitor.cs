/*
 * Builds a monitor frame from a prefab under a given parent. SetImage swaps the frame texture and
 * resizes the frame image to the texture's pixel size. Scale applies one uniform factor to all
 * three axes, and ImageRoot exposes the transform meant to hold content.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Adv
{
	public class AdvMonitor : MonoBehaviour
	{
		public RectTransform ImageRoot
        {
			get { return imageRoot;  }
        }
		public void Scale(float scale)
        {
			var transform = gameObject.GetComponent<RectTransform>();
			transform.transform.localScale = new Vector3(scale, scale, scale);
		}

		public void SetImage(AdvCommandDefine.MonitorFrame frame)
        {
			// The resource path embeds the enum value's name through string.Format.
			string path = string.Format("Adv/Image/frame_adv_{0}", frame);
			Texture texture = ResourceLoader.Load<Texture>(path);
			var transform = frameImage.GetComponent<RectTransform>();
			transform.sizeDelta = new Vector2(texture.width, texture.height);
			frameImage.texture = texture;
		}

		public static AdvMonitor Create(Transform parent)
        {
			var instance = ResourceLoader.Load<AdvMonitor>("Adv/Prefabs/Monitor");
			instance = UnityEngine.Object.Instantiate(instance, parent);
			return instance;
        }

		[SerializeField] private RawImage frameImage = null;
		[SerializeField] private RectTransform imageRoot = null;
	}
}
