/*
 * Stores a board layout asset made of a field size and grid positions. The positions are handed
 * out either scaled by INTERVAL_VALUE or as raw x and y components.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.Home.Board {
    public class BoardInformation : ScriptableObject {
        int INTERVAL_VALUE = 214;

        [SerializeField] private Vector2 fieldSize;

        [SerializeField] private Vector2[] positions;

        public Vector2 FieldSize {
            get { return this.fieldSize; }
        }

        public IEnumerable<Vector2> Positions {
            get {
                // Scaling happens on read, so the stored array stays in grid units. For example,
                // (1, 2) comes out as (214, 428), while x and y return the unscaled components.
                return positions.Select(pos => pos * INTERVAL_VALUE);
            }
        }

        public void SetPositions(IEnumerable<Vector2> positions) {
            this.positions = positions.ToArray();
        }

        public IEnumerable<float> x {
            get {
                return positions.Select(pos => pos.x);
            }
        }

        public IEnumerable<float> y {
            get {
                return positions.Select(pos => pos.y);
            }
        }
    }
}
