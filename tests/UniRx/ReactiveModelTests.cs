/*
 * Exercises reactive models and the ActivateSwitcher through UniRx subscriptions, recording every
 * value a stream delivers. Subscribing to a reactive property delivers its current value first,
 * which is why each recorded list begins with an initial value. Dispose, or destroying the owning
 * GameObject, completes the streams and ends the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jallalio.Quest.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.UniRx
{
	// The game's reactive models and switchers, on the UniRx stand-in: subjects, reactive properties, AddTo.
	[Collection("Unity")]
	public class ReactiveModelTests
	{
		[Fact]
		public void QuestItemDropCountTellsItsSubscribersEachDropUntilDisposed()
		{
			var model = new QuestItemDropModel();
			var seen = new List<int>();
			var completed = false;
			model.ItemDropCount.Subscribe(seen.Add, () => completed = true);
			model.Set(
				new Dictionary<int, List<QuestEnemyItemDropModel>> { [1] = new List<QuestEnemyItemDropModel> { new QuestEnemyItemDropModel(1, 10, 100, 2) } },
				new Dictionary<int, QuestGimmickItemDropModel> { [1] = new QuestGimmickItemDropModel(1, 3) });

			// The subscriber sees the initial 0, then 1 and 4. The third call adds nothing new to
			// the list.
			model.SetItemDropCount(1, 2);
			model.SetItemDropCount(1, 5);
			model.SetItemDropCount(1);
			model.Dispose();
			// After Dispose the subscriber has been completed and gets nothing more, though Value
			// still becomes 5.
			model.SetItemDropCount(1, 2);

			Assert.Equal(new[] { 0, 1, 4 }, seen);
			Assert.True(completed);
			Assert.Equal(5, model.ItemDropCount.Value);
		}

		[Fact]
		public void UserLvDerivesLevelProgressFromTotalExpThroughItsCombinedProperties()
		{
			var rows = new MemoryStream();
			var w = new BinaryWriter(rows);
			w.Write(3);
			// Level 1 starts at 0 exp with 10 stamina, level 2 at 100 with 12, and level 3 at 300
			// with 15.
			foreach (var (lv, exp, stamina) in new[] { (1, 0, 10), (2, 100, 12), (3, 300, 15) }) { w.Write(lv); w.Write(exp); w.Write(stamina); w.Write(""); w.Write(""); }
			rows.Position = 0;
			Jallalio.Master.UserLv.LoadAllBinary(new BinaryReader(rows));

			var user = new Jallalio.Model.UserLv();
			var required = new List<int>();
			var maxLv = new List<bool>();
			var completed = false;
			user.RequiredForNextLvExp.Subscribe(required.Add);
			user.IsMaxLv.Subscribe(maxLv.Add, () => completed = true);

			// 150 exp falls in level 2. Progress is (150-100)/(300-100) = 0.25, and 300-150 = 150
			// remains to the next level.
			user.Update(150);
			Assert.Equal(2, user.CurrentLv.Value);
			Assert.Equal(12, user.MaxStamina.Value);
			Assert.Equal(0.25f, user.CurrentLvExpPercent.Value);
			Assert.Equal(150, user.RequiredForNextLvExp.Value);
			// 350 exp is past level 3's 300, so the percent is 1 and IsMaxLv turns true.
			user.Update(350);
			Assert.Equal(1f, user.CurrentLvExpPercent.Value);
			user.Dispose();

			// Besides the settled 150, the stream records the other values listed here while the
			// combined inputs update.
			Assert.Equal(new[] { 0, -150, 150, -50, -350 }, required);
			Assert.Equal(new[] { false, true }, maxLv);
			Assert.True(completed);
		}

		[Fact]
		public void ActivateSwitcherKeepsOneTargetActiveThroughItsTargetsStreams()
		{
			var root = new GameObject("Switcher");
			// Kept inactive while building, so the switcher does not start until its default
			// target has been replaced by targets[1].
			root.SetActive(false);
			var targets = Enumerable.Range(0, 3).Select(i =>
			{
				var child = new GameObject("Target" + i);
				child.transform.SetParent(root.transform);
				return child.AddComponent<ActivateSwitcherTarget>();
			}).ToArray();
			var switcher = root.AddComponent<ActivateSwitcher>();
			var defaultTarget = typeof(ActivateSwitcher).GetField("defaultTarget", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			// The switcher's own default target is destroyed, and the field is pointed at the
			// middle child.
			UnityEngine.Object.DestroyImmediate(((Component)defaultTarget.GetValue(switcher)).gameObject);
			defaultTarget.SetValue(switcher, targets[1]);
			bool[] Active() => targets.Select(t => t.gameObject.activeSelf).ToArray();

			root.SetActive(true);
			Assert.Equal(new[] { false, true, false }, Active());
			targets[2].Activate();
			Assert.Equal(new[] { false, false, true }, Active());
			targets[0].Activate();
			Assert.Equal(new[] { true, false, false }, Active());

			// the switcher's subscriptions go with its GameObject (AddTo): a target taken out before does not reach it any more
			targets[2].transform.SetParent(null);
			UnityEngine.Object.Destroy(root);
			// Destroy is only carried out within the next frame, so one frame is run before the
			// detached target is activated.
			PlayerLoop.RunFrame(0.016f);
			targets[2].Activate();
			var current = typeof(ActivateSwitcher).GetField("currentActiveTarget", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			// The switcher still holds targets[0], so the later activation did not reach it.
			Assert.Same(targets[0], current.GetValue(switcher));
			UnityEngine.Object.DestroyImmediate(targets[2].gameObject);
		}
	}
}
