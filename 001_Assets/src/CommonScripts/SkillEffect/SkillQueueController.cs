/*
 * Holds pending skill performances in one list that works as a queue grouped by QueueSequence.
 * Enqueue places a new item after the last item of the same sequence, so items within a sequence
 * keep their arrival order. Dequeue and Peek work on the head of the list, and removal by actor
 * drops pending skills for a unit. Each item carries optional start and finish callbacks for
 * whoever runs it. The component publishes itself through a static Instance set in Awake.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UniRx;
using DG.Tweening;

namespace Jallalio.Quest {
    public class SkillQueueItem {
        /// <summary>
        /// このキューが使用するスキル
        /// </summary>
        public Jallalio.Quest.Model.QuestSkillModel Skill {
            get; private set;
        }

        /// <summary>
        /// このキューの主役
        /// </summary>
        public Actor User {
            get; private set;
        }

        /// <summary>
        /// 演出開始処理
        /// </summary>
        public Action OnExecute { get; set; }

        /// <summary>
        /// 演出終了処理
        /// </summary>
        public Action OnFinish { get; set; }

        /// <summary>
        /// The grouping key used by Enqueue and the sequence overload of Count.
        /// </summary>
        public QueueSequence Sequence;

        public SkillQueueItem(Jallalio.Quest.Model.QuestSkillModel skill, Actor user, QueueSequence sequence, Action onExecute = null, Action onFinish = null) {
            Skill = skill;
            User = user;
            OnExecute = onExecute;
            OnFinish = onFinish;
            Sequence = sequence;
        }
    }
    public class SkillQueue : MonoBehaviour {

        private static SkillQueue instance;
        public static SkillQueue Instance { get { return instance; } }

        private List<SkillQueueItem> queue = new List<SkillQueueItem>();

        /// <summary>
        /// 登録されているスキルの数を取得する。
        /// </summary>
        /// <returns></returns>
        public int Count() {
            return queue.Count;
        }
        /// <summary>
        /// Linear scan counting items whose sequence matches.
        /// </summary>
        public int Count(QueueSequence sequence) {
            int count = 0;
            foreach (var item in queue) {
                if (item.Sequence == sequence) count++;
            }
            return count;
        }



        /// <summary>
        /// どれか1つでもスキルが登録されているかどうか。
        /// </summary>
        /// <returns></returns>
        public bool Exist() {
            return queue.Any();
        }

        /// <summary>
        /// スキルを登録する。同じシーケンスの最後に挿入する。
        /// </summary>
        /// <param name="item">発動するスキル</param>
        public void Enqueue(SkillQueueItem item) {

            int index = queue.FindLastIndex(
                (i) => {
                    return i.Sequence == item.Sequence;
                }
            );
            // FindLastIndex gives -1 when no item has this sequence, so the item goes to the
            // front. E.g. [A1, A2, B1] plus A3 gives [A1, A2, A3, B1], and then C1 gives [C1, A1,
            // A2, A3, B1].
            queue.Insert(index + 1, item);
        }

        /// <summary>
        /// 先頭のスキルを取り出す。
        /// </summary>
        /// <returns>取り出した先頭のスキル</returns>
        public SkillQueueItem Dequeue() {
            SkillQueueItem top = Peek();
            // On an empty queue Peek logs an error and returns null, and nothing is removed.
            if (top != null) queue.RemoveAt(0);
            return top;
        }

        /// <summary>
        /// 先頭のスキルを確認する。
        /// </summary>
        /// <returns>先頭のスキル</returns>
        public SkillQueueItem Peek() {

            if (!queue.Any()) {
                UnityEngine.Debug.LogError("スキルが登録されていません");
                return null;
            }
            SkillQueueItem top = queue[0];
            return top;
        }

        /// <summary>
        /// Removes every item of the actor regardless of skill category.
        /// </summary>
        public void RemoveAll(Actor actor) {
            queue.RemoveAll(
                (SkillQueueItem item) => {
                    return item.User == actor;
                }
            );
        }

        /// <summary>
        /// 指定したユニットが使用する予定のアクティブスキルを削除する
        /// </summary>
        /// <param name="actor"></param>
        public void RemoveAllSkill(Actor actor) {
            // Only this actor's ActiveSkill and JallalioBurst items are removed, and other
            // categories stay queued; each matching item's Skill must be non-null.
            queue.RemoveAll(
                (item) => {
                    if (item.User != actor) {
                        return false;
                    }

                    if (item.Skill.Category == SkillCategory.ActiveSkill) {
                        return true;
                    }

                    if (item.Skill.Category == SkillCategory.JallalioBurst) {
                        return true;
                    }

                    return false;
                }
            );
        }

        /// <summary>
        /// キューに登録されているスキル発動情報すべてを破棄する。
        /// </summary>
        public void Clear() {
            // Drops items without calling their OnFinish callbacks.
            queue.Clear();
        }

        private void Awake() {
            instance = this;
        }

    }
}
