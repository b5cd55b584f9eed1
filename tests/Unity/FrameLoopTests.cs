/*
 * Runs game MonoBehaviours through PlayerLoop.RunFrame. Fields that are normally set in the editor
 * are set with reflection first. The effect of each frame is read from the object's children and
 * transforms.
 */
using System.Linq;
using Jallalio.UI;
using UnityEngine;
using Xunit;

namespace Tests.Unity
{
	// The game's MonoBehaviours run on the Unity stand-in's frame loop: messages, placeholders for unset fields, Instantiate.
	[Collection("Unity")]
	public class FrameLoopTests
	{
		static void Set(object target, string field, object value)
		{
			// Only non-public instance fields are searched. A missing or renamed field makes
			// GetField return null, and SetValue then throws.
			target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
		}

		[Fact]
		public void BlockGaugeShowsOneBlockPerStepOfItsValueFrameByFrame()
		{
			var go = new GameObject("Gauge");
			var gauge = go.AddComponent<BlockGauge>();
			Set(gauge, "maxBlockCount", 4);
			int Shown() => go.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);

			Assert.Equal(0, Shown());
			gauge.value = 0.5f;
			PlayerLoop.RunFrame(0.016f);
			// Half of 4 blocks shows 2, and the blocks are clones of blockOriginal.
			Assert.Equal(2, Shown());
			Assert.Equal("blockOriginal(Clone)", go.transform.GetChild(1).name);
			gauge.value = 1.7f;
			PlayerLoop.RunFrame(0.016f);
			Assert.Equal(4, Shown());
			// A value above 1 is clamped to 1, and all 4 blocks show.
			Assert.Equal(1f, gauge.value);
			gauge.value = 0.1f;
			PlayerLoop.RunFrame(0.016f);
			// 0.1 of 4 is 0.4 of a block, which still shows one block.
			Assert.Equal(1, Shown());
			Object.DestroyImmediate(go);
		}

		[Fact]
		public void ConnectLineStretchesAndTurnsItsEntityBetweenTwoPointsAndHidesWithoutThem()
		{
			var root = new GameObject("Root");
			var from = new GameObject("From").transform as RectTransform;
			var to = new GameObject("To").transform as RectTransform;
			from.SetParent(root.transform);
			to.SetParent(root.transform);
			from.localPosition = new Vector3(10f, 10f, 0f);
			to.localPosition = new Vector3(10f, 40f, 0f);
			var line = new GameObject("Line");
			line.transform.SetParent(root.transform);
			var connect = line.AddComponent<ConnectLine>();
			connect.From = from;
			connect.To = to;
			var entity = line.transform.Find("entity") as RectTransform;

			PlayerLoop.RunFrame(0.016f);
			// The points are 30 apart vertically, so the entity is 30 long and turned 90 degrees.
			Assert.Equal(30f, entity.sizeDelta.x, 3);
			Assert.Equal(90f, entity.localEulerAngles.z, 3);
			// A pivot at the left edge makes the entity grow from From toward To.
			Assert.Equal(new Vector2(0f, 0.5f), entity.pivot);

			to.localPosition = new Vector3(-20f, 10f, 0f);
			PlayerLoop.RunFrame(0.016f);
			Assert.Equal(30f, entity.sizeDelta.x, 3);
			// To now sits 30 to the left of From, which gives 180 degrees.
			Assert.Equal(180f, entity.localEulerAngles.z, 3);

			Object.Destroy(to.gameObject);
			PlayerLoop.RunFrame(0.016f);
			PlayerLoop.RunFrame(0.016f);
			// Destroy is deferred, so two frames pass before checking. Unity's == treats a
			// destroyed object as null.
			Assert.True(connect.To == null);
			Assert.False(line.activeSelf);
			Object.DestroyImmediate(root);
		}
	}
}
