/*
 * Tests checking the Spy.* protobuf classes against their file descriptors: each descriptor's
 * messages, nested ones included, must map to a CLR type with the same Descriptor, field accessors
 * and a working parser. Other tests round-trip requests through bytes, build a response by hand on
 * the wire, parse JSON into messages, and feed a parsed help list into HelpModel to check its
 * grouping by category.
 */
using System;
using System.Linq;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Xunit;

namespace Tests.Proto
{
	// The first commit's Spy.* message and descriptor classes, built together with the generated rest of their schemas.
	public class ProtoTests
	{
		static readonly FileDescriptor[] Files =
		{
			Spy.Common.CommonReflection.Descriptor, Spy.Weapon.WeaponReflection.Descriptor, Spy.Present.PresentReflection.Descriptor,
			Spy.User.UserReflection.Descriptor, Spy.Gacha.GachaReflection.Descriptor, Spy.Quest.QuestReflection.Descriptor,
			Spy.Mypage.MypageReflection.Descriptor, Spy.Unit.UnitReflection.Descriptor, Spy.Load.LoadReflection.Descriptor,
			Spy.Board.BoardReflection.Descriptor,
		};

		static void CheckMessage(MessageDescriptor m)
		{
			Assert.NotNull(m.ClrType);
			// The static Descriptor property must return the very instance held by the file
			// descriptor, not just an equal one.
			Assert.Same(m, m.ClrType.GetProperty("Descriptor").GetValue(null));
			Assert.All(m.Fields.InDeclarationOrder(), f => Assert.NotNull(f.Accessor));
			// An empty payload is a valid message with every field at its default, so each parser
			// must accept it.
			Assert.NotNull(m.Parser.ParseFrom(new byte[0]));
			// Nested messages get the same checks, to any depth.
			foreach (var n in m.NestedTypes) CheckMessage(n);
		}

		[Fact]
		public void EveryMessageOfTheDescriptorsHasItsClassAtItsIndex()
		{
			foreach (var f in Files) foreach (var m in f.MessageTypes) CheckMessage(m);
			// MessageTypes follows declaration order in the schema, so these indexes pin where
			// each message sits.
			Assert.Equal(typeof(Spy.Load.ResponseSplit), Spy.Load.LoadReflection.Descriptor.MessageTypes[1].ClrType);
			Assert.Equal(typeof(Spy.Unit.ResponseEvolve), Spy.Unit.UnitReflection.Descriptor.MessageTypes[3].ClrType);
		}

		[Fact]
		public void FirstCommitRequestsSerializeAndParseBack()
		{
			var equip = new Spy.Weapon.RequestEquip { UnitId = 5, UserWeaponId = 300 };
			var bytes = equip.ToByteArray();
			// Tag 0x08 is field 1 as a varint, then 5; tag 0x10 is field 2, then 300 as a varint:
			// low seven bits 44 plus the continuation bit give 0xAC, and the remaining 2 gives
			// 0x02.
			Assert.Equal(new byte[] { 0x08, 5, 0x10, 0xAC, 0x02 }, bytes);
			Assert.Equal(equip, Spy.Weapon.RequestEquip.Parser.ParseFrom(bytes));

			var index = new Spy.Mypage.RequestIndex();
			index.TipsIdList.AddRange(new[] { 3, 4 });
			Assert.Equal(new[] { 3, 4 }, Spy.Mypage.RequestIndex.Parser.ParseFrom(index.ToByteArray()).TipsIdList);

			var avatar = Spy.Unit.RequestChangeAvatar.Parser.ParseFrom(new Spy.Unit.RequestChangeAvatar { UnitId = 9, Rarity = 4 }.ToByteArray());
			Assert.Equal((9, 4), (avatar.UnitId, avatar.Rarity));
		}

		[Fact]
		public void FirstCommitResponsesParseTheSchemasFieldNumbersAndJson()
		{
			var ms = new System.IO.MemoryStream();
			var o = new CodedOutputStream(ms);
			// The field numbers written here must match the schema's: 2 reads back as MaxSection,
			// 3 as TUser, 6 as the unit list and 26 as the how-to-play list.
			o.WriteTag(2, WireFormat.WireType.Varint); o.WriteInt32(3);
			o.WriteTag(3, WireFormat.WireType.LengthDelimited); o.WriteMessage(new Spy.Common.TUser { UserId = 7, Name = "Ann" });
			o.WriteTag(6, WireFormat.WireType.LengthDelimited); o.WriteMessage(new Spy.Common.TUserUnit { UnitId = 101, Lv = 20 });
			o.WriteTag(26, WireFormat.WireType.LengthDelimited); o.WriteMessage(new Spy.Common.TUserTutorialHowToPlay { TutorialType = 2 });
			// Without Flush, bytes still buffered in the CodedOutputStream would be missing from
			// the array.
			o.Flush();
			var split = Spy.Load.ResponseSplit.Parser.ParseFrom(ms.ToArray());
			Assert.Equal(3, split.MaxSection);
			Assert.Equal("Ann", split.TUser.Name);
			Assert.Equal(20, split.TUserUnitList.Single(u => u.UnitId == 101).Lv);
			Assert.Equal(2, split.TUserTutorialHowToPlayList[0].TutorialType);

			var clear = JsonParser.Default.Parse<Spy.Quest.ResponseClear>(
				"{\"friendPoint\":15,\"tUserQuest\":{\"questId\":1001,\"clearCount\":1},\"dropList\":[{\"resourceType\":3,\"resourceId\":5,\"amount\":2}]}");
			Assert.Equal(15, clear.FriendPoint);
			Assert.Equal(1001, clear.TUserQuest.QuestId);
			Assert.Equal(2, clear.DropList[0].Amount);
			// The message built from JSON must survive a binary round trip unchanged.
			Assert.Equal(clear, Spy.Quest.ResponseClear.Parser.ParseFrom(clear.ToByteArray()));
		}

		[Fact]
		public void HelpModelGroupsTheHelpListResponseByCategory()
		{
			var res = JsonParser.Default.Parse<Spy.Help.ResponseList>(
				"{\"mHelpCategoryList\":[{\"category\":1,\"order\":2,\"name\":\"Quest\"}]," +
				"\"mHelpList\":[{\"id\":10,\"category\":1,\"title\":\"A\"},{\"id\":11,\"category\":1,\"title\":\"B\"},{\"id\":12,\"category\":2,\"contents\":\"C\"}]}");
			var model = new Jallalio.Home.Help.Model.HelpModel(res);
			Assert.Equal("Quest", model.HelpCategories.Single().Name);
			Assert.Equal(new[] { "A", "B" }, model.HelpContents[1].Select(c => c.Title));
			// Category 2 has no category row, yet its entry still gets its own group.
			Assert.Equal(12, model.HelpContents[2].Single().ID);
		}
	}
}
