/*
 * Renders a Spine SkeletonGraphic's last mesh into a RenderTexture shown by this object's
 * RawImage, so the character can be faded as one image through Alpha. Create instantiates the
 * prefab, sets the skeleton, camera and texture size, then calls ReBuild. ReBuild copies the
 * material, allocates the texture and hides the image. When the current camera is the target
 * camera, OnRenderObject draws the mesh and sets isRendering. The next Update then enables the
 * image once and fires OnCompleteFirstRendering. OnDestroy releases the texture and destroys the
 * material copy.
 */
namespace Jallalio {
    using System;
    using Spine.Unity;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// アルファ抜きのためのクラスだけど、変則的にSkeletonGraphicの位置調整を行っている
    /// ViewerのビューポートにSkeletonGraphicを紐付けた際の根本的な解決策で、最良ではないけど、
    /// コード調査に時間を取るのが非効率のため、今回はこの方法を取る
    /// </summary>
    public class AdvUnitAlpha : MonoBehaviour {
        ///<summary>対象のスケルトン</summary>
        [SerializeField]
        SkeletonGraphic skeleton;

        /// <summary>スケルトン描画用のマテリアル</summary>
        [SerializeField]
        Material _material;

        /// <summary>テクスチャのサイズ</summary>
        [SerializeField]
        Vector2Int textureSize = new Vector2Int(512, 512);

        /// <summary>描画するカメラ</summary>
        [SerializeField]
        Camera targetCamera;

        /// <summary>初回更新用フラグ</summary>
        bool isFirstRendering = true;
        /// <summary>
        /// Invoked at most once, from the first Update after a draw has happened.
        /// </summary>
        System.Action onCompleteFirstRendering;

        /// <summary>再描画するか否か</summary>
        bool isRepaint = true;

        /// <summary>UITransformへの参照</summary>
        RectTransform uiTransform;

        /// <summary>描画対象</summary>
        RawImage image;

        /// <summary>描画済みフラグ</summary>
        bool isRendering;

        /// <summary>描画テクスチャ</summary>
        RenderTexture renderTexture;

        /// <summary>
        /// AdvUnitAlphaオブジェクトを作成する
        /// </summary>
        public static AdvUnitAlpha Create(Transform parent, SkeletonGraphic skeleton, Camera targetCamera, Vector2Int textureSize) {
            var res = ResourceLoader.Load<AdvUnitAlpha>("Adv/Prefabs/AdvUnitAlpha");
            var go = Instantiate(res, parent);

            // These must be set before ReBuild, which reads skeleton and textureSize.
            go.skeleton = skeleton;
            go.targetCamera = targetCamera;
            go.textureSize = textureSize;
            go.ReBuild();

            return go;
        }

        /// <summary> スケルトン </summary>
        public SkeletonGraphic Skeleton {
            get { return skeleton; }
            set { skeleton = value; }
        }

        /// <summary> マテリアル </summary>
        public Material material {
            get { return _material; }
            set { _material = value; }
        }

        /// <summary> 描画対象カメラ </summary>
        public Camera TargetCamera {
            get { return targetCamera; }
            set { targetCamera = value; }
        }

        /// <summary> テクスチャサイズ </summary>
        public Vector2Int TextureSize {
            get { return textureSize; }
            set { textureSize = value; }
        }

        /// <summary>最初の描画が終わった時のコールバック</summary>
        public Action OnCompleteFirstRendering {
            get { return onCompleteFirstRendering; }
            set { onCompleteFirstRendering = value; }
        }

        /// <summary>アルファ透過</summary>
        public float Alpha {
            // Reads 0 and ignores writes until ReBuild has found the RawImage.
            get { return image == null ? 0 : image.color.a; }
            set {
                if (image == null) {
                    return;
                }

                var col = image.color;
                col.a = value;
                image.color = col;
            }
        }

        /// <summary>UITransform</summary>
        public RectTransform UITransform {
            get {
                // Looked up once and cached on first access.
                if (uiTransform == null) {
                    uiTransform = gameObject.GetComponent<RectTransform>();
                }
                return uiTransform;
            }
        }

        /// <summary>再構成</summary>
        public void ReBuild() {
            // The copy gets the skeleton's texture without changing the original asset, and the
            // copy is what OnDestroy destroys.
            material = new Material(material);
            material.mainTexture = skeleton.mainTexture;

            // Depth 0 creates the texture without a depth buffer; the size comes from textureSize,
            // 512 by 512 by default.
            renderTexture = new RenderTexture(textureSize.x, textureSize.y, 0);
            renderTexture.Create();

            image = gameObject.GetComponent<RawImage>();
            image.texture = renderTexture;
            // Kept hidden until Update sees that a draw has completed.
            image.enabled = false;
        }

        void OnEnable() { }

        void OnDestroy() {
            if (renderTexture != null) {
                renderTexture.Release();
            }
            if (_material != null) {
                Destroy(_material);
            }
        }

        /// <summary>
        /// 描画時の処理
        /// </summary>
        void OnRenderObject() {
            // RenderObjectをつけた子孫がいるとUITranslatorを小さくするので
            // ここでTransformの値を戻す
            transform.localScale = Vector3.one;
            if (isRepaint && isRepaint) {
                OnRender();
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        void Update() {
            // 何故か7フレームめにしか描画されないので
            // ここで再描画しないようにする
            // CanvasRendererをOverlayにすると描画出来ないので苦渋の処理になる
            if (isFirstRendering && isRendering) {
                image.enabled = true;
                isFirstRendering = false;

                if (onCompleteFirstRendering != null) {
                    onCompleteFirstRendering();
                }
            }

            isRepaint = true;
        }

        void OnRender() {
            // OnRenderObject is called for every rendering camera, so only the target camera's
            // pass draws.
            var curCamera = Camera.current;
            if (curCamera != TargetCamera) {
                return;
            }

            // The previously active target is saved so it can be restored once the draw finishes.
            var oldRT = RenderTexture.active;

            Graphics.SetRenderTarget(renderTexture);
            // Clears color and depth to fully transparent before each draw.
            GL.Clear(true, true, Color.clear, 0);

            Mesh mesh = skeleton.GetLastMesh();

            // The mesh's bounds size becomes this rect's size, so the RawImage takes the mesh's
            // width and height.
            Vector2 spinePivot = mesh.bounds.size;
            UITransform.sizeDelta = spinePivot;

            Quaternion rot = curCamera.transform.rotation;
            // The camera's and this object's rotations are zeroed for the draw and restored
            // afterwards.
            curCamera.transform.rotation = Quaternion.identity;

            Quaternion pRot = transform.rotation;
            transform.rotation = Quaternion.identity;

            float orthographicHeight = curCamera.orthographicSize * 2;
            float orthographicWidth = orthographicHeight * curCamera.aspect;
            var scale = skeleton.transform.lossyScale;
            // Reduces to x = (scale.x / scale.y) * orthoWidth / bounds.x and y = orthoHeight /
            // bounds.y. With orthographicSize 5, aspect 1 and bounds 200 by 400 at uniform scale,
            // this gives 0.05 and 0.025, mapping the mesh onto the 10 by 10 view.
            Vector3 adjustScale = new Vector3(scale.x * (1 / scale.y * orthographicHeight / spinePivot.x * (orthographicWidth / orthographicHeight)), scale.y * (1 / scale.y * orthographicHeight / spinePivot.y), 1);
            Matrix4x4 matrix = Matrix4x4.identity;

            // Places the mesh half the view height down, at the skeleton's z, with the skeleton's
            // rotation.
            matrix.SetTRS(new Vector3(0, -curCamera.orthographicSize, skeleton.transform.position.z), skeleton.transform.rotation, adjustScale);
            // Activates the material's first pass, which DrawMeshNow then uses.
            material.SetPass(0);

            Graphics.DrawMeshNow(mesh, matrix);

            curCamera.transform.rotation = rot;

            transform.localScale = Vector3.one;
            transform.rotation = pRot;

            RenderTexture.active = oldRT;
            // Signals Update that a frame has been drawn into the texture.
            isRendering = true;
        }
    }
}
