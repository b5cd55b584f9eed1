/*
 * A MonoBehaviour that declares no members of its own.
 */
using Jallalio.UI;
using UnityEngine;

namespace Jallalio.Home.ScenarioArchive.UI
{
    public class CharacterContent : MonoBehaviour
    {
        
    }
}
