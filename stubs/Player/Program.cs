// The start of the game outside Unity: plays the Unity player's part for the game's code. It points the game at a server (by
// default the server stand-in, started in-process), builds each scene from its root classes, runs the frame loop, shows the
// text screen and reads typed commands: show, click PATH, drag PATH PATH, type PATH TEXT, wait SECONDS, quit.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	public static class Program
	{
		const float FrameTime = 1f / 30;

		// Per scene, the classes the code says sit in it: the CanvasManager (its canvases), the Zenject context with the scene's
		// installer, the scene's own objects that nothing creates (their Instance is set in Awake), SceneInitializer, and the
		// scene's SceneManagerBase subclass.
		static readonly (string scene, string installer, string manager, string[] residents)[] Scenes =
		{
			("Title", "Jallalio.Title.TitleInstaller", "Jallalio.Title.TitleManager", new string[0]),
			("Download", "Jallalio.Download.DownloadInstaller", "Jallalio.Download.DownloadManager", new string[0]),
			("Home", "Jallalio.Home.HomeInstaller", "Jallalio.Home.HomeManager", new[]
			{
				"Jallalio.Home.AccordionMenuPresenter", "Jallalio.Home.CommonHeaderPresenter", "Jallalio.CommonBackgroundPresenter",
				"Jallalio.Home.BackgroundEffect", "Jallalio.PageTransitionLight",
			}),
			("Quest", "Jallalio.Quest.QuestInstaller", "Jallalio.Quest.QuestManager", new[]
			{
				"Jallalio.Quest.ActorManager", "Jallalio.Quest.QuestCameraManager", "Jallalio.Quest.QuestObjectPoolManager",
				"Jallalio.Quest.SkillEffectManager", "Jallalio.Quest.QuestNodeManager", "Jallalio.Quest.UI.TimeLineManager",
				"Jallalio.Quest.SkillQueue", "Jallalio.Quest.OverlayEffectManager",
			}),
		};

		// The serialized fields whose absent prefabs hold a subclass of the field's type (the code casts to it).
		static readonly System.Collections.Generic.Dictionary<string, string> PrefabFieldTypes = new System.Collections.Generic.Dictionary<string, string>
		{
			{ "Jallalio.Home.LoginBonus.LoginBonusView.rewardUI", "Jallalio.Home.LoginBonus.LoginBonusRewardUI" },
		};

		// The serialized arrays that the code reads at fixed positions, with the number of entries their absent prefabs hold.
		static readonly System.Collections.Generic.Dictionary<string, int> PrefabArrays = new System.Collections.Generic.Dictionary<string, int>
		{
			{ "Jallalio.Home.QuestSelect.UI.MissionStars.stars", 3 },
			{ "Jallalio.Quest.Result.QuestResultViewFirst.unitParents", 3 }, { "Jallalio.Quest.Result.QuestResultViewFirst.unitSingles", 3 },
			{ "Jallalio.Quest.Result.QuestResultViewFirst.unitPairs", 3 },
			{ "Jallalio.Home.Deck.UI.DeckSelectViewBase.teamViews", 2 },
			{ "Jallalio.Home.Deck.UI.DeckFoundationUI.unitTables", 6 },
			{ "Jallalio.Home.Deck.UI.QuestItemsUI.itemImages", 3 },
			{ "Jallalio.Home.Deck.UI.QuestItemsUI.goItemBlockers", 3 },
			{ "Jallalio.Home.Deck.UI.QuestItemSettingView.selectItemParents", 3 },
			{ "Jallalio.Home.Deck.UI.QuestItemSettingView.goItemBlockers", 3 },
			{ "Jallalio.Home.UnitSettings.UnitLvupSelectMaterialView.selectMaterialParents", 10 },
			{ "Jallalio.UI.ConfirmLvupPopup.iconParents", 10 },
			{ "Jallalio.Home.Board.BoardInformation.positions", 10 },
			{ "Jallalio.Home.QuestSelect.EventQuest.UI.EventQuestMapBG.splits", 4 },
			{ "Jallalio.Home.LoginBonus.LoginBonusView.rewardUI", 7 }, // a week's days
			{ "Jallalio.Home.LoginBonus.EventLoginBonusView.rewardUI", 0 }, // made for the bonus's days
		};

		// The buttons whose target graphic the code casts to a Graphic type, with the type their absent prefabs gave it.
		static readonly System.Collections.Generic.Dictionary<string, Type> PrefabTargetGraphics = new System.Collections.Generic.Dictionary<string, Type>
		{
			{ "Jallalio.Quest.UI.UnitStatusUISkillButton.btnSkill", typeof(UnityEngine.UI.RawImage) },
		};

		// The persistent calls the absent prefabs wired: "Class.field.event" -> the method of the field's owner that it calls.
		static readonly System.Collections.Generic.Dictionary<string, string> PrefabCalls = new System.Collections.Generic.Dictionary<string, string>
		{
			{ "Jallalio.ItemPurchase.ItemPurchaseItemUI.btnBuy.onClick", "OnPurchase" },
			{ "Jallalio.ItemPurchase.ItemPurchaseItemUI.subscriptionUI.onClick", "OnSubscriptionInfoButton" },
			{ "Jallalio.ItemPurchase.ItemPurchaseAgeVerification.inputField.onValueChanged", "OnInputFieldChanged" },
			{ "Jallalio.ItemPurchase.ItemPurchaseAgeVerification.btnRegister.onClick", "OnRegisterButton" },
			{ "Jallalio.Home.LoginBonus.EventLoginBonusView.screenButton.onClick", "OnScreenClick" },
		};

		// The GameObject arrays of a field's component that the absent prefabs filled with the object of another field of the class.
		static readonly System.Collections.Generic.Dictionary<string, string> PrefabObjects = new System.Collections.Generic.Dictionary<string, string>
		{
			{ "Jallalio.Home.PossessionList.UI.PossessionListView.tabMission.onObjects", "missionListView" },
			{ "Jallalio.Home.PossessionList.UI.PossessionListView.tabEquipment.onObjects", "weaponListView" },
			{ "Jallalio.Home.PossessionList.UI.PossessionListView.tabMaterial.onObjects", "materialListView" },
			{ "Jallalio.Home.PossessionList.UI.PossessionListView.tabRecipe.onObjects", "recipeListView" },
			{ "Jallalio.Home.PossessionList.UI.PossessionListView.tabOther.onObjects", "otherListView" },
		};

		// The state behaviours the absent Animator controllers hold: "Class.field" of an Animator -> the behaviour's class.
		static readonly System.Collections.Generic.Dictionary<string, string> PrefabStateBehaviours = new System.Collections.Generic.Dictionary<string, string>
		{
			{ "Jallalio.Quest.SkillCutIn.animator", "Jallalio.Quest.SkillCutInBehaviour" },
		};

		// The ScrollGrid lists' prefab values: each scrolls vertically and shows so many columns and rows of its entries (of the
		// placeholders' 100 by 100 size) in its viewport (pivot at the top left, as Unity's Scroll View has it).
		static readonly (string grid, int columns, int rows)[] Grids =
		{
			("Jallalio.Home.UnitSettings.UnitListView.scrollGrid", 6, 2), ("Jallalio.Home.WeaponListView.scrollGrid", 6, 2),
			("Jallalio.Home.ItemListView.scrollGrid", 6, 2), ("Jallalio.Home.Shop.ShopPageView.itemListScrollGrid", 4, 2),
			("Jallalio.Home.FriendListView.scrollGrid", 1, 4), ("Jallalio.Home.FriendSelectView.scrollGrid", 1, 4),
			("Jallalio.Home.Achievement.UI.AchievementPageView.scrollGrid", 1, 4), ("Jallalio.Adv.AdvMessageLogWindow.scrollGrid", 1, 4),
		};

		// The GameObject fields the absent prefabs set to their own object (a [Serializable] class's: its group), beside those
		// named root.
		static readonly string[] PrefabSelfFields = { "Jallalio.Home.Atelier.AtelierConfirmView+Material.parent" };

		// The groups a view shows and hides by state: "Class.field" of a GameObject -> the fields whose objects the absent prefabs
		// put under it; and a team's unit under its drop area (a component's object), where its drag puts it back.
		static readonly System.Collections.Generic.Dictionary<string, string> PrefabChildren = new System.Collections.Generic.Dictionary<string, string>
		{
			{ "Jallalio.Home.Deck.UI.UnitTable.goUIParent", "styleIconImage weaponTypeImage txtLv" },
			{ "Jallalio.Home.Deck.UI.UnitTable.droppableArea", "spineParent" },
			{ "Jallalio.Home.Expedition.UI.SpyContent.goOpen", "btnSelect" },
			{ "Jallalio.Home.Expedition.UI.SpyContent.goHold", "content txtTimer goDuring goComplete" },
			{ "Jallalio.Home.Expedition.UI.SpyContent.goDuring", "btnStop btnForceClear" },
			{ "Jallalio.Home.Expedition.UI.SpyContent.goComplete", "btnClear" },
			{ "Jallalio.Home.Expedition.UI.SpyContent.goLock", "txtLock" },
			{ "Jallalio.Home.QuestSelect.UI.StoryQuestButton.goScenarioLock", "btnScenarioLock" },
			{ "Jallalio.Home.QuestSelect.UI.StoryQuestButton.goScenarioLockout", "btnScenarioLockout" },
			{ "Jallalio.Home.Option.Settings.SettingsView.goSystem", "systemParent" },
			{ "Jallalio.Home.Option.Settings.SettingsView.goSound", "soundParent" },
			{ "Jallalio.Home.Option.Settings.SettingsView.goMission", "missionParent" },
			{ "Jallalio.Home.Option.Settings.SettingsView.goNotification", "notificationParent" },
			{ "Jallalio.UI.FriendUserUI.friendButtons", "removeButton" },
			{ "Jallalio.UI.FriendUserUI.inviteButtons", "cancelButton" },
			{ "Jallalio.UI.FriendUserUI.approvalButtons", "approvalButton ngButton" },
			{ "Jallalio.UI.FriendUserUI.recommendButtons", "inviteButton" },
			{ "Jallalio.UI.FriendUserUI.friendPointRoot", "txtFriendPoint" },
		};

		// The fields whose absent prefabs hold another prefab, an asset that the code only instantiates (not in the scene).
		static readonly string[] PrefabAssets =
		{
			"Jallalio.Home.Shop.ShopPageView.shopPrefab", "Jallalio.ItemPurchase.ItemPurchaseItemList.itemUIPrefab",
			"Jallalio.UI.FriendPopup.userUIPrefab", "Jallalio.Home.LoginBonus.EventLoginBonusView.rewardUIPrefab",
		};

		public static int Main(string[] args)
		{
			string Setting(string name, string variable)
			{
				var i = Array.IndexOf(args, "--" + name);
				return i >= 0 && i + 1 < args.Length ? args[i + 1] : System.Environment.GetEnvironmentVariable(variable);
			}
			var commands = Setting("commands", "JALLALIO_COMMANDS");
			return Run(Setting("server", "JALLALIO_SERVER"), Setting("server-data", "JALLALIO_SERVER_DATA"),
				Setting("data-path", "JALLALIO_DATA_PATH") ?? Path.Combine(System.Environment.CurrentDirectory, "PlayerData"),
				Setting("scene", "JALLALIO_SCENE") ?? "Title",
				(Setting("log", "JALLALIO_LOG") ?? "off") == "on",
				commands == null ? Console.In : new StreamReader(commands), Console.Out);
		}

		public static int Run(string server, string serverData, string dataPath, string firstScene, bool log, TextReader input, TextWriter output)
		{
			Directory.CreateDirectory(dataPath);
			Application.persistentDataPath = dataPath;
			using var stand_in = server == null ? new GameServer.Server(serverData) : null;
			if (stand_in != null)
				stand_in.UseForGame();
			else
				Jallalio.Environment.GameServerURLRoot = Jallalio.Environment.MasterServerURLRoot = Jallalio.Environment.ImageServerURLRoot =
					server.EndsWith("/") ? server : server + "/"; // the game's roots end in '/'

			Resources.PrefabFieldTypes = PrefabFieldTypes.ToDictionary(p => p.Key, p => typeof(Jallalio.Environment).Assembly.GetType(p.Value, true));
			Resources.PrefabArrayLengths = PrefabArrays;
			Resources.PrefabTargetGraphics = PrefabTargetGraphics;
			Resources.PrefabCalls = PrefabCalls;
			Resources.PrefabObjects = PrefabObjects;
			Resources.PrefabStateBehaviours = PrefabStateBehaviours.ToDictionary(p => p.Key, p => typeof(Jallalio.Environment).Assembly.GetType(p.Value, true));
			Resources.PrefabSelfFields = PrefabSelfFields.ToHashSet();
			Resources.PrefabChildren = PrefabChildren;
			Resources.PrefabAssets = PrefabAssets.ToHashSet();
			Resources.PrefabValues = Grids.ToDictionary(g => g.grid, g => "Scroll.horizontal=False Scroll.viewport.pivot=0,1 Scroll.viewport.sizeDelta=" +
				$"{g.columns * 100},{g.rows * 100} horizontalSpace.itemCount={g.columns} verticalSpace.itemCount={g.rows}");
			SceneManager.BuildScenes = Scenes.Select(s => s.scene).ToArray();
			SceneManager.SceneTable = Build;
			SceneManager.LoadScene(firstScene);
			Frames(1, log);
			output.Write(TextScreen.Show());

			string line;
			while ((line = input.ReadLine()) != null && line.Trim() != "quit")
			{
				var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#"))
					continue;
				switch (words[0])
				{
					case "show":
						output.Write(TextScreen.Show());
						break;
					case "click" when words.Length > 1:
						if (!TextScreen.Click(string.Join(" ", words.Skip(1))))
							output.WriteLine("nothing to click at " + string.Join(" ", words.Skip(1)));
						Frames(FrameTime, log);
						break;
					case "drag" when words.Length > 2:
						if (!TextScreen.Drag(words[1], words[2]))
							output.WriteLine("nothing to drag at " + words[1]);
						Frames(FrameTime, log);
						break;
					case "type" when words.Length > 2:
						if (!TextScreen.Type(words[1], words[2]))
							output.WriteLine("nothing to type into at " + words[1]);
						Frames(FrameTime, log);
						break;
					case "wait" when words.Length > 1:
						Frames(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture), log);
						break;
					default:
						output.WriteLine("commands: show, click PATH, drag PATH PATH, type PATH TEXT, wait SECONDS, quit");
						break;
				}
			}
			PlayerPrefs.Save(); // as the Unity player saves them when it quits
			return 0;
		}

		static GameObject[] Build(string name)
		{
			var scene = Scenes.FirstOrDefault(s => s.scene == name);
			if (scene.scene == null)
				return null;
			var game = typeof(Jallalio.Environment).Assembly;
			var objects = new System.Collections.Generic.List<GameObject>();
			GameObject Add(string type)
			{
				var go = new GameObject(type.Substring(type.LastIndexOf('.') + 1));
				go.AddComponent(game.GetType(type, true));
				objects.Add(go);
				return go;
			}
			Add("Jallalio.CanvasManager");
			Add(scene.installer).name = "SceneContext";
			objects[1].AddComponent<Zenject.SceneContext>();
			foreach (var resident in scene.residents)
				Add(resident);
			Add("Jallalio.SceneInitializer");
			Add(scene.manager);
			return objects.ToArray();
		}

		// Runs frames of FrameTime, paced by the clock as the device's frame rate paces them.
		static void Frames(float seconds, bool log)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			for (var frame = 1; frame <= Math.Max(1, (int)Math.Round(seconds / FrameTime)); frame++)
			{
				PlayerLoop.RunFrame(FrameTime);
				if (log)
					Debug.unityLogger.logEnabled = true;
				var ahead = frame * FrameTime * 1000 - clock.ElapsedMilliseconds;
				if (ahead > 0)
					System.Threading.Thread.Sleep((int)ahead);
			}
		}
	}
}
