/*
 * Rebuilds this object's children from CSV text. Every existing child is destroyed first. Then
 * each line with at least seven comma-separated fields becomes a new empty child, named by the
 * first field and placed at the local position and Euler rotation given by the next six fields.
 */
using UnityEngine;

namespace Jallalio {
    public class ObjectPosRotCSV : MonoBehaviour {
        public void BuildObject(string csv) {
            //子オブジェクトは削除して再作成
            for (int i = gameObject.transform.childCount - 1; i >= 0; i--) {
                DestroyImmediate(gameObject.transform.GetChild(i).gameObject, true);
            }

            var lists = csv.Split('\n');
            foreach (string list in lists) {
                var element = list.Split(',');
                // Blank or short lines are skipped and extra columns are ignored. A non-numeric
                // field throws, which leaves only the earlier rows built.
                if (element.Length < 7) {
                    continue;
                }

                var name = element[0];
                var x_pos = float.Parse(element[1]);
                var y_pos = float.Parse(element[2]);
                var z_pos = float.Parse(element[3]);
                var x_rot = float.Parse(element[4]);
                var y_rot = float.Parse(element[5]);
                var z_rot = float.Parse(element[6]);

                var position = new Vector3(x_pos, y_pos, z_pos);
                var rotation = new Vector3(x_rot, y_rot, z_rot);

                var go = new GameObject(name);
                go.transform.SetParent(this.transform);
                go.transform.localPosition = position;
                go.transform.localEulerAngles = rotation;
            }
        }
    }
}
