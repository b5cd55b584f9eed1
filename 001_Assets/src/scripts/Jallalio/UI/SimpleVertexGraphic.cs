/*
 * Draws one UI quad whose four corners can each be moved by a serialized pixel offset, so the
 * rectangle can become any quadrilateral. Unity calls OnPopulateMesh on each rebuild. The mesh
 * takes its corner extents from the pixel-adjusted rect, adds each offset to its corner and emits
 * two triangles, with UVs spanning 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
        public class SimpleVertexGraphic : Graphic
        {
                //ポリゴンの各頂点のオフセット値（四隅のアンカーから何ピクセル移動させるか）
                //デフォルト：flaot x = 0, y = 0
                //左下
                [SerializeField]
                private Vector2 diffLeftBottom;
                //右下
                [SerializeField]
                private Vector2 diffRightBottom;
                //右上
                [SerializeField]
                private Vector2 diffRightTop;
                //左上
                [SerializeField]
                private Vector2 diffLeftTop;

                protected override void OnPopulateMesh(VertexHelper vh)
                {
                        GenerateSimpleSprite(vh);
                }

                private void GenerateSimpleSprite(VertexHelper vh)
                {
                        var Adjustvector = GetDrawingDimensions();

                        // Clearing first makes the four vertices added below indices 0 to 3, which
                        // the AddTriangle calls rely on.
                        vh.Clear();

                        vh.AddVert(new Vector2(-Adjustvector.x, -Adjustvector.y) + diffLeftBottom, color, new Vector2(0f, 0f));
                        vh.AddVert(new Vector2(-Adjustvector.x, Adjustvector.w) + diffLeftTop, color, new Vector2(0f, 1f));
                        vh.AddVert(new Vector2(Adjustvector.z, Adjustvector.w) + diffRightTop, color, new Vector2(1f, 1f));
                        vh.AddVert(new Vector2(Adjustvector.z, -Adjustvector.y) + diffRightBottom, color, new Vector2(1f, 0f));

                        vh.AddTriangle(0, 1, 2);
                        vh.AddTriangle(2, 3, 0);
                }

                /// <summary>
                /// With a centred pivot, a 100×50 rect has x = -50 and y = -25, so each component
                /// works out to half the size, (50, 25, 50, 25), giving corners at ±50 and ±25.
                /// </summary>
                private Vector4 GetDrawingDimensions()
                {
                        var r = GetPixelAdjustedRect();

                        var v = new Vector4(
                                                r.x + r.width,
                                                r.y + r.height,
                                                r.x + r.width,
                                                r.y + r.height
                                                );
                        return v;
                }
        }
}
