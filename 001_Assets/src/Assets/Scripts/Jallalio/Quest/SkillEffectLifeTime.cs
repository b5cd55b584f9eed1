using UnityEngine;


namespace Jallalio.Quest
{
     /// <summary>
     /// スキルイベント
     /// 生存時間が経過していたら非アクティブ化する
     /// </summary>
     public class SkillEffectLifeTime : SkillEventTimeEnable
     {
     }
}
