/*
 * Two carriers for board square data. The first collects what a detail view needs: the condition
 * type and values, each required material paired with the amount the user holds, and a description
 * text. The second is an immutable bundle of the ids sent when a square is released.
 */
using Jallalio.Master;
using Jallalio.Model;

namespace Jallalio.Home.Board {
    /// <summary>
    /// SquareTypeが21~24の場合のDTO
    /// </summary>
    public class BoardSquareDetailDTO {
        public int square_type;
        public int square_type_value;
        public BoardConditionType conditionType;//開放条件種別
        public int conditionValue1; //開放条件値1
        public int conditionValue2; //開放条件値2
        public ConsumeDTO[] consumeData;//素材
        public string description; //説明

        public BoardSquareDetailDTO(int square_type, int square_type_value,
            int condition_id, int material_group_id, int unit_id) {
            this.square_type = square_type;
            this.square_type_value = square_type_value;

            //開放条件のセット
            var condition = BoardSquareCondition.Get(condition_id);
            // With no condition row, the condition fields keep their default values.
            if (condition != null) {
                this.conditionType = (BoardConditionType)condition.type;
                this.conditionValue1 = condition.value_1;
                this.conditionValue2 = condition.value_2;
            }

            //マスデータを取得
            var data = BoardSquareMaterial.Get(material_group_id);

            // consumeData stays null when the material group is missing or empty, so readers must
            // check it before use.
            if (!data.IsNullOrNotAny()) {
                this.consumeData = new ConsumeDTO[data.Count];
                data.Values.ForEachWithIncr((i, mat) => {
                    // Resource types other than item and gold report 0 owned.
                    int myNum = 0;
                    switch ((ResourceType)mat.resource_type) {
                        case ResourceType.Item:
                            myNum = LocalUser.Instance.PossessionItemAmount(mat.resource_id);
                            break;

                        case ResourceType.Gold:
                            myNum = LocalUser.Instance.Gold.Value;
                            break;
                    }
                    // Entries are stored in the group's iteration order, indexed by the counter
                    // passed to the callback.
                    consumeData[i] = new ConsumeDTO(mat.box_id, mat.resource_type, mat.resource_id, mat.resource_value_id, mat.amount, myNum);
                });
            }

            this.description = BoardExtensions.GetDescription((BoardSquareType)square_type);

            //8枠孔はspの値
            if (square_type == 22) {

                var unit_Skill = UnitSkill.Get(unit_id);
                var skillId_l = unit_Skill.GetSBSkillId(square_type_value - 1);
                var skillId_r = unit_Skill.GetSBSkillId(square_type_value);
                var skill_name_l = Jallalio.Master.Skill.Get(skillId_l).name;
                var skill_name_r = Jallalio.Master.Skill.Get(skillId_r).name;

                this.description = string.Format(this.description, skill_name_l, skill_name_r);
            }

        }
    }

    /// <summary>
    /// 解放処理時のDTO（リクエストに使う）
    /// </summary>
    public struct BoardReleaseDTO {
        /// <summary>
        /// All fields are readonly and set only by the constructor, so a value cannot change after
        /// it is built.
        /// </summary>
        public readonly int board_id;
        public readonly int board_type;
        public readonly int square_id;
        public readonly int square_type;
        public readonly int square_type_value;
        public readonly int material_group_id;
        public readonly int box_id;

        public BoardReleaseDTO(int board_id, int board_type, int square_id, int square_type, int square_type_value, int material_group_id, int box_id) {
            this.board_id = board_id;
            this.board_type = board_type;
            this.square_id = square_id;
            this.square_type = square_type;
            this.square_type_value = square_type_value;
            this.material_group_id = material_group_id;
            this.box_id = box_id;
        }
    }
}
