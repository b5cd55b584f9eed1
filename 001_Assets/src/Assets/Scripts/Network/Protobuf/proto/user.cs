/*
 * Builds the descriptor for the user protobuf schema once, in the static constructor, and exposes
 * it through Descriptor. The schema bytes come from base64 text that is concatenated and then
 * decoded. FileDescriptor.FromGeneratedCode receives them with the common file's descriptor as its
 * sole dependency, so CommonReflection is initialised first. The GeneratedClrTypeInfo array binds
 * each message type to its CLR class, parser and property names, matched by position, so its order
 * must follow the message order in the schema.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Spy.User {

  /// <summary>Holder for reflection information generated from user.proto</summary>
  public static class UserReflection {
    #region Descriptor
    /// <summary>File descriptor for user.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Never null once read, because the static constructor finishes before any static member is
      // accessed.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The CLR runs this exactly once, on first use of the class, and blocks other threads until it
    /// completes.
    /// </summary>
    static UserReflection() {
      // A malformed base64 piece would throw here, making the type fail to initialise and every
      // later access to Descriptor throw TypeInitializationException.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Cgp1c2VyLnByb3RvEghTcHkuVXNlchoMY29tbW9uLnByb3RvIi4KGlJlcXVl",
            "c3RTZXRSZWxhdGlvblBhc3N3b3JkEhAKCHBhc3N3b3JkGAEgASgJIh0KG1Jl",
            "c3BvbnNlU2V0UmVsYXRpb25QYXNzd29yZCIuChpSZXF1ZXN0U2V0VHJhbnNm",
            "ZXJQYXNzd29yZBIQCghwYXNzd29yZBgBIAEoCSIdChtSZXNwb25zZVNldFRy",
            "YW5zZmVyUGFzc3dvcmQiIQoRUmVxdWVzdENoYW5nZU5hbWUSDAoEbmFtZRgB",
            "IAEoCSI3ChJSZXNwb25zZUNoYW5nZU5hbWUSIQoGdF91c2VyGAEgASgLMhEu",
            "U3B5LkNvbW1vbi5UVXNlciInChRSZXF1ZXN0Q2hhbmdlQ29tbWVudBIPCgdj",
            "b21tZW50GAEgASgJIjoKFVJlc3BvbnNlQ2hhbmdlQ29tbWVudBIhCgZ0X3Vz",
            "ZXIYASABKAsyES5TcHkuQ29tbW9uLlRVc2VyIioKF1JlcXVlc3RDaGFuZ2VG",
            "cmllbmRVbml0Eg8KB3VuaXRfaWQYASABKAUiPQoYUmVzcG9uc2VDaGFuZ2VG",
            "cmllbmRVbml0EiEKBnRfdXNlchgBIAEoCzIRLlNweS5Db21tb24uVFVzZXIi",
            "LAoZUmVxdWVzdENoYW5nZUhvbWVVbml0TWFpbhIPCgd1bml0X2lkGAEgASgF",
            "Ij8KGlJlc3BvbnNlQ2hhbmdlSG9tZVVuaXRNYWluEiEKBnRfdXNlchgBIAEo",
            "CzIRLlNweS5Db21tb24uVFVzZXIiKwoYUmVxdWVzdENoYW5nZUhvbWVVbml0",
            "U3ViEg8KB3VuaXRfaWQYASABKAUiPgoZUmVzcG9uc2VDaGFuZ2VIb21lVW5p",
            "dFN1YhIhCgZ0X3VzZXIYASABKAsyES5TcHkuQ29tbW9uLlRVc2VyIiwKE1Jl",
            "cXVlc3RDaGFuZ2VIb21lQmcSFQoNYmFja2dyb3VuZF9pZBgBIAEoBSI5ChRS",
            "ZXNwb25zZUNoYW5nZUhvbWVCZxIhCgZ0X3VzZXIYASABKAsyES5TcHkuQ29t",
            "bW9uLlRVc2VyIhoKGFJlcXVlc3RHZXRTdGFtaW5hUmVjb3ZlciJeChlSZXNw",
            "b25zZUdldFN0YW1pbmFSZWNvdmVyEg0KBWNvdW50GAEgASgFEhwKFG5lZWRf",
            "Y3J5c3RhbF9jdXJyZW50GAIgASgFEhQKDG5lZWRfY3J5c3RhbBgDIAEoBSIX",
            "ChVSZXF1ZXN0U3RhbWluYVJlY292ZXIiegoWUmVzcG9uc2VTdGFtaW5hUmVj",
            "b3ZlchIuCg10X3VzZXJfd29ya2VyGAEgASgLMhcuU3B5LkNvbW1vbi5UVXNl",
            "cldvcmtlchIwCg50X3VzZXJfY3J5c3RhbBgCIAEoCzIYLlNweS5Db21tb24u",
            "VFVzZXJDcnlzdGFsYgZwcm90bzM="));
      // Each GeneratedClrTypeInfo entry takes the class, its parser, its property names, then
      // oneof names, nested enums and nested types (all null here). Messages without fields pass
      // null for names, and names must match the classes' real property names because reflection
      // looks them up by name.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Spy.Common.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.RequestSetRelationPassword), global::Spy.User.RequestSetRelationPassword.Parser, new[]{ "Password" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.ResponseSetRelationPassword), global::Spy.User.ResponseSetRelationPassword.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.RequestSetTransferPassword), global::Spy.User.RequestSetTransferPassword.Parser, new[]{ "Password" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.ResponseSetTransferPassword), global::Spy.User.ResponseSetTransferPassword.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.RequestChangeName), global::Spy.User.RequestChangeName.Parser, new[]{ "Name" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.ResponseChangeName), global::Spy.User.ResponseChangeName.Parser, new[]{ "TUser" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.RequestChangeComment), global::Spy.User.RequestChangeComment.Parser, new[]{ "Comment" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.ResponseChangeComment), global::Spy.User.ResponseChangeComment.Parser, new[]{ "TUser" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.RequestChangeFriendUnit), global::Spy.User.RequestChangeFriendUnit.Parser, new[]{ "UnitId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.ResponseChangeFriendUnit), global::Spy.User.ResponseChangeFriendUnit.Parser, new[]{ "TUser" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.RequestChangeHomeUnitMain), global::Spy.User.RequestChangeHomeUnitMain.Parser, new[]{ "UnitId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.ResponseChangeHomeUnitMain), global::Spy.User.ResponseChangeHomeUnitMain.Parser, new[]{ "TUser" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.RequestChangeHomeUnitSub), global::Spy.User.RequestChangeHomeUnitSub.Parser, new[]{ "UnitId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.ResponseChangeHomeUnitSub), global::Spy.User.ResponseChangeHomeUnitSub.Parser, new[]{ "TUser" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.RequestChangeHomeBg), global::Spy.User.RequestChangeHomeBg.Parser, new[]{ "BackgroundId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.ResponseChangeHomeBg), global::Spy.User.ResponseChangeHomeBg.Parser, new[]{ "TUser" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.RequestGetStaminaRecover), global::Spy.User.RequestGetStaminaRecover.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.ResponseGetStaminaRecover), global::Spy.User.ResponseGetStaminaRecover.Parser, new[]{ "Count", "NeedCrystalCurrent", "NeedCrystal" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.RequestStaminaRecover), global::Spy.User.RequestStaminaRecover.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.User.ResponseStaminaRecover), global::Spy.User.ResponseStaminaRecover.Parser, new[]{ "TUserWorker", "TUserCrystal" }, null, null, null)
          }));
    }
    #endregion
  }
}
