/*
 * Defines the reflection metadata for the gacha message set and implements the empty RequestList
 * message. The static class decodes an embedded descriptor once, links it to the Spy.Common
 * descriptor it depends on, and registers a CLR type, a parser and property names for each gacha
 * message, including the nested types of ResponseList and ResponseRateList. RequestList declares
 * no fields of its own. Its serialization, size, equality, hashing and merging work only on the
 * set of unknown fields it has read or merged, so any bytes it receives are kept and written back
 * out. Each message's Descriptor is looked up by position in the file descriptor's MessageTypes,
 * so the order of the registered types matters.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Spy.Gacha {

/// <summary>
/// Holds the single FileDescriptor for the gacha messages, which the message types reach through
/// their own Descriptor properties.
/// </summary>
public static class GachaReflection {

  #region Descriptor
  /// <summary>
  /// The static constructor runs before the first access to any static member, so this getter never
  /// returns the field before it has been set. If building the descriptor throws, the type fails to
  /// initialize and every later access throws TypeInitializationException.
  /// </summary>
  public static pbr::FileDescriptor Descriptor {
    get { return descriptor; }
  }
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// Runs exactly once per application domain. Everything that needs gacha reflection data, such as
  /// parsers and JSON formatting, depends on this finishing without an exception.
  /// </summary>
  static GachaReflection() {
    // The string pieces are joined in order and decoded as one base64 payload. Editing, reordering
    // or dropping any piece corrupts the bytes. Convert.FromBase64String throws FormatException
    // for invalid base64, and a malformed descriptor makes FromGeneratedCode fail.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "CgtnYWNoYS5wcm90bxIJU3B5LkdhY2hhGgxjb21tb24ucHJvdG8iDQoLUmVx",
          "dWVzdExpc3QimA4KDFJlc3BvbnNlTGlzdBI0CgxtX2dhY2hhX2xpc3QYASAD",
          "KAsyHi5TcHkuR2FjaGEuUmVzcG9uc2VMaXN0Lk1HYWNoYRJOChptX2dhY2hh",
          "X25vcm1hbF9kZXRhaWxfbGlzdBgDIAMoCzIqLlNweS5HYWNoYS5SZXNwb25z",
          "ZUxpc3QuTUdhY2hhTm9ybWFsRGV0YWlsEkwKGW1fZ2FjaGFfbm9ybWFsX29t",
          "YWtlX2xpc3QYBCADKAsyKS5TcHkuR2FjaGEuUmVzcG9uc2VMaXN0Lk1HYWNo",
          "YU5vcm1hbE9tYWtlEkEKE21fZ2FjaGFfc3RlcHVwX2xpc3QYBSADKAsyJC5T",
          "cHkuR2FjaGEuUmVzcG9uc2VMaXN0Lk1HYWNoYVN0ZXB1cBJOChptX2dhY2hh",
          "X3N0ZXB1cF9kZXRhaWxfbGlzdBgGIAMoCzIqLlNweS5HYWNoYS5SZXNwb25z",
          "ZUxpc3QuTUdhY2hhU3RlcHVwRGV0YWlsEkwKGW1fZ2FjaGFfc3RlcHVwX29t",
          "YWtlX2xpc3QYByADKAsyKS5TcHkuR2FjaGEuUmVzcG9uc2VMaXN0Lk1HYWNo",
          "YVN0ZXB1cE9tYWtlEj4KGHRfdXNlcl9nYWNoYV9ub3JtYWxfbGlzdBgIIAMo",
          "CzIcLlNweS5Db21tb24uVFVzZXJHYWNoYU5vcm1hbBI+Chh0X3VzZXJfZ2Fj",
          "aGFfc3RlcHVwX2xpc3QYCSADKAsyHC5TcHkuQ29tbW9uLlRVc2VyR2FjaGFT",
          "dGVwdXASQwoUbV9nYWNoYV9mZWF0dXJlX2xpc3QYCiADKAsyJS5TcHkuR2Fj",
          "aGEuUmVzcG9uc2VMaXN0Lk1HYWNoYUZlYXR1cmUSSwofdF91c2VyX2dhY2hh",
          "X25vcm1hbF9kZXRhaWxfbGlzdBgLIAMoCzIiLlNweS5Db21tb24uVFVzZXJH",
          "YWNoYU5vcm1hbERldGFpbBrrAQoGTUdhY2hhEhAKCGdhY2hhX2lkGAEgASgF",
          "EhIKCmdhY2hhX3R5cGUYAiABKAUSDQoFb3JkZXIYAyABKAUSDAoEbmFtZRgG",
          "IAEoCRIOCgZoZWFkZXIYByABKAkSEwoLZGVzY3JpcHRpb24YCCABKAkSFQoN",
          "YmFja2dyb3VuZF9pZBgJIAEoBRIcChRlbmRfb2ZfdHV0b3JpYWxfZnJvbRgK",
          "IAEoBRIWCg5kaXNwX3Rlcm1fZmxhZxgLIAEoBRIQCghzdGFydF9hdBgMIAEo",
          "CRIOCgZlbmRfYXQYDSABKAlKBAgEEAVKBAgFEAYa0wEKEk1HYWNoYU5vcm1h",
          "bERldGFpbBIQCghnYWNoYV9pZBgBIAEoBRIRCglkZXRhaWxfaWQYAiABKAUS",
          "FAoMb25lX2RheV9mbGFnGAMgASgFEhIKCmRyYXdfY291bnQYBCABKAUSFQoN",
          "cmVzb3VyY2VfdHlwZRgFIAEoBRITCgtyZXNvdXJjZV9pZBgGIAEoBRIZChFy",
          "ZXNvdXJjZV92YWx1ZV9pZBgHIAEoBRIOCgZhbW91bnQYCCABKAUSFwoPZXhl",
          "Y3V0aW9uX2xpbWl0GAkgASgFGnwKEU1HYWNoYU5vcm1hbE9tYWtlEhAKCGdh",
          "Y2hhX2lkGAEgASgFEhUKDXJlc291cmNlX3R5cGUYAiABKAUSEwoLcmVzb3Vy",
          "Y2VfaWQYAyABKAUSGQoRcmVzb3VyY2VfdmFsdWVfaWQYBCABKAUSDgoGYW1v",
          "dW50GAUgASgFGjIKDE1HYWNoYVN0ZXB1cBIQCghnYWNoYV9pZBgBIAEoBRIQ",
          "CghtYXhfbG9vcBgCIAEoBRrfAQoSTUdhY2hhU3RlcHVwRGV0YWlsEhAKCGdh",
          "Y2hhX2lkGAEgASgFEgwKBHN0ZXAYAiABKAUSEgoKZHJhd19jb3VudBgFIAEo",
          "BRIVCg1yZXNvdXJjZV90eXBlGAYgASgFEhMKC3Jlc291cmNlX2lkGAcgASgF",
          "EhkKEXJlc291cmNlX3ZhbHVlX2lkGAggASgFEg4KBmFtb3VudBgJIAEoBRIX",
          "Cg9uZXh0X3N0ZXBfY291bnQYCiABKAVKBAgDEARKBAgEEAVSDGRyYXdfcmFy",
          "ZV9pZFILZHJhd19ib3hfaWQaigEKEU1HYWNoYVN0ZXB1cE9tYWtlEhAKCGdh",
          "Y2hhX2lkGAEgASgFEgwKBHN0ZXAYAiABKAUSFQoNcmVzb3VyY2VfdHlwZRgD",
          "IAEoBRITCgtyZXNvdXJjZV9pZBgEIAEoBRIZChFyZXNvdXJjZV92YWx1ZV9p",
          "ZBgFIAEoBRIOCgZhbW91bnQYBiABKAUaQQoNTUdhY2hhRmVhdHVyZRIQCghn",
          "YWNoYV9pZBgBIAEoBRIPCgd1bml0X2lkGAIgASgFEg0KBW9yZGVyGAMgASgF",
          "SgQIAhADUhNtX2dhY2hhX25vcm1hbF9saXN0Il0KC1JlcXVlc3REcmF3EhAK",
          "CGdhY2hhX2lkGAEgASgFEhEKCWRldGFpbF9pZBgCIAEoBRIMCgRzdGVwGAMg",
          "ASgFEhsKE2lzX2V4Y2hhbmdlX2NyeXN0YWwYBCABKAgiowMKDFJlc3BvbnNl",
          "RHJhdxIuChBkcmF3X3Jlc3VsdF9saXN0GAEgAygLMhQuU3B5LkNvbW1vbi5S",
          "ZXNvdXJjZRIoCgpvbWFrZV9saXN0GAIgAygLMhQuU3B5LkNvbW1vbi5SZXNv",
          "dXJjZRI5ChN0X3VzZXJfZ2FjaGFfc3RlcHVwGAMgASgLMhwuU3B5LkNvbW1v",
          "bi5UVXNlckdhY2hhU3RlcHVwEjkKE3RfdXNlcl9nYWNoYV9ub3JtYWwYBCAB",
          "KAsyHC5TcHkuQ29tbW9uLlRVc2VyR2FjaGFOb3JtYWwSRgoadF91c2VyX2dh",
          "Y2hhX25vcm1hbF9kZXRhaWwYBSABKAsyIi5TcHkuQ29tbW9uLlRVc2VyR2Fj",
          "aGFOb3JtYWxEZXRhaWwSQAoWdXBkYXRlX3Jlc291cmNlX3Jlc3VsdBgGIAEo",
          "CzIgLlNweS5Db21tb24uVXBkYXRlUmVzb3VyY2VSZXN1bHQSEAoIZWZmZWN0",
          "XzEYByABKAUSEAoIZWZmZWN0XzIYCCABKAUSFQoNZWZmZWN0XzNfbGlzdBgJ",
          "IAMoBSIjCg9SZXF1ZXN0UmF0ZUxpc3QSEAoIZ2FjaGFfaWQYASABKAUimgYK",
          "EFJlc3BvbnNlUmF0ZUxpc3QSPQoMbm9ybWFsX2dhY2hhGAEgASgLMicuU3B5",
          "LkdhY2hhLlJlc3BvbnNlUmF0ZUxpc3QuTm9ybWFsR2FjaGESQgoRc3RlcHVw",
          "X2dhY2hhX2xpc3QYAiADKAsyJy5TcHkuR2FjaGEuUmVzcG9uc2VSYXRlTGlz",
          "dC5TdGVwdXBHYWNoYRqLAQoLTm9ybWFsR2FjaGESPAoOcmFyZV9yYXRlX2xp",
          "c3QYASADKAsyJC5TcHkuR2FjaGEuUmVzcG9uc2VSYXRlTGlzdC5SYXJlUmF0",
          "ZRI+Cg9maXhlZF9kcmF3X2xpc3QYAiADKAsyJS5TcHkuR2FjaGEuUmVzcG9u",
          "c2VSYXRlTGlzdC5GaXhlZERyYXcamQEKC1N0ZXB1cEdhY2hhEgwKBHN0ZXAY",
          "ASABKAUSPAoOcmFyZV9yYXRlX2xpc3QYAiADKAsyJC5TcHkuR2FjaGEuUmVz",
          "cG9uc2VSYXRlTGlzdC5SYXJlUmF0ZRI+Cg9maXhlZF9kcmF3X2xpc3QYAyAD",
          "KAsyJS5TcHkuR2FjaGEuUmVzcG9uc2VSYXRlTGlzdC5GaXhlZERyYXcabAoI",
          "UmFyZVJhdGUSDAoEcmFyZRgBIAEoBRIMCgRyYXRlGAIgASgJEkQKEnJlc291",
          "cmNlX3JhdGVfbGlzdBgDIAMoCzIoLlNweS5HYWNoYS5SZXNwb25zZVJhdGVM",
          "aXN0LlJlc291cmNlUmF0ZRpzCgxSZXNvdXJjZVJhdGUSFQoNcmVzb3VyY2Vf",
          "dHlwZRgBIAEoBRITCgtyZXNvdXJjZV9pZBgCIAEoBRIZChFyZXNvdXJjZV92",
          "YWx1ZV9pZBgDIAEoBRIOCgZhbW91bnQYBCABKAUSDAoEcmF0ZRgFIAEoCRp2",
          "CglGaXhlZERyYXcSEQoJZGV0YWlsX2lkGAEgASgFEhgKEGZpeGVkX2RyYXdf",
          "Y291bnQYAiABKAUSPAoOcmFyZV9yYXRlX2xpc3QYAyADKAsyJC5TcHkuR2Fj",
          "aGEuUmVzcG9uc2VSYXRlTGlzdC5SYXJlUmF0ZWIGcHJvdG8z"));
    // The dependency array supplies the Spy.Common descriptor so the file can resolve its
    // references to types declared there. Each GeneratedClrTypeInfo pairs a CLR type and its
    // parser with the C# property names of its fields, and may carry nested type infos for nested
    // messages. The library matches these entries to the descriptor's messages and fields by
    // position. Adding, removing or reordering an entry without the same change to the encoded
    // descriptor breaks that matching.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { global::Spy.Common.CommonReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.RequestList), global::Spy.Gacha.RequestList.Parser, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseList), global::Spy.Gacha.ResponseList.Parser, new[]{ "MGachaList", "MGachaNormalDetailList", "MGachaNormalOmakeList", "MGachaStepupList", "MGachaStepupDetailList", "MGachaStepupOmakeList", "TUserGachaNormalList", "TUserGachaStepupList", "MGachaFeatureList", "TUserGachaNormalDetailList" }, null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseList.Types.MGacha), global::Spy.Gacha.ResponseList.Types.MGacha.Parser, new[]{ "GachaId", "GachaType", "Order", "Name", "Header", "Description", "BackgroundId", "EndOfTutorialFrom", "DispTermFlag", "StartAt", "EndAt" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseList.Types.MGachaNormalDetail), global::Spy.Gacha.ResponseList.Types.MGachaNormalDetail.Parser, new[]{ "GachaId", "DetailId", "OneDayFlag", "DrawCount", "ResourceType", "ResourceId", "ResourceValueId", "Amount", "ExecutionLimit" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseList.Types.MGachaNormalOmake), global::Spy.Gacha.ResponseList.Types.MGachaNormalOmake.Parser, new[]{ "GachaId", "ResourceType", "ResourceId", "ResourceValueId", "Amount" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseList.Types.MGachaStepup), global::Spy.Gacha.ResponseList.Types.MGachaStepup.Parser, new[]{ "GachaId", "MaxLoop" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseList.Types.MGachaStepupDetail), global::Spy.Gacha.ResponseList.Types.MGachaStepupDetail.Parser, new[]{ "GachaId", "Step", "DrawCount", "ResourceType", "ResourceId", "ResourceValueId", "Amount", "NextStepCount" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseList.Types.MGachaStepupOmake), global::Spy.Gacha.ResponseList.Types.MGachaStepupOmake.Parser, new[]{ "GachaId", "Step", "ResourceType", "ResourceId", "ResourceValueId", "Amount" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseList.Types.MGachaFeature), global::Spy.Gacha.ResponseList.Types.MGachaFeature.Parser, new[]{ "GachaId", "UnitId", "Order" }, null, null, null)}),
          new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.RequestDraw), global::Spy.Gacha.RequestDraw.Parser, new[]{ "GachaId", "DetailId", "Step", "IsExchangeCrystal" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseDraw), global::Spy.Gacha.ResponseDraw.Parser, new[]{ "DrawResultList", "OmakeList", "TUserGachaStepup", "TUserGachaNormal", "TUserGachaNormalDetail", "UpdateResourceResult", "Effect1", "Effect2", "Effect3List" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.RequestRateList), global::Spy.Gacha.RequestRateList.Parser, new[]{ "GachaId" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseRateList), global::Spy.Gacha.ResponseRateList.Parser, new[]{ "NormalGacha", "StepupGachaList" }, null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseRateList.Types.NormalGacha), global::Spy.Gacha.ResponseRateList.Types.NormalGacha.Parser, new[]{ "RareRateList", "FixedDrawList" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseRateList.Types.StepupGacha), global::Spy.Gacha.ResponseRateList.Types.StepupGacha.Parser, new[]{ "Step", "RareRateList", "FixedDrawList" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseRateList.Types.RareRate), global::Spy.Gacha.ResponseRateList.Types.RareRate.Parser, new[]{ "Rare", "Rate", "ResourceRateList" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseRateList.Types.ResourceRate), global::Spy.Gacha.ResponseRateList.Types.ResourceRate.Parser, new[]{ "ResourceType", "ResourceId", "ResourceValueId", "Amount", "Rate" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Gacha.ResponseRateList.Types.FixedDraw), global::Spy.Gacha.ResponseRateList.Types.FixedDraw.Parser, new[]{ "DetailId", "FixedDrawCount", "RareRateList" }, null, null, null)})
        }));
  }
  #endregion

}
#region Messages
public sealed partial class RequestList : pb::IMessage<RequestList> {
  /// <summary>
  /// One shared parser for the message, whose factory lambda creates a new empty RequestList for
  /// each message it parses.
  /// </summary>
  private static readonly pb::MessageParser<RequestList> _parser = new pb::MessageParser<RequestList>(() => new RequestList());
  /// <summary>
  /// Stays null until an unrecognized field is read or merged in. Every member below treats null as
  /// an empty set.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  /// <summary>
  /// Entry point for parsing RequestList from bytes or streams through the shared parser.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<RequestList> Parser { get { return _parser; } }

  /// <summary>
  /// Index 0 ties this message to the first message type in the file descriptor, so it depends on
  /// the order of the encoded messages.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Spy.Gacha.GachaReflection.Descriptor.MessageTypes[0]; }
  }

  /// <summary>
  /// Explicit interface implementation, so code that holds only an IMessage still gets the same
  /// descriptor as the static property.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  /// <summary>
  /// The parameterless constructor is the one the parser's factory uses. It leaves _unknownFields
  /// null.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public RequestList() {
    OnConstruction();
  }

  /// <summary>
  /// Partial hook. If no partial declaration supplies a body, the compiler removes both the method
  /// and the call to it.
  /// </summary>
  partial void OnConstruction();

  /// <summary>
  /// Chains to the parameterless constructor so OnConstruction also runs for copies. It then copies
  /// the source's unknown fields into a set of its own, so merging into the copy does not change
  /// the source.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public RequestList(RequestList other) : this() {
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  /// <summary>
  /// Returns a separate message built through the copy constructor. Its unknown fields are equal to
  /// this message's.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public RequestList Clone() {
    return new RequestList(this);
  }

  /// <summary>
  /// The as cast turns any object that is not a RequestList into null, and the typed overload then
  /// returns false.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as RequestList);
  }

  /// <summary>
  /// With no declared fields, equality reduces to the unknown field sets. The static object.Equals
  /// treats two null sets as equal. For example, two freshly built instances compare equal, while
  /// an instance that parsed one unknown field does not equal a fresh one.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(RequestList other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    return Equals(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// Starts at 1 and XORs in the unknown-field hash only when a set exists. Two instances without
  /// unknown fields both hash to 1, which keeps the hash consistent with Equals.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  /// <summary>
  /// Produces JSON text for debugging through the library's diagnostic formatter, which is meant
  /// for display and not for round-tripping.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Writes nothing of its own. A message without unknown fields produces zero bytes, and any
  /// preserved unknown fields are written back as they were read.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  /// <summary>
  /// Must report the same byte count that WriteTo produces, because the library relies on the
  /// computed size when it writes this message, for example with a length prefix. It returns 0 when
  /// there are no unknown fields.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// A null argument leaves this message unchanged. Otherwise the other message's unknown fields
  /// are combined into this one's, creating a set if needed.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(RequestList other) {
    if (other == null) {
      return;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// Reads fields from the stream until it ends or its current limit is reached. There are no known
  /// field numbers, so every field goes to the unknown set.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop. An empty payload leaves the
    // message unchanged.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // MergeFieldFrom reads the whole field value for the current tag and moves the stream
          // past it. Without this, the loop would read the field's payload bytes as if they were
          // the next tag.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
      }
    }
  }

}
#endregion

}

#endregion Designer generated code
