/*
 * Shows one icon from a set by hiding every child, then activating the one whose index equals the
 * status enum value.
 */
using System.Linq;
using UnityEngine;

namespace Jallalio.Home.Board.UI
{
    public class StatusIcon : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] gameObjects;

        public enum StatusIconType
        {
            HP,
            SP,
            Attack,
            Defense,
            Speed,
            Search,
        }

        public void SetView(StatusIconType status)
        {
            gameObjects.ForEach(go => go.SetActive(false));

            try
            {
                // ElementAt throws when the array is too short, and the empty catch then leaves
                // all icons hidden. For example, with 4 objects, Speed (index 4) shows none.
                gameObjects.ElementAt((int)status).SetActive(true);
            }
            catch
            {
            }
        }
    }
}
