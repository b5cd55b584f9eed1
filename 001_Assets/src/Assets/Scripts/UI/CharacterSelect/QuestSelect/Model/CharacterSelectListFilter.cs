/*
 * Declares a Unity component that has no fields or behaviour.
 */
using UnityEngine;

namespace Jallalio.Home.QuestSelect.Model
{
    public class CharacterSelectListFilter : MonoBehaviour
    {
    }
}
