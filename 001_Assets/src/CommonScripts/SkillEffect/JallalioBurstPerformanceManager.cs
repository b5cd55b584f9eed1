/*
 * Remembers which skill IDs have already shown their burst performance, so that the performance
 * can be skipped according to the user's skill-performance setting. On the first query, the ID
 * list is read from a comma-separated text file under the persistent data path and cached in a
 * field. New IDs are added to both the cache and the file. Reset deletes the file and drops the
 * cache, so the next query starts from an empty list.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Quest
{
    public class JallalioBurstPerformanceManager
    {
        /// <summary>
        /// Created on first access to Instance; the private constructor means no other instance can
        /// be made from outside.
        /// </summary>
        private static JallalioBurstPerformanceManager instance;
        /// <summary>
        /// Played IDs kept as strings; null means not yet read from PATH, and GetPlayedIdList fills
        /// it on demand.
        /// </summary>
        private List<string> playedIdList;

        private JallalioBurstPerformanceManager() { }

        private static string PATH { get { return Application.persistentDataPath +"/PlayedJallalioBurstId.txt"; } }

        public static JallalioBurstPerformanceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new JallalioBurstPerformanceManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// 演出済みの記録をリセットする
        /// </summary>
        public void Reset()
        {
            if (File.Exists(PATH)) File.Delete(PATH);
            playedIdList = null;
        }

        /// <summary>
        /// @returns true:スキップして良い、false:スキップすべきではない
        /// </summary>
        /// <param name="skillId"></param>
        /// <returns></returns>
        public bool IsSkipJallalioBurst(int skillId)
        {
            var setting = UserSettings.Instance.SkillPerformance.Value;
            // Setting 2 skips unconditionally and returns before the list is read, so no ID is
            // recorded in that mode.
            if (setting == 2) return true;

            var list = GetPlayedIdList();
            var played = list.Contains(skillId.ToString());

            // 設定が「初回のみ」であり、かつ、演出再生済みでスキップ
            if (setting == 1 && played) return true;

            // 演出未再生なら再生済みに切り替える
            if (!played) AddPlayedId(skillId.ToString());

            // With setting 1 the first call for an ID records it and returns false, and later
            // calls return true; any other setting value plays every time but still records the
            // ID.
            return false;
        }

        /// <summary>
        /// 演出済みスキルIDリスト
        /// </summary>
        /// <returns></returns>
        private List<string> GetPlayedIdList()
        {
            if (playedIdList != null) return playedIdList;

            playedIdList = new List<string>();
            if (File.Exists(PATH))
            {
                using (var sr = new StreamReader(PATH))
                {
                    var allText = sr.ReadToEnd();
                    // Each write ends with a comma, so "12,34," splits into "12", "34" and "", and
                    // the empty last piece is skipped below.
                    var split = allText.Split(',');
                    foreach (var idText in split)
                    {
                        if (string.IsNullOrEmpty(idText)) continue;
                        playedIdList.Add(idText);
                    }
                }
            }
            return playedIdList;
        }

        /// <summary>
        /// 演出済みスキルIDを保存する
        /// </summary>
        /// <param name="id"></param>
        private void AddPlayedId(string id)
        {
            // Expects the cache to be loaded; IsSkipJallalioBurst calls GetPlayedIdList before
            // reaching here.
            if (playedIdList.Contains(id)) return;

            playedIdList.Add(id);

            // Opened in append mode, so the file grows by one "id," entry per newly played skill.
            using (var sw = new StreamWriter(PATH, true, Encoding.UTF8))
            {
                sw.Write(string.Format("{0},", id));
            }

        }
    }
}
