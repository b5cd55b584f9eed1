/*
 * Plain data carrier for one board square: four flags, square ids, a type and a type value, plus
 * its own position and a from position. The constructor copies each argument into the public field
 * of the same name and does no checking.
 */
using UnityEngine;

namespace Jallalio.Home.Board {
    /// <summary>
    /// All fields are public and writable, so holders can change a DTO after it is built.
    /// </summary>
    public class BoardSquarePrefabDTO {
        public bool isTransition;
        public bool isCondition;
        public bool isMaterial;
        public bool isOpen;
        public int square_id;
        public int square_id_from;
        public int square_type;
        public int square_type_value;
        public Vector3 myPosition;
        public Vector3 fromPosition;

        public BoardSquarePrefabDTO (bool isTransition, bool isCondition, bool isMaterial, bool isOpen, int square_id, int square_id_from, int square_type,
            int square_type_value, Vector3 myPosition, Vector3 fromPosition) {
            this.isTransition = isTransition;
            this.isCondition = isCondition;
            this.isMaterial = isMaterial;
            this.isOpen = isOpen;
            this.square_id = square_id;
            this.square_id_from = square_id_from;
            this.square_type = square_type;
            this.square_type_value = square_type_value;
            this.myPosition = myPosition;
            this.fromPosition = fromPosition;
        }
    }
}
