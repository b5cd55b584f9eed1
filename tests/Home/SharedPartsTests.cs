/*
 * Drives two shared Home UI parts directly as components on fresh GameObjects and checks what they
 * display: ConfirmConsumeUI's gold before, after and consumed texts, and MissionStars' on and off
 * star objects. Private fields are read or set by reflection because the tests reach past the
 * parts' public methods. Each test creates its own GameObject and destroys it at the end, so
 * nothing carries over to other tests in the Unity collection.
 */
using System.Reflection;
using Jallalio.Home.QuestSelect.UI;
using Jallalio.UI.Parts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Home
{
	// Parts that many Home pages share, run through the game's own code on the Unity stand-in.
	[Collection("Unity")]
	public class SharedPartsTests
	{
		/// <summary>
		/// Reads a private instance field by name. If the field does not exist, GetField returns
		/// null and the GetValue call throws, so a renamed field in the UI class fails the test
		/// here.
		/// </summary>
		static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		[Fact]
		public void ConsumeConfirmationShowsGoldWithThousandsSeparatorsAndTheConsumedAmountNegated()
		{
			var go = new GameObject("ConfirmConsume");
			var ui = go.AddComponent<ConfirmConsumeUI>();

			ui.SetDataForGold(1234567, 234567, 1000000);
			Assert.Equal("1,234,567", Field<Text>(ui, "txtBefore").text);
			Assert.Equal("234,567", Field<Text>(ui, "txtAfter").text);
			Assert.Equal("-1,000,000", Field<Text>(ui, "txtConsume").text);

			// The second call checks that values below a thousand get no separator and that zero
			// prints as "0".
			ui.SetDataForGold(999, 0, 999);
			Assert.Equal("999", Field<Text>(ui, "txtBefore").text);
			Assert.Equal("0", Field<Text>(ui, "txtAfter").text);
			Object.DestroyImmediate(go);
		}

		[Fact]
		public void MissionStarsLightEachStarFromTheFlagAtItsOwnPosition()
		{
			var go = new GameObject("MissionStars");
			var ui = go.AddComponent<MissionStars>();
			var stars = new MissionStars.MissionStar[3];
			for (var i = 0; i < stars.Length; i++)
			{
				stars[i] = new MissionStars.MissionStar { on = new GameObject("on" + i), off = new GameObject("off" + i) };
			}
			typeof(MissionStars).GetField("stars", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ui, stars);

			ui.SetStar(new[] { true, false, true });
			Assert.Equal(new[] { true, false, true }, System.Array.ConvertAll(stars, s => s.on.activeSelf));
			Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(stars, s => s.off.activeSelf));

			ui.SetStar(new[] { false, true, true });
			Assert.Equal(new[] { false, true, true }, System.Array.ConvertAll(stars, s => s.on.activeSelf));
			Object.DestroyImmediate(go);
		}
	}
}
