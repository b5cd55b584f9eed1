/*
 * Defines the weapon protocol's descriptor holder and the equip request message, built on
 * Google.Protobuf. WeaponReflection decodes an embedded binary descriptor once, links it to the
 * common descriptor it depends on, and maps each message type to its CLR class, parser and
 * property names. RequestEquip carries two int32 values. It serializes through WriteTo and
 * CalculateSize, parses through MergeFrom(CodedInputStream), and looks up its metadata through
 * WeaponReflection.Descriptor, so the holder's type list must stay in step with the message
 * classes.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Spy.Weapon {

  /// <summary>Holder for reflection information generated from weapon.proto</summary>
  public static class WeaponReflection {

    #region Descriptor
    /// <summary>File descriptor for weapon.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Set only by the static constructor, so every read of Descriptor sees the fully linked
    /// descriptor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first access to Descriptor; a malformed Base64 payload or a failing
    /// dependency surfaces here as a type initializer exception.
    /// </summary>
    static WeaponReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Cgx3ZWFwb24ucHJvdG8SClNweS5XZWFwb24aDGNvbW1vbi5wcm90byI3CgxS",
            "ZXF1ZXN0RXF1aXASDwoHdW5pdF9pZBgBIAEoBRIWCg51c2VyX3dlYXBvbl9p",
            "ZBgCIAEoBSLLAQoNUmVzcG9uc2VFcXVpcBI8Chd0X3VzZXJfdW5pdF93ZWFw",
            "b25fbGlzdBgBIAMoCzIbLlNweS5Db21tb24uVFVzZXJVbml0V2VhcG9uEjcK",
            "DGRlbGV0ZWRfbGlzdBgCIAMoCzIhLlNweS5XZWFwb24uUmVzcG9uc2VFcXVp",
            "cC5EZWxldGVkGkMKB0RlbGV0ZWQSDwoHdXNlcl9pZBgBIAEoBRIPCgd1bml0",
            "X2lkGAIgASgFEhYKDnVzZXJfd2VhcG9uX2lkGAMgASgFImQKC1JlcXVlc3RT",
            "ZWxsEjMKC3dlYXBvbl9saXN0GAEgAygLMh4uU3B5LldlYXBvbi5SZXF1ZXN0",
            "U2VsbC5XZWFwb24aIAoGV2VhcG9uEhYKDnVzZXJfd2VhcG9uX2lkGAEgASgF",
            "IugBCgxSZXNwb25zZVNlbGwSIQoGdF91c2VyGAEgASgLMhEuU3B5LkNvbW1v",
            "bi5UVXNlchIzChJ0X3VzZXJfd2VhcG9uX2xpc3QYAiADKAsyFy5TcHkuQ29t",
            "bW9uLlRVc2VyV2VhcG9uEj4KGHRfdXNlcl93ZWFwb25fc2tpbGxfbGlzdBgD",
            "IAMoCzIcLlNweS5Db21tb24uVFVzZXJXZWFwb25Ta2lsbBJAChl0X3VzZXJf",
            "d2VhcG9uX3N0YXR1c19saXN0GAQgAygLMh0uU3B5LkNvbW1vbi5UVXNlcldl",
            "YXBvblN0YXR1cyJyCgtSZXF1ZXN0TG9jaxIzCgt3ZWFwb25fbGlzdBgBIAMo",
            "CzIeLlNweS5XZWFwb24uUmVxdWVzdExvY2suV2VhcG9uEgwKBGZsYWcYAiAB",
            "KAUaIAoGV2VhcG9uEhYKDnVzZXJfd2VhcG9uX2lkGAEgASgFIkMKDFJlc3Bv",
            "bnNlTG9jaxIzChJ0X3VzZXJfd2VhcG9uX2xpc3QYASADKAsyFy5TcHkuQ29t",
            "bW9uLlRVc2VyV2VhcG9uYgZwcm90bzM="));
      // The Spy.Common descriptor is passed as a dependency because weapon messages refer to
      // common types. The order of the type info entries follows the message order in the payload,
      // which is why RequestEquip.Descriptor can read index 0; nested types such as Deleted and
      // Weapon are listed under their parent.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Spy.Common.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Weapon.RequestEquip), global::Spy.Weapon.RequestEquip.Parser, new[]{ "UnitId", "UserWeaponId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Weapon.ResponseEquip), global::Spy.Weapon.ResponseEquip.Parser, new[]{ "TUserUnitWeaponList", "DeletedList" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Weapon.ResponseEquip.Types.Deleted), global::Spy.Weapon.ResponseEquip.Types.Deleted.Parser, new[]{ "UserId", "UnitId", "UserWeaponId" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Weapon.RequestSell), global::Spy.Weapon.RequestSell.Parser, new[]{ "WeaponList" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Weapon.RequestSell.Types.Weapon), global::Spy.Weapon.RequestSell.Types.Weapon.Parser, new[]{ "UserWeaponId" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Weapon.ResponseSell), global::Spy.Weapon.ResponseSell.Parser, new[]{ "TUser", "TUserWeaponList", "TUserWeaponSkillList", "TUserWeaponStatusList" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Weapon.RequestLock), global::Spy.Weapon.RequestLock.Parser, new[]{ "WeaponList", "Flag" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Weapon.RequestLock.Types.Weapon), global::Spy.Weapon.RequestLock.Types.Weapon.Parser, new[]{ "UserWeaponId" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Spy.Weapon.ResponseLock), global::Spy.Weapon.ResponseLock.Parser, new[]{ "TUserWeaponList" }, null, null, null)
          }));
    }
    #endregion

  }
  #region Messages
  //装備変更
  /// <summary>
  ///装備変更
  /// </summary>
  public sealed class RequestEquip : pb::IMessage<RequestEquip> {
    /// <summary>
    /// The factory creates a fresh RequestEquip for each parse, so parsed messages never share
    /// state.
    /// </summary>
    private static readonly pb::MessageParser<RequestEquip> _parser = new pb::MessageParser<RequestEquip>(() => new RequestEquip());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RequestEquip() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RequestEquip(RequestEquip other) : this() {
      // Both ints are copied by value, and the unknown-field set is cloned so the copy does not
      // share that set with the source.
      unitId_ = other.unitId_;
      userWeaponId_ = other.userWeaponId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<RequestEquip> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 is the first type registered in WeaponReflection, the entry for RequestEquip.
      get { return global::Spy.Weapon.WeaponReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RequestEquip Clone() {
      return new RequestEquip(this);
    }

    /// <summary>Field number for the "unit_id" field.</summary>
    public const int UnitIdFieldNumber = 1;
    /// <summary>
    /// Zero is both the default and the "not set" state; WriteTo omits it and MergeFrom never
    /// copies it.
    /// </summary>
    private int unitId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int UnitId {
      get { return unitId_; }
      set {
        unitId_ = value;
      }
    }

    /// <summary>Field number for the "user_weapon_id" field.</summary>
    public const int UserWeaponIdFieldNumber = 2;
    private int userWeaponId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int UserWeaponId {
      get { return userWeaponId_; }
      set {
        userWeaponId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as RequestEquip);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(RequestEquip other) {
      // A null argument, including a non-RequestEquip passed through Equals(object), yields false.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (UnitId != other.UnitId) return false;
      if (UserWeaponId != other.UserWeaponId) return false;
      // The static object.Equals treats two null unknown-field sets as equal, so messages that
      // never saw unknown tags compare by their two ints alone.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Zero fields are skipped so that a default message and an explicitly zeroed one hash the
      // same, matching Equals.
      int hash = 1;
      if (UnitId != 0) hash ^= UnitId.GetHashCode();
      if (UserWeaponId != 0) hash ^= UserWeaponId.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (UnitId != 0) {
        // Tag 8 is (field 1 << 3) | wire type 0 (varint).
        output.WriteRawTag(8);
        output.WriteInt32(UnitId);
      }
      if (UserWeaponId != 0) {
        // Tag 16 is (field 2 << 3) | wire type 0.
        output.WriteRawTag(16);
        output.WriteInt32(UserWeaponId);
      }
      if (_unknownFields != null) {
        // Unknown fields are re-emitted after the known ones, so data from a newer schema survives
        // a parse-and-write round trip.
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (UnitId != 0) {
        // One byte for the tag plus the varint length. For example, UnitId = 300 needs 2 varint
        // bytes, giving 3; a negative value is sign-extended and takes 10 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(UnitId);
      }
      if (UserWeaponId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(UserWeaponId);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(RequestEquip other) {
      if (other == null) {
        return;
      }
      // A zero in other cannot overwrite a non-zero value here, so merging can set fields but
      // never clear them back to 0.
      if (other.UnitId != 0) {
        UnitId = other.UnitId;
      }
      if (other.UserWeaponId != 0) {
        UserWeaponId = other.UserWeaponId;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop. If a tag repeats, the last
      // value read wins.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognized tags are kept rather than dropped, so WriteTo can pass them through
            // unchanged.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            UnitId = input.ReadInt32();
            break;
          }
          case 16: {
            UserWeaponId = input.ReadInt32();
            break;
          }
        }
      }
    }
  }
}

#endregion


#endregion Designer generated code
