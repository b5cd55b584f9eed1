/*
 * Builds the protobuf file descriptor for the Present messages once, in the static constructor,
 * and exposes it through Descriptor. The descriptor comes from an embedded base64 serialized form
 * and is linked to the Common descriptor it depends on. Each message class in the namespace reads
 * its own MessageDescriptor from this descriptor by position, as RequestGetList does with index 0.
 * The order of the type-info list here therefore has to stay in step with those indexes.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Spy.Present {
  /// <summary>Holder for reflection information generated from present.proto</summary>
  public static class PresentReflection {

    #region Descriptor
    /// <summary>File descriptor for present.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The static constructor always runs before this getter's first use, so callers outside the
      // class never see the field before it is assigned.
      get { return descriptor; }
    }
      /// <summary>
      /// Assigned exactly once, by the static constructor, and never changed afterwards.
      /// </summary>
      private static pbr::FileDescriptor descriptor;

    static PresentReflection() {
      // The concatenated text is decoded into the serialized descriptor bytes. If it is not valid
      // base64, FromBase64String throws, the type initializer fails, and every later access to
      // this class throws TypeInitializationException.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Cg1wcmVzZW50LnByb3RvEgtTcHkuUHJlc2VudBoMY29tbW9uLnByb3RvIhAK", 
            "DlJlcXVlc3RHZXRMaXN0ItYCCg9SZXNwb25zZUdldExpc3QSTQoXdF91c2Vy", 
            "X3ByZXNlbnRfYm94X2xpc3QYASADKAsyLC5TcHkuUHJlc2VudC5SZXNwb25z", 
            "ZUdldExpc3QuVFVzZXJQcmVzZW50Qm94GvMBCg9UVXNlclByZXNlbnRCb3gS", 
            "FgoOcHJlc2VudF9ib3hfaWQYASABKAUSDwoHdXNlcl9pZBgCIAEoBRISCgpt", 
            "ZXNzYWdlX2lkGAMgASgFEhUKDXJlc291cmNlX3R5cGUYBCABKAUSEwoLcmVz", 
            "b3VyY2VfaWQYBSABKAUSGQoRcmVzb3VyY2VfdmFsdWVfaWQYBiABKAUSDgoG", 
            "YW1vdW50GAcgASgFEhIKCmxpbWl0ZWRfYXQYCCABKAkSEgoKY3JlYXRlZF9h", 
            "dBgJIAEoCRITCgtyZWNlaXZlZF9hdBgKIAEoCRIPCgdtZXNzYWdlGAsgASgJ", 
            "IhgKFlJlcXVlc3RHZXRSZWNlaXZlZExpc3QigwMKF1Jlc3BvbnNlR2V0UmVj", 
            "ZWl2ZWRMaXN0ElUKF3RfdXNlcl9wcmVzZW50X2JveF9saXN0GAEgAygLMjQu", 
            "U3B5LlByZXNlbnQuUmVzcG9uc2VHZXRSZWNlaXZlZExpc3QuVFVzZXJQcmVz", 
            "ZW50Qm94GpACCg9UVXNlclByZXNlbnRCb3gSFgoOcHJlc2VudF9ib3hfaWQY", 
            "ASABKAUSDwoHdXNlcl9pZBgCIAEoBRISCgptZXNzYWdlX2lkGAMgASgFEhUK", 
            "DXJlc291cmNlX3R5cGUYBCABKAUSEwoLcmVzb3VyY2VfaWQYBSABKAUSGQoR", 
            "cmVzb3VyY2VfdmFsdWVfaWQYBiABKAUSDgoGYW1vdW50GAcgASgFEhIKCmxp", 
            "bWl0ZWRfYXQYCCABKAkSEgoKY3JlYXRlZF9hdBgJIAEoCRITCgtyZWNlaXZl", 
            "ZF9hdBgKIAEoCRIbChNpc19yZXNvdXJjZV9yZXBsYWNlGAsgASgFEg8KB21l", 
            "c3NhZ2UYDCABKAkiKAoOUmVxdWVzdFJlY2VpdmUSFgoOcHJlc2VudF9ib3hf", 
            "aWQYASABKAUiWQoPUmVzcG9uc2VSZWNlaXZlEkAKFnVwZGF0ZV9yZXNvdXJj", 
            "ZV9yZXN1bHQYCiABKAsyIC5TcHkuQ29tbW9uLlVwZGF0ZVJlc291cmNlUmVz", 
            "dWx0SgQIARAKIjAKEVJlcXVlc3RSZWNlaXZlQWxsEhsKE3ByZXNlbnRfYm94", 
            "X2lkX2xpc3QYASADKAUieQoSUmVzcG9uc2VSZWNlaXZlQWxsEhsKE3ByZXNl", 
            "bnRfYm94X2lkX2xpc3QYASADKAUSQAoWdXBkYXRlX3Jlc291cmNlX3Jlc3Vs", 
            "dBgLIAEoCzIgLlNweS5Db21tb24uVXBkYXRlUmVzb3VyY2VSZXN1bHRKBAgC", 
            "EAtiBnByb3RvMw=="));
      // FromGeneratedCode pairs the bytes with their dependency list and with one
      // GeneratedClrTypeInfo per message, in declaration order. Each entry gives the CLR type, its
      // parser, and the property names that map the message's fields to C# properties for
      // reflection. The null first argument means the file adds no top-level enums.
      // ResponseGetList and ResponseGetReceivedList each carry a nested TUserPresentBox entry; the
      // received-list variant has one extra property, IsResourceReplace. Listing
      // CommonReflection.Descriptor forces the Common descriptor to initialize first.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Spy.Common.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Present.RequestGetList), global::Spy.Present.RequestGetList.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Present.ResponseGetList), global::Spy.Present.ResponseGetList.Parser, new[]{ "TUserPresentBoxList" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Present.ResponseGetList.Types.TUserPresentBox), global::Spy.Present.ResponseGetList.Types.TUserPresentBox.Parser, new[]{ "PresentBoxId", "UserId", "MessageId", "ResourceType", "ResourceId", "ResourceValueId", "Amount", "LimitedAt", "CreatedAt", "ReceivedAt", "Message" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Present.RequestGetReceivedList), global::Spy.Present.RequestGetReceivedList.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Present.ResponseGetReceivedList), global::Spy.Present.ResponseGetReceivedList.Parser, new[]{ "TUserPresentBoxList" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Present.ResponseGetReceivedList.Types.TUserPresentBox), global::Spy.Present.ResponseGetReceivedList.Types.TUserPresentBox.Parser, new[]{ "PresentBoxId", "UserId", "MessageId", "ResourceType", "ResourceId", "ResourceValueId", "Amount", "LimitedAt", "CreatedAt", "ReceivedAt", "IsResourceReplace", "Message" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Present.RequestReceive), global::Spy.Present.RequestReceive.Parser, new[]{ "PresentBoxId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Present.ResponseReceive), global::Spy.Present.ResponseReceive.Parser, new[]{ "UpdateResourceResult" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Present.RequestReceiveAll), global::Spy.Present.RequestReceiveAll.Parser, new[]{ "PresentBoxIdList" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Present.ResponseReceiveAll), global::Spy.Present.ResponseReceiveAll.Parser, new[]{ "PresentBoxIdList", "UpdateResourceResult" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
