/*
 * Creates a standalone visual copy of a MeshRenderer. The copy is a new GameObject placed at the
 * source's world position, rotation and scale, using the source's mesh and duplicated materials.
 * In Start the copy's vertex colors tween from white toward a target color over its lifetime.
 * OnUpdate is not called by the engine and must be called each frame by the owner, and it destroys
 * the copy once its lifetime has elapsed.
 */
using UnityEngine;
using DG.Tweening;

namespace Jallalio.Quest {
    ///<summary>
    /// エフェクト用RenderObject増殖クラス
    /// オリジナルのMeshRendererとは別に複製した見た目を生成する
    ///</summary> 
    public class SkillEffectCloneRenderObject : MonoBehaviour {
        private float lifeTime;
        private MeshFilter meshFilter;
        private MeshRenderer meshRender;
        private float currentTime = 0;

        public static SkillEffectCloneRenderObject Create(Transform parent, MeshRenderer src, float lifeTime, Color colorByLifeTime)
        {
            var skeletonRenderer = new GameObject("Clone").AddComponent<SkillEffectCloneRenderObject>();        
            skeletonRenderer.transform.SetParent(parent);
            // World-space values are copied after parenting; lossyScale is written as the local
            // scale.
            skeletonRenderer.transform.localScale = src.transform.lossyScale;
            skeletonRenderer.transform.position = src.transform.position;
            skeletonRenderer.transform.rotation = src.transform.rotation;
            
            skeletonRenderer.meshFilter = skeletonRenderer.gameObject.AddComponent<MeshFilter>();
            skeletonRenderer.meshRender = skeletonRenderer.gameObject.AddComponent<MeshRenderer>();

            skeletonRenderer.meshFilter.mesh = src.GetComponent<MeshFilter>().mesh;
            var materials = new Material[src.materials.Length];
            for (var i = 0; i < src.materials.Length; i++)
            {
                // Each slot gets a new Material built from the source's, so changes on the copy's
                // materials do not reach the source renderer.
                materials[i] = new Material(src.materials[i]);
                materials[i].shader = src.materials[i].shader;
                materials[i].mainTexture = src.materials[i].mainTexture;
            }
            skeletonRenderer.meshRender.materials = materials;
            skeletonRenderer.lifeTime = lifeTime;
            skeletonRenderer.colorByLifeTime = colorByLifeTime;
            return skeletonRenderer;
        }

        private void Start()
        {
            for (var i = 0; i < meshRender.materials.Length; i++)
            {
                // Each tween step writes the interpolated color to every vertex of the copy's
                // mesh, starting from white and ending at colorByLifeTime when lifeTime elapses.
                DOTween.To(() => Color.white, (Color c) =>
                {
                    var colors = meshFilter.mesh.colors;
                    for (var index = 0; index < colors.Length; index++)
                    {
                        colors[index] = c;
                    }
                    meshFilter.mesh.colors = colors;
                }, colorByLifeTime, lifeTime);
            }    
        }

        /// <summary>
        /// Default only; Create always overwrites it with the caller's color.
        /// </summary>
        private Color colorByLifeTime = Color.white;

        public void OnUpdate() {
            // Uses TimeEx.deltaTime; e.g. with a lifetime of 0.5 the copy is destroyed on the
            // first call at which the accumulated time reaches 0.5.
            currentTime += TimeEx.deltaTime;
            if (currentTime >= lifeTime) {
                Destroy(gameObject);
            }
        }
    }
}
