/*
 * Holds the reply message for a stamina recovery request, with two optional sub-messages, a worker
 * record and a crystal record. A null reference means the field is absent. WriteTo and
 * CalculateSize skip absent fields, and both merge paths create an empty sub-message before
 * merging into it. Metadata comes from the user protocol's descriptor by index, and unknown tags
 * are carried through from parsing to writing.
 */
using System;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
namespace Spy.User {
  /// <summary>
  ///スタミナ回復を取得
  /// </summary>
  public sealed class ResponseStaminaRecover : pb::IMessage<ResponseStaminaRecover> {
    private static readonly pb::MessageParser<ResponseStaminaRecover> _parser = new pb::MessageParser<ResponseStaminaRecover>(() => new ResponseStaminaRecover());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ResponseStaminaRecover() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ResponseStaminaRecover(ResponseStaminaRecover other) : this() {
      // Each present sub-message is copied through its Clone, and an absent one stays null.
      tUserWorker_ = other.tUserWorker_ != null ? other.tUserWorker_.Clone() : null;
      tUserCrystal_ = other.tUserCrystal_ != null ? other.tUserCrystal_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<ResponseStaminaRecover> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::Reflection.MessageDescriptor Descriptor {
      // Index 19 selects this message's entry in the user descriptor's type list, so the position
      // there must match this class.
      get { return global::Spy.User.UserReflection.Descriptor.MessageTypes[19]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pb::Reflection.MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ResponseStaminaRecover Clone() {
      return new ResponseStaminaRecover(this);
    }

    /// <summary>Field number for the "t_user_worker" field.</summary>
    public const int TUserWorkerFieldNumber = 1;
    /// <summary>
    /// The setter accepts null, which marks the field as absent.
    /// </summary>
    private global::Spy.Common.TUserWorker tUserWorker_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Spy.Common.TUserWorker TUserWorker {
      get { return tUserWorker_; }
      set {
        tUserWorker_ = value;
      }
    }

    /// <summary>Field number for the "t_user_crystal" field.</summary>
    public const int TUserCrystalFieldNumber = 2;
    private global::Spy.Common.TUserCrystal tUserCrystal_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Spy.Common.TUserCrystal TUserCrystal {
      get { return tUserCrystal_; }
      set {
        tUserCrystal_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as ResponseStaminaRecover);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ResponseStaminaRecover other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The sub-messages are compared by value through their own Equals; two nulls are equal.
      if (!object.Equals(TUserWorker, other.TUserWorker)) return false;
      if (!object.Equals(TUserCrystal, other.TUserCrystal)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Only present sub-messages add to the hash, mirroring Equals.
      if (tUserWorker_ != null) hash ^= TUserWorker.GetHashCode();
      if (tUserCrystal_ != null) hash ^= TUserCrystal.GetHashCode();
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
      if (tUserWorker_ != null) {
        // Tag 10 is (field 1 << 3) | wire type 2 (length-delimited); WriteMessage writes a length
        // prefix, then the body.
        output.WriteRawTag(10);
        output.WriteMessage(TUserWorker);
      }
      if (tUserCrystal_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(TUserCrystal);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (tUserWorker_ != null) {
        // The tag byte plus ComputeMessageSize, which counts the length prefix and the body. For
        // example, a 5-byte worker body gives 1 + 1 + 5 = 7.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TUserWorker);
      }
      if (tUserCrystal_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TUserCrystal);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ResponseStaminaRecover other) {
      if (other == null) {
        return;
      }
      if (other.tUserWorker_ != null) {
        // An empty instance is created first so the incoming fields are merged into it, rather
        // than the other message's reference being taken over.
        if (tUserWorker_ == null) {
          tUserWorker_ = new global::Spy.Common.TUserWorker();
        }
        TUserWorker.MergeFrom(other.TUserWorker);
      }
      if (other.tUserCrystal_ != null) {
        if (tUserCrystal_ == null) {
          tUserCrystal_ = new global::Spy.Common.TUserCrystal();
        }
        TUserCrystal.MergeFrom(other.TUserCrystal);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // Data is read into the existing instance when there is one, so a repeated field 1 in
            // the stream merges into the earlier value instead of replacing it.
            if (tUserWorker_ == null) {
              tUserWorker_ = new global::Spy.Common.TUserWorker();
            }
            input.ReadMessage(tUserWorker_);
            break;
          }
          case 18: {
            // The crystal record follows the same rule under tag 18, which is (field 2 << 3) |
            // wire type 2.
            if (tUserCrystal_ == null) {
              tUserCrystal_ = new global::Spy.Common.TUserCrystal();
            }
            input.ReadMessage(tUserCrystal_);
            break;
          }
        }
      }
    }

  }
}
