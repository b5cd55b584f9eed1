/*
 * Models one board unit and the stat bonuses it gains from its opened squares. The opened state
 * arrives as two ints that BoardFlags turns into a BitArray, where bit i stands for square id i+1.
 * The constructor loads the squares for the board's type and this board's unique squares from
 * master data, then applies every opened square to AddParemeter. Later Update calls apply only
 * squares opened since the previous flags, so bonuses add up without counting a square twice.
 * IsExistIds and IsOpen let callers find squares of a type and check whether a square is open.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Spy.Common;
using Jallalio.Home.Board;
using Jallalio.Master;

namespace Jallalio.Model
{
    /// <summary>
    /// ボードユニットのモデルクラス
    /// </summary>
    public class UserBoardModel
    {
        public int UnitID { get; private set; }

        public int Category { get; private set; }

        public int CategoryValue { get; private set; }

        public int Progress1 { get; private set; }

        public int Progress2 { get; private set; }

        public BoardFlags OpenFlags { get; private set; }

        /// <summary>
        /// Keyed by square id and chosen by board type, so boards of the same type share this
        /// layout.
        /// </summary>
        public Dictionary<int, BoardSquare> BoardSquareData { get; private set; }

        /// <summary>
        /// Keyed by square id for this board id alone. When a square id appears in both maps, both
        /// bonuses apply.
        /// </summary>
        public Dictionary<int, BoardSquareUnique> BoardSquareUniqueData { get; private set; }

        /// <summary>
        /// Running total of bonuses; the code here only adds to it.
        /// </summary>
        public Parameter AddParemeter { get; private set; }

        /// <summary>
        /// Counts opened JallalioBurst squares, one per square.
        /// </summary>
        public int JallalioBurstPowerupCount { get; private set; }

        public UserBoardModel(int board_id, int progress_1, int progress_2)
        {
            UnitID = board_id;
            Progress1 = progress_1;
            Progress2 = progress_2;
            OpenFlags = new BoardFlags(progress_1, progress_2);
            var board = Board.Get(board_id);
            BoardSquareData = BoardSquare.Get(board.board_type);
            BoardSquareUniqueData = BoardSquareUnique.Get(board_id);
            AddParemeter = new Parameter();
            // Applies every opened bit, because nothing has been counted when the model is first
            // built.
            UpdateFromFlags(OpenFlags.BitArray);
        }

        /// <summary>
        /// 未開放 -> 開放で状態を更新
        /// </summary>
        /// <param name="progress_1">開放状態のビット列</param>
        /// <param name="progress_2">開放状態のビット列</param>
        public void Update(int progress_1, int progress_2)
        {
            // Only bits that were 0 in the old flags and are 1 in the new ones add bonuses; a bit
            // going from 1 to 0 removes nothing. Example: old bits 0101 and new bits 0111 give NOT
            // old = 1010, AND new = 0010, so only index 1, square id 2, is added.
            var newBoardFlags = new BoardFlags(progress_1, progress_2);
            var newBoardBitFlags = newBoardFlags.BitArray;
            var currentBoardBitFlags = OpenFlags.BitArray.Not(); // 反転
            var diffBoardBitFlags = currentBoardBitFlags.And(newBoardBitFlags); // 差分
            UpdateFromFlags(diffBoardBitFlags);
            // The stored progress and flags are replaced only after the difference is applied, so
            // the next Update compares against these values.
            Progress1 = progress_1;
            Progress2 = progress_2;
            OpenFlags = newBoardFlags;
        }

        /// <summary>
        /// BitArray をもとに、ユニットの状態を更新する
        /// </summary>
        /// <param name="flags"></param>
        void UpdateFromFlags(BitArray flags)
        {
            // Walks the whole BitArray. Set bits with no matching square in either map add
            // nothing.
            var count = flags.Length;
            for (int i = 0; i < count; i++)
            {
                // それぞれのスペースごとの状態を取り出す
                var isOpen = flags.Get(i);
                if (!isOpen)
                {
                    continue;
                }

                BoardSquare square;
                // TryGetValue leaves square null when the id is missing, which the null check then
                // skips.
                BoardSquareData.TryGetValue(i + 1, out square);
                if (square != null)
                {
                    UpdateState(square.square_type, square.square_type_value);
                }

                BoardSquareUnique uniqueSquare;
                BoardSquareUniqueData.TryGetValue(i + 1, out uniqueSquare);
                if (uniqueSquare != null)
                {
                    UpdateState(uniqueSquare.square_type, uniqueSquare.square_type_value);
                }
            }
        }

        /// <summary>
        /// 加算処理
        /// </summary>
        void UpdateState(int type, int value)
        {
            // For JallalioBurst the value is ignored and only the count goes up. GetItem and any
            // unknown type add nothing.
            var boardStateType = (BoardSquareType)type;
            switch (boardStateType)
            {
                case BoardSquareType.HP:
                    AddParemeter.AddHP(value);
                    break;
                case BoardSquareType.SP:
                    AddParemeter.AddSP(value);
                    break;
                case BoardSquareType.Attack:
                    AddParemeter.AddAttack(value);
                    break;
                case BoardSquareType.Defense:
                    AddParemeter.AddDefense(value);
                    break;
                case BoardSquareType.Speed:
                    AddParemeter.AddSpeed(value);
                    break;
                case BoardSquareType.Search:
                    AddParemeter.AddSearch(value);
                    break;
                case BoardSquareType.JallalioBurst:
                    JallalioBurstPowerupCount++;
                    break;
                case BoardSquareType.GetItem:
                default:
                    // do nothing
                    break;
            }
        }

        /// <summary>
        /// Collects the ids of squares of the given type from both the shared and the unique map.
        /// Returns null when neither map has such a square. The result is a lazy query over the
        /// maps.
        /// </summary>
        public IEnumerable<int> IsExistIds(BoardSquareType square_type)
        {
            // ボードに設定パラメータースペースが存在するかチェック
            IEnumerable<int> id_list = null;
            var type = (int) square_type;
            var board_square_data = BoardSquareData.Values.Where(data => data.square_type == type);
            if (!board_square_data.IsNullOrNotAny())
            {
                id_list = board_square_data.Select(data => data.square_id);
            }
            var unique_square_data = BoardSquareUniqueData.Values.Where(data => data.square_type == type);
            if (!unique_square_data.IsNullOrNotAny())
            {
                id_list = unique_square_data.Select(data => data.square_id).ConcatSafe(id_list);
            }
            return id_list;
        }

        public bool IsOpen(int square_id)
        {
            // Square ids start at 1 while flag indexes start at 0, matching the i + 1 mapping in
            // UpdateFromFlags.
            return OpenFlags.IsOpen(square_id - 1);
        }
    }
}
