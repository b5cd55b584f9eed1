/*
 * Empty component with no fields or methods of its own.
 */
using UnityEngine;

namespace Jallalio.Quest.UI
{
    public class TimeLineUI : MonoBehaviour
    {
    }
}
