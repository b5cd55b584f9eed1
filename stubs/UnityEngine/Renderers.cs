// Stands in for Unity's renderer components (Renderer, MeshRenderer, SpriteRenderer, MeshFilter, ParticleSystem),
// Camera, Canvas and CanvasGroup: nothing is drawn, they keep their settings (a renderer's material, absent art, is blank); Camera maps screen and world points.
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = { new Material((Shader)null) };
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		/// <summary>
		/// This returns the shared material itself; Unity's material getter gives this renderer its
		/// own copy of the shared material.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); } }
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class ParticleSystem : Component
	{
		float playTime;
		public bool isPlaying { get; private set; }
		public float time { get { return playTime; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; foreach (var p in Family(withChildren)) p.isPlaying = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (var p in Family(withChildren)) p.isPlaying = false; }
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (var p in Family(withChildren)) { p.playTime = restart ? t : p.playTime + t; p.isPlaying = false; }
		}
		System.Collections.Generic.IEnumerable<ParticleSystem> Family(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}


	public class Camera : Behaviour
	{
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }
		/// <summary>
		/// This is the first enabled camera here; in Unity, Camera.current is the camera that is
		/// rendering at that moment and is null outside rendering callbacks.
		/// </summary>
		public static Camera current { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		float HalfHeightAt(float distance) { return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float half = HalfHeightAt(p.z);
			var local = new Vector3((p.x / pixelWidth * 2f - 1f) * half * aspect, (p.y / pixelHeight * 2f - 1f) * half, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float half = HalfHeightAt(local.z);
			return new Vector3((local.x / (half * aspect) + 1f) * 0.5f * pixelWidth, (local.y / half + 1f) * 0.5f * pixelHeight, local.z);
		}
	}


	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}
