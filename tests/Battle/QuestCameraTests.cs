using Jallalio.Quest;
using UnityEngine;
using Xunit;

namespace Tests.Battle
{
	// Wave start (job 3.3): the quest camera stands close for walk-in waves and far for jump/wire waves,
	// as quest_wave.action_id names the wave's ActorActionType, lifted by the screen's bottom space.
	public class QuestCameraTests
	{
		[Fact]
		public void CameraDistanceFollowsTheWaveActionType()
		{
			var manager = new GameObject("QuestCameraManager").AddComponent<QuestCameraManager>();
			var camera = QuestCameraManager.Instance.QuestCamera;
			var size = camera.Camera.orthographicSize;
			// For example, orthographicSize 5 gives BottomSpace (10 - 7.5) * 0.5 = 1.25, the
			// height the camera is lifted by.
			Assert.Equal((size * 2f - 7.5f) * 0.5f, QuestCameraManager.Instance.BottomSpace, 4);

			camera.InitPosition((ActorActionType)1);
			Assert.Equal(new Vector3(2f, manager.BottomSpace, -100f), camera.transform.localPosition);

			// Type 5 stands the camera far (x 12); types 1 and 6 stand it close (x 2). z stays at
			// -100.
			camera.InitPosition((ActorActionType)5);
			Assert.Equal(new Vector3(12f, manager.BottomSpace, -100f), camera.transform.localPosition);

			camera.InitPosition((ActorActionType)6);
			Assert.Equal(new Vector3(2f, manager.BottomSpace, -100f), camera.transform.localPosition);
			Object.Destroy(manager.gameObject);
		}
	}
}
