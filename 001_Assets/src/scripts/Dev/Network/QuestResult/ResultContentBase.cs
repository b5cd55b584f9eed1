/*
 * A base component whose OnStart method does nothing.
 */
namespace Jallalio.Quest.Result.UI
{
    public class ResultContentBase : UnityEngine.MonoBehaviour
    {
        public void OnStart()
        {
        }
    }
}
