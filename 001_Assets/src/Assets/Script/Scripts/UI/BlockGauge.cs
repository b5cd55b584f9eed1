/*
 * Shows a 0–1 value as a row of blocks, also in the editor. It clones the original block as needed
 * and toggles active blocks only when the shown count changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.UI
{
    [ExecuteInEditMode]
    public class BlockGauge : MonoBehaviour
    {
        [SerializeField]
        GameObject blockOriginal;

        [SerializeField]
        int maxBlockCount;

        [Range(0, 1)]
        public float value;

        List<GameObject> createdBlocks = new List<GameObject>();
        int lastUpdatedShowBlockCount = -1;

        public void Awake()
        {
            // The original block itself is slot 0, so it is the first block shown and the template
            // for clones.
            createdBlocks.Add(blockOriginal);
            blockOriginal.SetActive(false);
        }

        public void Update()
        {
            value = Mathf.Clamp(value, 0, 1);

            // Example: value 0.35 with 10 blocks gives 0.35 / 0.1 = 3.5, which rounds up to 4
            // blocks. Any value above 0 shows at least one block, and Min caps float overshoot at
            // maxBlockCount.
            var oneBlockValue = 1f / maxBlockCount;
            var showBlockCount = Mathf.Min(Mathf.CeilToInt(value / oneBlockValue), maxBlockCount);
            
            // Skipping unchanged counts avoids toggling objects every frame. The -1 start forces
            // the first pass.
            if (showBlockCount == lastUpdatedShowBlockCount)
            {
                return;
            }

            // Blocks beyond the count are only deactivated and kept in the list for reuse.
            if (createdBlocks.Count > showBlockCount)
            {
                for (int i = showBlockCount; i < createdBlocks.Count; i++)
                {
                    createdBlocks[i].SetActive(false);
                }
            }

            for (int i = 0; i < showBlockCount; i++)
            {
                if (createdBlocks.Count <= i)
                {
                    createdBlocks.Add(CloneBlock());
                }
                createdBlocks[i].SetActive(true);
            }

            lastUpdatedShowBlockCount = showBlockCount;
        }

        private GameObject CloneBlock()
        {
            // Clones keep the original's parent without world-position adjustment, so they join
            // the same layout.
            var block = GameObject.Instantiate(blockOriginal);
            block.transform.SetParent(blockOriginal.transform.parent, false);
            return block;
        }
    }
}
