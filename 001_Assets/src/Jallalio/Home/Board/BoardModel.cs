/*
 * Builds the state shown for one unit's board. It loads the layout asset and master rows, then
 * takes the local user's board record or a new one. For each square not yet open, it computes
 * three readiness flags: whether its prerequisite square is open, whether its unlock condition
 * holds, and whether any one of its materials is affordable. Squares that are already open keep
 * whatever flag bits they had. The two reactive selections are separate from this and are released
 * by Dispose.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using Jallalio.Master;
using Jallalio.Model;

namespace Jallalio.Home.Board {
    public class BoardModel : IDisposable {
        public ReactiveProperty<int?> SelectedSquareID { get; set; } = new ReactiveProperty<int?>();
        public ReactiveProperty<int?> SelectedBoxID { get; set; } = new ReactiveProperty<int?>();

        /// <summary>
        /// The three flag sets must exist before Update runs, because SetFlags writes bits into
        /// them. Starting from zero means any slot Update never touches reads as false.
        /// </summary>
        public BoardModel(int board_id) {
            this.TransitionFlags = new BoardFlags(0, 0);
            this.ConditionFlags = new BoardFlags(0, 0);
            this.MaterialFlags = new BoardFlags(0, 0);
            Update(board_id);
        }

        public UserBoardModel UserBoardModel { get; private set; }
        public UserUnitModel UserUnit { get { return LocalUser.Instance.FindUnit(this.UnitID); } }
        /// <summary>
        /// 開放条件が適合しているかどうか
        /// </summary>
        public BoardFlags TransitionFlags { get; private set; }
        public BoardFlags ConditionFlags { get; private set; }
        public BoardFlags MaterialFlags { get; private set; }
        public BoardFlags OpenFlags { get { return this.UserBoardModel.OpenFlags; } }

        public BoardInformation Information { get; private set; }

        public Jallalio.Master.Board Board { get; private set; }
        public int UnitID { get { return this.Board.unit_id; } }
        public int BoardType { get { return this.Board.board_type; } }
        public int CharacterId { get; private set; }
        public string Name { get; private set; }
        public string Name2 { get; private set; }

        /// <summary>
        /// Can be called again on the same instance. Flags are rewritten only for squares that are
        /// still closed, so bits for open squares stay as they were.
        /// </summary>
        public void Update(int board_id) {
            // The asset name is fixed, so every board id loads the same layout.
            var fileName = $"unit_board_1";
            this.Information = ResourceLoader.Load<BoardInformation>(
                $"ScriptableObjects/{fileName}");

            this.Board = Jallalio.Master.Board.Get(board_id);
            // The unit master row is fetched with the board id itself.
            var unit = Jallalio.Master.Unit.Get(board_id);
            this.CharacterId = unit.character_id;
            this.Name = unit.Name;
            this.Name2 = $"{unit.nickname} {unit.Name}";

            var model = LocalUser.Instance.FindBoard(this.UnitID);
            if (model != null) {
                this.UserBoardModel = model;
            }
            else {
                // With no stored record for the unit, a new one is built from the unit id and two
                // zeros.
                this.UserBoardModel = new UserBoardModel(UnitID, 0, 0);
            }

            this.UserBoardModel.BoardSquareData.ForEach(kvp => {
                // Square keys are 1-based while flag slots are 0-based, so key 1 maps to slot 0.
                int index = kvp.Key - 1;
                var data = kvp.Value;
                int square_id_from = data.square_id_from;
                int condition_id = data.condition_id;
                int material_group_id = data.material_group_id;
                this.SetFlags(index, square_id_from, condition_id, board_id, material_group_id);
            });

            // Unique squares go through the same calculation and write into the same 50 slots,
            // keyed the same way.
            this.UserBoardModel.BoardSquareUniqueData.ForEach(kvp => {
                int index = kvp.Key - 1;
                var data = kvp.Value;
                int square_id_from = data.square_id_from;
                int condition_id = data.condition_id;
                int material_group_id = data.material_group_id;
                this.SetFlags(index, square_id_from, condition_id, board_id, material_group_id);
            });
        }

        /// <summary>
        /// unit_id receives the board id from Update and is forwarded to the condition check as the
        /// unit to look up.
        /// </summary>
        private void SetFlags(int index, int square_id_from, int condition_id, int unit_id, int material_group_id) {
            //すでに開放されていたら飛ばす
            bool is_open = this.UserBoardModel.OpenFlags.IsOpen(index);
            if (is_open) {
                return;
            }

            //支柱は１回目なら必ず
            bool transit = true;

            //支柱でない場合は１つ前が開放されているかどうかで以降の支柱が開放されているかどうか
            if (square_id_from != 0) {
                // square_id_from is also 1-based: a square fed from square 3 is reachable only
                // when slot 2 is open.
                int prev_index = square_id_from - 1;
                transit = this.UserBoardModel.OpenFlags.IsOpen(prev_index);
            }

            //フラグを前工程か開放されている枠から特定
            this.TransitionFlags.BitArray.Set(index, transit);

            //開放条件を満たしているかどうかを取得
            this.ConditionFlags.BitArray.Set(index, IsSatisfyCondition(condition_id, unit_id));
            //素材条件を満たしているかどうかを取得
            this.MaterialFlags.BitArray.Set(index, IsSatisfyMaterial(material_group_id));
        }

        private bool IsSatisfyCondition(int condition_id, int category_value) {
            var condition = BoardSquareCondition.Get(condition_id);

            // A missing condition row counts as met, like the None type. Any type not handled
            // below falls through to false.
            if (condition == null) {
                return true;
            }
            switch ((BoardConditionType)condition.type) {
                case BoardConditionType.None:
                    return true;

                case BoardConditionType.UnitLevel:
                    var userUnit = LocalUser.Instance.FindUnit(category_value);
                    // value_1 is an inclusive minimum, so a requirement of 10 passes at level 10.
                    return condition.value_1 <= userUnit.Level;

                case BoardConditionType.UnitEvolve:
                    var userUnitEvolve = LocalUser.Instance.FindUnit(category_value);
                    return condition.value_1 <= userUnitEvolve.EvolveCount;

                case BoardConditionType.Friendly:
                    // For friendship, value_1 names the character and value_2 is the required
                    // level. If the user has no record for that character, the condition is not
                    // met.
                    var character_id = condition.value_1;
                    var userFriendly = LocalUser.Instance.FindFriendly(character_id);
                    if (userFriendly != null) {
                        return userFriendly.Level >= condition.value_2;
                    }
                    else {
                        return false;
                    }
            }
            return false;
        }

        /// <summary>
        /// materialの条件（アイテム１種以上 or ゴールド）をクリアしているかどうか
        /// </summary>
        /// <param name="material_group_id"></param>
        /// <returns></returns>
        private bool IsSatisfyMaterial(int material_group_id) {
            if (material_group_id == 0) {
                return true;
            }//Zero=FreeMaterial

            var data = BoardSquareMaterial.Get(material_group_id);

            // The materials are alternatives: the first entry the user can afford returns true, so
            // enough of one item or enough gold suffices. A group with no entries ends as false.
            for (int i = 0; i < data.Values.Count; i++) {
                var mat = data.Values.ElementAt(i);//一個ずつ取得
                switch ((ResourceType)mat.resource_type) {
                    case ResourceType.Item:
                        var userItem = LocalUser.Instance.FindItem(mat.resource_id);
                        if (userItem != null && userItem.amount >= mat.amount) {
                            return true;
                        }
                        break;

                    case ResourceType.Gold:
                        if (LocalUser.Instance.Gold.Value >= mat.amount) {
                            return true;
                        }
                        break;

                    default:
                        // Unknown resource types are logged and skipped rather than failing the
                        // whole check.
                        Debug.LogError("想定外");
                        break;
                }

            }
            return false;
        }

        #region IDisposable Support
        /// <summary>
        /// Each selection is disposed and then cleared, so a second call finds nulls and does
        /// nothing.
        /// </summary>
        public void Dispose() {
            if (this.SelectedSquareID != null) {
                this.SelectedSquareID.Dispose();
            }
            if (this.SelectedBoxID != null) {
                this.SelectedBoxID.Dispose();
            }

            this.SelectedSquareID = null;
            this.SelectedBoxID = null;
        }
        #endregion
    }
}
