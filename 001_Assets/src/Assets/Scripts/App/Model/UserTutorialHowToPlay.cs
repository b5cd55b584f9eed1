/*
 * Records which how-to-play tutorials the user has read, as TutorialType values taken from server
 * rows. Null rows and types that are already recorded are skipped, so each type appears at most
 * once, and nothing is ever removed. IsRead checks whether a type is in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy.Common;
using Jallalio.Master;

namespace Jallalio.Model
{
    /// <summary>
    /// チュートリアルの見てよ後進行度を管理するクラス
    /// </summary>
    public class UserTutorialHowToPlay
    {
        /// <summary>
        /// 読んだ後のフラグを格納するリスト
        /// </summary>
        private List<TutorialType> finishedReadTurorialTypes = new List<TutorialType>();

        public void Update(IEnumerable<TUserTutorialHowToPlay> t_user_tutorial_how_to_play_list)
        {
            // A null sequence makes the foreach throw; null entries inside it are skipped by the
            // single-row overload.
            foreach (var t_user_tutorial_how_to_play in t_user_tutorial_how_to_play_list)
            {
                Update(t_user_tutorial_how_to_play);
            }
        }

        public void Update(TUserTutorialHowToPlay t_user_tutorial_how_to_play)
        {
            if (t_user_tutorial_how_to_play == null) return;
            // The raw integer is cast without validation, so unknown values are stored too.
            var type = (TutorialType)t_user_tutorial_how_to_play.TutorialType;
            // 重複登録を防ぐ
            if (finishedReadTurorialTypes.Contains(type)) return;
            finishedReadTurorialTypes.Add(type);
        }

        public bool IsRead(TutorialType tutorialType)
        {
            return finishedReadTurorialTypes.Any(t => t == tutorialType);
        }
    }
}
