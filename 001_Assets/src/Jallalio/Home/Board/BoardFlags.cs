/*
 * Unpacks two progress integers into 50 open/closed flags: bits 0–24 of the first fill slots 0–24
 * and bits 0–24 of the second fill slots 25–49. Callers then query single slots or count every set
 * slot.
 */
using System.Collections;

namespace Jallalio.Home.Board {
    public class BoardFlags {

        /// <summary>
        /// 0~24は１枠目、25~49は２枠目
        /// </summary>
        public BitArray BitArray { get; private set; } = new BitArray(50);

        public BoardFlags(int progress_1, int progress_2) {
            this.SetArray(progress_1, progress_2);
        }

        public void SetArray(int progress_1, int progress_2) {
            for (int i = 0; i < 25; i++) {
                // Example: progress_1 = 5 sets slots 0 and 2. Bits 25 and above of either argument
                // are ignored.
                BitArray.Set(i, (progress_1 & (1 << i)) == (1 << i));
            }

            for (int i = 0, count = 25; i < 25; i++, count++) {
                BitArray.Set(count, (progress_2 & (1 << i)) == (1 << i));
            }
        }

        public bool IsOpen(int index) {
            return BitArray.Get(index);
        }

        public int OpenCount() {
            int count = 0;
            foreach (var flag in this.BitArray) {
                if ((bool)flag) {
                    count++;
                }
            }
            return count;
        }
    }
}
