/*
 * Mutable pair of a BackToPage target and an int value1. The constructor delegates to Update, so
 * both paths assign the same two public fields.
 */
namespace Jallalio.Quest
{
    using Jallalio.Quest.Model;
    using UnityEngine;

    /// <summary>
    /// ホームに戻らされるクエスト系列で
    /// クエスト再挑戦用に必要なデータとクエスト挑戦に必要なデータを合わせたもの
    /// </summary>
    public class BackToHomeModel
    {
        public BackToHomeModel(BackToPage backToHome, int value1)
        {
            Update(backToHome, value1);
        }

        public void Update(BackToPage backToPage, int value1)
        {
            this.backToPage = backToPage;
            this.value1 = value1;
        }

        public BackToPage backToPage;

        public int value1;
    }
}
