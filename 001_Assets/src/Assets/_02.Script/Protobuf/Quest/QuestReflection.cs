#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Spy.Quest {

  /// <summary>Holder for reflection information generated from quest.proto</summary>
  public static class QuestReflection {
    #region Descriptor
    /// <summary>File descriptor for quest.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The getter does no work of its own and returns the field filled by the static constructor.
      // If that constructor throws, for example on a malformed Base64 chunk or a descriptor that
      // fails to link, the runtime wraps the error in a TypeInitializationException. Every later
      // access to this property then rethrows it instead of returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor and never reassigned afterward, so every reader gets
    /// the same descriptor instance. It is null only while that constructor is still running.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The order of steps matters here: the byte array must be fully decoded before
    /// FromGeneratedCode runs. Reading CommonReflection.Descriptor in the argument list triggers
    /// that class's own static initialization first, so the dependency is complete before this
    /// descriptor is linked against it. The runtime serializes static constructor execution, so
    /// concurrent first accesses from several threads wait for a single run instead of building two
    /// descriptors.
    /// </summary>
    static QuestReflection() {
      // The serialized descriptor is stored as Base64 text split into many literals that
      // string.Concat joins at run time. The pieces carry no meaning on their own, and only the
      // joined string is decoded. Convert.FromBase64String throws FormatException if an edited
      // chunk leaves the joined text with an invalid length or invalid characters. Any change to
      // the messages encoded here also has to be matched in the type list below, because the two
      // are paired by position and field order.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CgtxdWVzdC5wcm90bxIJU3B5LlF1ZXN0Ggxjb21tb24ucHJvdG8i2wEKDFJl",
            "cXVlc3RTdGFydBIQCghxdWVzdF9pZBgBIAEoBRIPCgdkZWNrX25vGAIgASgF",
            "EhYKDmZyaWVuZF91c2VyX2lkGAMgASgFEjoKD3F1ZXN0X2l0ZW1fbGlzdBgE",
            "IAMoCzIhLlNweS5RdWVzdC5SZXF1ZXN0U3RhcnQuUXVlc3RJdGVtEhAKCGV2",
            "ZW50X2lkGAUgASgFEhQKDGl0ZW1faWRfbGlzdBgGIAMoBRosCglRdWVzdEl0",
            "ZW0SDwoHaXRlbV9pZBgBIAEoBRIOCgZhbW91bnQYAiABKAUi3AIKDVJlc3Bv",
            "bnNlU3RhcnQSDQoFdG9rZW4YASABKAkSOwoPZW5lbXlfZHJvcF9saXN0GAIg",
            "AygLMiIuU3B5LlF1ZXN0LlJlc3BvbnNlU3RhcnQuRW5lbXlEcm9wEj8KEWdp",
            "bW1pY2tfZHJvcF9saXN0GAMgAygLMiQuU3B5LlF1ZXN0LlJlc3BvbnNlU3Rh",
            "cnQuR2ltbWlja0Ryb3ASLgoNdF91c2VyX3dvcmtlchgEIAEoCzIXLlNweS5D",
            "b21tb24uVFVzZXJXb3JrZXIaXAoJRW5lbXlEcm9wEg8KB3dhdmVfaWQYASAB",
            "KAUSFgoOZW5lbXlfZ3JvdXBfaWQYAiABKAUSEQoJZW5lbm15X2lkGAMgASgF",
            "EhMKC3Bvc2l0aW9uX2lkGAQgASgFGjAKC0dpbW1pY2tEcm9wEg8KB3dhdmVf",
            "aWQYASABKAUSEAoIZHJvcF9udW0YAiABKAUitAMKDFJlcXVlc3RDbGVhchIQ",
            "CghxdWVzdF9pZBgBIAEoBRINCgV0b2tlbhgCIAEoCRIPCgdkZWNrX25vGAMg",
            "ASgFEi8KCXdhdmVfbGlzdBgEIAMoCzIcLlNweS5RdWVzdC5SZXF1ZXN0Q2xl",
            "YXIuV2F2ZRI6Cg9xdWVzdF9pdGVtX2xpc3QYBSADKAsyIS5TcHkuUXVlc3Qu",
            "UmVxdWVzdENsZWFyLlF1ZXN0SXRlbRIQCghldmVudF9pZBgGIAEoBRIaChJp",
            "c19jbGVhcl9taXNzaW9uXzEYByABKAgSGgoSaXNfY2xlYXJfbWlzc2lvbl8y",
            "GAggASgIEhoKEmlzX2NsZWFyX21pc3Npb25fMxgJIAEoCBIaChJhY3RpdmVf",
            "c2tpbGxfY291bnQYCiABKAUSGQoRc3B5Y2VfYnVyc3RfY291bnQYDCABKAUS",
            "DQoFc2NvcmUYDSABKAUaLAoJUXVlc3RJdGVtEg8KB2l0ZW1faWQYASABKAUS",
            "DgoGYW1vdW50GAIgASgFGisKBFdhdmUSDwoHd2F2ZV9pZBgBIAEoBRISCgpp",
            "c19zdWNjZXNzGAIgASgFIo8ECg1SZXNwb25zZUNsZWFyEicKCWRyb3BfbGlz",
            "dBgCIAMoCzIULlNweS5Db21tb24uUmVzb3VyY2USOgocbWlzc2lvbl9jb21w",
            "bGV0ZV9yZXdhcmRfbGlzdBgDIAMoCzIULlNweS5Db21tb24uUmVzb3VyY2US",
            "LAoMdF91c2VyX3F1ZXN0GAUgASgLMhYuU3B5LkNvbW1vbi5UVXNlclF1ZXN0",
            "EjkKE3RfdXNlcl9xdWVzdF9zdGF0dXMYBiABKAsyHC5TcHkuQ29tbW9uLlRV",
            "c2VyUXVlc3RTdGF0dXMSSgoedF91c2VyX2NoYXJhY3Rlcl9mcmllbmRseV9s",
            "aXN0GAcgAygLMiIuU3B5LkNvbW1vbi5UVXNlckNoYXJhY3RlckZyaWVuZGx5",
            "EhsKE2lzX3VubG9ja19zcHlfZnJhbWUYCCABKAgSQAoWdXBkYXRlX3Jlc291",
            "cmNlX3Jlc3VsdBgJIAEoCzIgLlNweS5Db21tb24uVXBkYXRlUmVzb3VyY2VS",
            "ZXN1bHQSFAoMZnJpZW5kX3BvaW50GAogASgFEhEKCWlzX2ZyaWVuZBgLIAEo",
            "CBISCgppc19pbnZpdGVkGAwgASgIEhEKCWlzX2ludml0ZRgNIAEoCBI1ChN0",
            "X3VzZXJfYXJjaGl2ZV9saXN0GA4gAygLMhguU3B5LkNvbW1vbi5UVXNlckFy",
            "Y2hpdmUilwIKC1JlcXVlc3RGYWlsEhAKCHF1ZXN0X2lkGAEgASgFEg8KB2Rl",
            "Y2tfbm8YAiABKAUSDQoFdG9rZW4YAyABKAkSEAoIZXZlbnRfaWQYBCABKAUS",
            "LgoJd2F2ZV9saXN0GAUgAygLMhsuU3B5LlF1ZXN0LlJlcXVlc3RGYWlsLldh",
            "dmUSOQoPcXVlc3RfaXRlbV9saXN0GAogAygLMiAuU3B5LlF1ZXN0LlJlcXVl",
            "c3RGYWlsLlF1ZXN0SXRlbRosCglRdWVzdEl0ZW0SDwoHaXRlbV9pZBgBIAEo",
            "BRIOCgZhbW91bnQYAiABKAUaKwoEV2F2ZRIPCgd3YXZlX2lkGAEgASgFEhIK",
            "CmlzX3N1Y2Nlc3MYAiABKAUiUAoMUmVzcG9uc2VGYWlsEkAKFnVwZGF0ZV9y",
            "ZXNvdXJjZV9yZXN1bHQYAiABKAsyIC5TcHkuQ29tbW9uLlVwZGF0ZVJlc291",
            "cmNlUmVzdWx0IowBCg1SZXF1ZXN0UmV0aXJlEhAKCHF1ZXN0X2lkGAEgASgF",
            "EjsKD3F1ZXN0X2l0ZW1fbGlzdBgCIAMoCzIiLlNweS5RdWVzdC5SZXF1ZXN0",
            "UmV0aXJlLlF1ZXN0SXRlbRosCglRdWVzdEl0ZW0SDwoHaXRlbV9pZBgBIAEo",
            "BRIOCgZhbW91bnQYAiABKAUiUgoOUmVzcG9uc2VSZXRpcmUSQAoWdXBkYXRl",
            "X3Jlc291cmNlX3Jlc3VsdBgBIAEoCzIgLlNweS5Db21tb24uVXBkYXRlUmVz",
            "b3VyY2VSZXN1bHQiLAoSUmVxdWVzdEdldFVzZXJMaXN0EhYKDnF1ZXN0X2Nh",
            "dGVnb3J5GAEgASgFIkgKE1Jlc3BvbnNlR2V0VXNlckxpc3QSMQoRdF91c2Vy",
            "X3F1ZXN0X2xpc3QYASADKAsyFi5TcHkuQ29tbW9uLlRVc2VyUXVlc3QiJgoS",
            "UmVxdWVzdEdldEJvb2tMaXN0EhAKCHF1ZXN0X2lkGAEgASgFItIBChNSZXNw",
            "b25zZUdldEJvb2tMaXN0Ek0KFnRfdXNlcl9xdWVzdF9ib29rX2xpc3QYASAD",
            "KAsyLS5TcHkuUXVlc3QuUmVzcG9uc2VHZXRCb29rTGlzdC5UVXNlclF1ZXN0",
            "Qm9vaxpsCg5UVXNlclF1ZXN0Qm9vaxIQCghxdWVzdF9pZBgBIAEoBRIRCgli",
            "b29rX3R5cGUYAiABKAUSEwoLdGFyZ2V0X3R5cGUYAyABKAUSEQoJdGFyZ2V0",
            "X2lkGAQgASgFEg0KBWNvdW50GAUgASgFIjUKD1JlcXVlc3RTdGFydEFkdhIQ",
            "CghxdWVzdF9pZBgBIAEoBRIQCghldmVudF9pZBgCIAEoBSJRChBSZXNwb25z",
            "ZVN0YXJ0QWR2Eg0KBXRva2VuGAEgASgJEi4KDXRfdXNlcl93b3JrZXIYAiAB",
            "KAsyFy5TcHkuQ29tbW9uLlRVc2VyV29ya2VyIkQKD1JlcXVlc3RDbGVhckFk",
            "dhIQCghxdWVzdF9pZBgBIAEoBRINCgV0b2tlbhgCIAEoCRIQCghldmVudF9p",
            "ZBgDIAEoBSKFAgoQUmVzcG9uc2VDbGVhckFkdhIsCgx0X3VzZXJfcXVlc3QY",
            "ASABKAsyFi5TcHkuQ29tbW9uLlRVc2VyUXVlc3QSOQoTdF91c2VyX3F1ZXN0",
            "X3N0YXR1cxgCIAEoCzIcLlNweS5Db21tb24uVFVzZXJRdWVzdFN0YXR1cxIh",
            "CgZ0X3VzZXIYAyABKAsyES5TcHkuQ29tbW9uLlRVc2VyEi4KDXRfdXNlcl93",
            "b3JrZXIYBCABKAsyFy5TcHkuQ29tbW9uLlRVc2VyV29ya2VyEjUKE3RfdXNl",
            "cl9hcmNoaXZlX2xpc3QYBSADKAsyGC5TcHkuQ29tbW9uLlRVc2VyQXJjaGl2",
            "ZSIwCg1SZXF1ZXN0UmV0dXJuEhAKCHF1ZXN0X2lkGAEgASgFEg0KBXRva2Vu",
            "GAIgASgJIvYCCg5SZXNwb25zZVJldHVybhIPCgdkZWNrX25vGAEgASgFEjwK",
            "D2VuZW15X2Ryb3BfbGlzdBgDIAMoCzIjLlNweS5RdWVzdC5SZXNwb25zZVJl",
            "dHVybi5FbmVteURyb3ASQAoRZ2ltbWlja19kcm9wX2xpc3QYBCADKAsyJS5T",
            "cHkuUXVlc3QuUmVzcG9uc2VSZXR1cm4uR2ltbWlja0Ryb3ASLQoMdXNlcl9w",
            "cm9maWxlGAUgASgLMhcuU3B5LkNvbW1vbi5Vc2VyUHJvZmlsZRIUCgxpdGVt",
            "X2lkX2xpc3QYByADKAUaXAoJRW5lbXlEcm9wEg8KB3dhdmVfaWQYASABKAUS",
            "FgoOZW5lbXlfZ3JvdXBfaWQYAiABKAUSEQoJZW5lbm15X2lkGAMgASgFEhMK",
            "C3Bvc2l0aW9uX2lkGAQgASgFGjAKC0dpbW1pY2tEcm9wEg8KB3dhdmVfaWQY",
            "ASABKAUSEAoIZHJvcF9udW0YAiABKAUiPAoZUmVxdWVzdEdldENvbnRpbnVl",
            "Q3J5c3RhbBIQCghxdWVzdF9pZBgBIAEoBRINCgV0b2tlbhgCIAEoCSI9ChpS",
            "ZXNwb25zZUdldENvbnRpbnVlQ3J5c3RhbBIfChdjb250aW51ZV9jcnlzdGFs",
            "X2Ftb3VudBgBIAEoBSIyCg9SZXF1ZXN0Q29udGludWUSEAoIcXVlc3RfaWQY",
            "ASABKAUSDQoFdG9rZW4YAiABKAkiVAoQUmVzcG9uc2VDb250aW51ZRJAChZ1",
            "cGRhdGVfcmVzb3VyY2VfcmVzdWx0GAEgASgLMiAuU3B5LkNvbW1vbi5VcGRh",
            "dGVSZXNvdXJjZVJlc3VsdGIGcHJvdG8z"));
      // The call takes three arguments: the decoded bytes, the array of dependency descriptors,
      // and a GeneratedClrTypeInfo tree whose top-level enum list is null and whose message array
      // is paired by position with the descriptor's messages. Each entry gives the class, its
      // static Parser, its property names in field order, null for oneofs and nested enums, and
      // the nested message entries or null. For example, RequestStart lists six properties and one
      // nested QuestItem, while ResponseClear lists twelve properties and no nested types.
      // Property names are looked up on the classes, so EnenmyId keeps that exact spelling.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Spy.Common.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestStart), global::Spy.Quest.RequestStart.Parser, new[]{ "QuestId", "DeckNo", "FriendUserId", "QuestItemList", "EventId", "ItemIdList" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestStart.Types.QuestItem), global::Spy.Quest.RequestStart.Types.QuestItem.Parser, new[]{ "ItemId", "Amount" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseStart), global::Spy.Quest.ResponseStart.Parser, new[]{ "Token", "EnemyDropList", "GimmickDropList", "TUserWorker" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseStart.Types.EnemyDrop), global::Spy.Quest.ResponseStart.Types.EnemyDrop.Parser, new[]{ "WaveId", "EnemyGroupId", "EnenmyId", "PositionId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseStart.Types.GimmickDrop), global::Spy.Quest.ResponseStart.Types.GimmickDrop.Parser, new[]{ "WaveId", "DropNum" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestClear), global::Spy.Quest.RequestClear.Parser, new[]{ "QuestId", "Token", "DeckNo", "WaveList", "QuestItemList", "EventId", "IsClearMission1", "IsClearMission2", "IsClearMission3", "ActiveSkillCount", "SpyceBurstCount", "Score" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestClear.Types.QuestItem), global::Spy.Quest.RequestClear.Types.QuestItem.Parser, new[]{ "ItemId", "Amount" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestClear.Types.Wave), global::Spy.Quest.RequestClear.Types.Wave.Parser, new[]{ "WaveId", "IsSuccess" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseClear), global::Spy.Quest.ResponseClear.Parser, new[]{ "DropList", "MissionCompleteRewardList", "TUserQuest", "TUserQuestStatus", "TUserCharacterFriendlyList", "IsUnlockSpyFrame", "UpdateResourceResult", "FriendPoint", "IsFriend", "IsInvited", "IsInvite", "TUserArchiveList" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestFail), global::Spy.Quest.RequestFail.Parser, new[]{ "QuestId", "DeckNo", "Token", "EventId", "WaveList", "QuestItemList" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestFail.Types.QuestItem), global::Spy.Quest.RequestFail.Types.QuestItem.Parser, new[]{ "ItemId", "Amount" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestFail.Types.Wave), global::Spy.Quest.RequestFail.Types.Wave.Parser, new[]{ "WaveId", "IsSuccess" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseFail), global::Spy.Quest.ResponseFail.Parser, new[]{ "UpdateResourceResult" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestRetire), global::Spy.Quest.RequestRetire.Parser, new[]{ "QuestId", "QuestItemList" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestRetire.Types.QuestItem), global::Spy.Quest.RequestRetire.Types.QuestItem.Parser, new[]{ "ItemId", "Amount" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseRetire), global::Spy.Quest.ResponseRetire.Parser, new[]{ "UpdateResourceResult" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestGetUserList), global::Spy.Quest.RequestGetUserList.Parser, new[]{ "QuestCategory" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseGetUserList), global::Spy.Quest.ResponseGetUserList.Parser, new[]{ "TUserQuestList" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestGetBookList), global::Spy.Quest.RequestGetBookList.Parser, new[]{ "QuestId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseGetBookList), global::Spy.Quest.ResponseGetBookList.Parser, new[]{ "TUserQuestBookList" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseGetBookList.Types.TUserQuestBook), global::Spy.Quest.ResponseGetBookList.Types.TUserQuestBook.Parser, new[]{ "QuestId", "BookType", "TargetType", "TargetId", "Count" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestStartAdv), global::Spy.Quest.RequestStartAdv.Parser, new[]{ "QuestId", "EventId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseStartAdv), global::Spy.Quest.ResponseStartAdv.Parser, new[]{ "Token", "TUserWorker" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestClearAdv), global::Spy.Quest.RequestClearAdv.Parser, new[]{ "QuestId", "Token", "EventId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseClearAdv), global::Spy.Quest.ResponseClearAdv.Parser, new[]{ "TUserQuest", "TUserQuestStatus", "TUser", "TUserWorker", "TUserArchiveList" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestReturn), global::Spy.Quest.RequestReturn.Parser, new[]{ "QuestId", "Token" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseReturn), global::Spy.Quest.ResponseReturn.Parser, new[]{ "DeckNo", "EnemyDropList", "GimmickDropList", "UserProfile", "ItemIdList" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseReturn.Types.EnemyDrop), global::Spy.Quest.ResponseReturn.Types.EnemyDrop.Parser, new[]{ "WaveId", "EnemyGroupId", "EnenmyId", "PositionId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseReturn.Types.GimmickDrop), global::Spy.Quest.ResponseReturn.Types.GimmickDrop.Parser, new[]{ "WaveId", "DropNum" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestGetContinueCrystal), global::Spy.Quest.RequestGetContinueCrystal.Parser, new[]{ "QuestId", "Token" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseGetContinueCrystal), global::Spy.Quest.ResponseGetContinueCrystal.Parser, new[]{ "ContinueCrystalAmount" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.RequestContinue), global::Spy.Quest.RequestContinue.Parser, new[]{ "QuestId", "Token" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Quest.ResponseContinue), global::Spy.Quest.ResponseContinue.Parser, new[]{ "UpdateResourceResult" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
