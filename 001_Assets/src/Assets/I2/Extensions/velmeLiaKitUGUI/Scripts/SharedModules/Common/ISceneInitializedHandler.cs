/*
 * Event-system handler whose OnSceneInitialized receives scene-initialization notifications, so
 * ExecuteEvents can target it.
 */
using UnityEngine.EventSystems;

namespace Jallalio
{
	public interface ISceneInitializedHandler : IEventSystemHandler
	{
		void OnSceneInitialized();
	}
}
