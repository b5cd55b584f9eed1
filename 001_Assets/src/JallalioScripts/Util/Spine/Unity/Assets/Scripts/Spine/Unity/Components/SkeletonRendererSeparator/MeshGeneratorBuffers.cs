using UnityEngine;

#if UNITY_5_4_OR_NEWER
using UnityEngine.Profiling;
#endif

namespace Spine.Unity {
	public delegate void MeshGeneratorDelegate (MeshGeneratorBuffers buffers);

public struct MeshGeneratorBuffers {
	public int vertexCount; // for multiple submesh, this is the currently processed submesh vertexCount
	#region Buffers
	// Geometry
	public Vector3[] vertexBuffer;
	public Vector2[] uvBuffer;
	public Color32[] colorBuffer;
	public MeshGenerator meshGenerator;
	#endregion
}
}
