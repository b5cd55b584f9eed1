/*
 * Holds the result of clearing a quest as a protobuf message. It carries drop and mission reward
 * resource lists, quest and quest-status records, a character friendly list, an archive list, four
 * flags, a friend point count, and any fields this class does not recognise. Data comes in through
 * Parser or MergeFrom(CodedInputStream), which dispatch on each wire tag and append repeated
 * entries. WriteTo and CalculateSize walk the same fields in the same order and skip default
 * values, so the two must stay in step. Clone, Equals and GetHashCode cover every field, including
 * the unknown-field set.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace Spy.Quest {

  /// <summary>
  /// クエストクリアの結果を返す型
  /// </summary>
  public sealed class ResponseClear : pb::IMessage<ResponseClear> {
    /// <summary>
    /// The factory gives the parser a new empty instance for each parse, which is then filled by
    /// MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<ResponseClear> _parser = new pb::MessageParser<ResponseClear>(() => new ResponseClear());
    /// <summary>
    /// Keeps tags that MergeFrom(CodedInputStream) does not match, so WriteTo can write them back
    /// out; it stays null until an unknown tag is read or merged in.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ResponseClear() {
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ResponseClear(ResponseClear other) : this() {
      // Repeated fields and sub-messages are cloned so the copy shares no mutable state with the
      // source. A null sub-message stays null rather than becoming an empty one, so the copy's
      // WriteTo output and equality match the source.
      dropList_ = other.dropList_.Clone();
      missionCompleteRewardList_ = other.missionCompleteRewardList_.Clone();
      tUserQuest_ = other.tUserQuest_ != null ? other.tUserQuest_.Clone() : null;
      tUserQuestStatus_ = other.tUserQuestStatus_ != null ? other.tUserQuestStatus_.Clone() : null;
      tUserCharacterFriendlyList_ = other.tUserCharacterFriendlyList_.Clone();
      isUnlockSpyFrame_ = other.isUnlockSpyFrame_;
      updateResourceResult_ = other.updateResourceResult_ != null ? other.updateResourceResult_.Clone() : null;
      friendPoint_ = other.friendPoint_;
      isFriend_ = other.isFriend_;
      isInvited_ = other.isInvited_;
      isInvite_ = other.isInvite_;
      tUserArchiveList_ = other.tUserArchiveList_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<ResponseClear> Parser { get { return _parser; } }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Index 3 must match this message's position among the message types in QuestReflection's
      // descriptor.
      get { return global::Spy.Quest.QuestReflection.Descriptor.MessageTypes[3]; }
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ResponseClear Clone() {
      return new ResponseClear(this);
    }
    
    /// <summary>Field number for the "DropList" field.</summary>
    public const int DropListFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field 2 shifted left three bits (16) plus wire type 2 (length-delimited), so each
    /// Resource is written as its own tagged, length-prefixed entry.
    /// </summary>
    private static readonly pb::FieldCodec<global::Spy.Common.Resource> _repeated_dropList_codec
        = pb::FieldCodec.ForMessage(18, global::Spy.Common.Resource.Parser);
    private readonly pbc::RepeatedField<global::Spy.Common.Resource> dropList_ = new pbc::RepeatedField<global::Spy.Common.Resource>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<global::Spy.Common.Resource> DropList {
      get { return dropList_; }
    }
    
    /// <summary>Field number for the "MissionCompleteRewardList" field.</summary>
    public const int MissionCompleteRewardListFieldNumber = 3;
    /// <summary>
    /// Tag 26 is 3 &lt;&lt; 3 | 2, the same length-delimited encoding, used for mission rewards.
    /// </summary>
    private static readonly pb::FieldCodec<global::Spy.Common.Resource> _repeated_missionCompleteRewardList_codec
        = pb::FieldCodec.ForMessage(26, global::Spy.Common.Resource.Parser);
    private readonly pbc::RepeatedField<global::Spy.Common.Resource> missionCompleteRewardList_ = new pbc::RepeatedField<global::Spy.Common.Resource>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<global::Spy.Common.Resource> MissionCompleteRewardList {
      get { return missionCompleteRewardList_; }
    }
    
    /// <summary>Field number for the "TUserQuest" field.</summary>
    public const int TUserQuestFieldNumber = 5;
    /// <summary>
    /// Null means absent: WriteTo and CalculateSize skip the field, and both MergeFrom overloads
    /// create an instance on first use.
    /// </summary>
    private global::Spy.Common.TUserQuest tUserQuest_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Spy.Common.TUserQuest TUserQuest {
      get { return tUserQuest_; }
      set {
        tUserQuest_ = value;
      }
    }
    
    /// <summary>Field number for the "TUserQuestStatus" field.</summary>
    public const int TUserQuestStatusFieldNumber = 6;
    private global::Spy.Common.TUserQuestStatus tUserQuestStatus_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Spy.Common.TUserQuestStatus TUserQuestStatus {
      get { return tUserQuestStatus_; }
      set {
        tUserQuestStatus_ = value;
      }
    }
    
    /// <summary>Field number for the "TUserCharacterFriendlyList" field.</summary>
    public const int TUserCharacterFriendlyListFieldNumber = 7;
    /// <summary>
    /// Tag 58 is 7 &lt;&lt; 3 | 2, with one length-delimited entry per friendly record.
    /// </summary>
    private static readonly pb::FieldCodec<global::Spy.Common.TUserCharacterFriendly> _repeated_tUserCharacterFriendlyList_codec
        = pb::FieldCodec.ForMessage(58, global::Spy.Common.TUserCharacterFriendly.Parser);
    private readonly pbc::RepeatedField<global::Spy.Common.TUserCharacterFriendly> tUserCharacterFriendlyList_ = new pbc::RepeatedField<global::Spy.Common.TUserCharacterFriendly>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<global::Spy.Common.TUserCharacterFriendly> TUserCharacterFriendlyList {
      get { return tUserCharacterFriendlyList_; }
    }
    
    /// <summary>Field number for the "IsUnlockSpyFrame" field.</summary>
    public const int IsUnlockSpyFrameFieldNumber = 8;
    /// <summary>
    /// A false value is never written, so after parsing, an explicit false and a missing field
    /// cannot be told apart.
    /// </summary>
    private bool isUnlockSpyFrame_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool IsUnlockSpyFrame {
      get { return isUnlockSpyFrame_; }
      set {
        isUnlockSpyFrame_ = value;
      }
    }
    
    /// <summary>Field number for the "UpdateResourceResult" field.</summary>
    public const int UpdateResourceResultFieldNumber = 9;
    private global::Spy.Common.UpdateResourceResult updateResourceResult_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Spy.Common.UpdateResourceResult UpdateResourceResult {
      get { return updateResourceResult_; }
      set {
        updateResourceResult_ = value;
      }
    }
    
    /// <summary>Field number for the "FriendPoint" field.</summary>
    public const int FriendPointFieldNumber = 10;
    /// <summary>
    /// A value of 0 is not written. A negative value is sign-extended to a ten-byte varint on the
    /// wire.
    /// </summary>
    private int friendPoint_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int FriendPoint {
      get { return friendPoint_; }
      set {
        friendPoint_ = value;
      }
    }
    
    /// <summary>Field number for the "IsFriend" field.</summary>
    public const int IsFriendFieldNumber = 11;
    private bool isFriend_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool IsFriend {
      get { return isFriend_; }
      set {
        isFriend_ = value;
      }
    }
    
    /// <summary>Field number for the "IsInvited" field.</summary>
    public const int IsInvitedFieldNumber = 12;
    private bool isInvited_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool IsInvited {
      get { return isInvited_; }
      set {
        isInvited_ = value;
      }
    }
    
    /// <summary>Field number for the "IsInvite" field.</summary>
    public const int IsInviteFieldNumber = 13;
    private bool isInvite_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool IsInvite {
      get { return isInvite_; }
      set {
        isInvite_ = value;
      }
    }
    
    /// <summary>Field number for the "TUserArchiveList" field.</summary>
    public const int TUserArchiveListFieldNumber = 14;
    /// <summary>
    /// Tag 114 is 14 &lt;&lt; 3 | 2; it is below 128, so it still fits in a single byte.
    /// </summary>
    private static readonly pb::FieldCodec<global::Spy.Common.TUserArchive> _repeated_tUserArchiveList_codec
        = pb::FieldCodec.ForMessage(114, global::Spy.Common.TUserArchive.Parser);
    private readonly pbc::RepeatedField<global::Spy.Common.TUserArchive> tUserArchiveList_ = new pbc::RepeatedField<global::Spy.Common.TUserArchive>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<global::Spy.Common.TUserArchive> TUserArchiveList {
      get { return tUserArchiveList_; }
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      // The as-cast gives null for any other type, and the typed Equals then returns false.
      return Equals(other as ResponseClear);
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(ResponseClear other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Repeated fields compare element by element in order. Sub-messages use object.Equals, so
      // two nulls match, but a null and an empty message do not.
      if(!dropList_.Equals(other.dropList_)) return false;
      if(!missionCompleteRewardList_.Equals(other.missionCompleteRewardList_)) return false;
      if (!object.Equals(TUserQuest, other.TUserQuest)) return false;
      if (!object.Equals(TUserQuestStatus, other.TUserQuestStatus)) return false;
      if(!tUserCharacterFriendlyList_.Equals(other.tUserCharacterFriendlyList_)) return false;
      if (IsUnlockSpyFrame != other.IsUnlockSpyFrame) return false;
      if (!object.Equals(UpdateResourceResult, other.UpdateResourceResult)) return false;
      if (FriendPoint != other.FriendPoint) return false;
      if (IsFriend != other.IsFriend) return false;
      if (IsInvited != other.IsInvited) return false;
      if (IsInvite != other.IsInvite) return false;
      if(!tUserArchiveList_.Equals(other.tUserArchiveList_)) return false;
      // Unknown fields are compared too, so two messages that differ only in unrecognised data are
      // not equal.
      return Equals(_unknownFields, other._unknownFields);
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      // XORs per-field hashes and skips scalars at their default value, the same fields WriteTo
      // omits, so equal messages produce equal hashes.
      int hash = 1;
      hash ^= dropList_.GetHashCode();
      hash ^= missionCompleteRewardList_.GetHashCode();
      if (tUserQuest_ != null) hash ^= TUserQuest.GetHashCode();
      if (tUserQuestStatus_ != null) hash ^= TUserQuestStatus.GetHashCode();
      hash ^= tUserCharacterFriendlyList_.GetHashCode();
      if (IsUnlockSpyFrame != false) hash ^= IsUnlockSpyFrame.GetHashCode();
      if (updateResourceResult_ != null) hash ^= UpdateResourceResult.GetHashCode();
      if (FriendPoint != 0) hash ^= FriendPoint.GetHashCode();
      if (IsFriend != false) hash ^= IsFriend.GetHashCode();
      if (IsInvited != false) hash ^= IsInvited.GetHashCode();
      if (IsInvite != false) hash ^= IsInvite.GetHashCode();
      hash ^= tUserArchiveList_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      // Produces JSON text for logs and debugging; it is not used for the wire format.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      // Fields are written in ascending field-number order. CalculateSize must count exactly the
      // same fields under the same conditions, or a length prefix written by an enclosing message
      // will be wrong.
      dropList_.WriteTo(output, _repeated_dropList_codec);
      missionCompleteRewardList_.WriteTo(output, _repeated_missionCompleteRewardList_codec);
      if (tUserQuest_ != null) {
        // Tag 42 is 5 << 3 | 2; WriteMessage writes the body length followed by the body.
        output.WriteRawTag(42);
        output.WriteMessage(TUserQuest);
      }
      if (tUserQuestStatus_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(TUserQuestStatus);
      }
      tUserCharacterFriendlyList_.WriteTo(output, _repeated_tUserCharacterFriendlyList_codec);
      if (IsUnlockSpyFrame != false) {
        // Tag 64 is 8 << 3 | 0 (varint); the bool then takes one byte.
        output.WriteRawTag(64);
        output.WriteBool(IsUnlockSpyFrame);
      }
      if (updateResourceResult_ != null) {
        output.WriteRawTag(74);
        output.WriteMessage(UpdateResourceResult);
      }
      if (FriendPoint != 0) {
        // Tag 80 is 10 << 3 | 0, followed by the varint value.
        output.WriteRawTag(80);
        output.WriteInt32(FriendPoint);
      }
      if (IsFriend != false) {
        // Tags 88, 96 and 104 are fields 11, 12 and 13 with wire type 0, each followed by a
        // one-byte bool.
        output.WriteRawTag(88);
        output.WriteBool(IsFriend);
      }
      if (IsInvited != false) {
        output.WriteRawTag(96);
        output.WriteBool(IsInvited);
      }
      if (IsInvite != false) {
        output.WriteRawTag(104);
        output.WriteBool(IsInvite);
      }
      tUserArchiveList_.WriteTo(output, _repeated_tUserArchiveList_codec);
      if (_unknownFields != null) {
        // Unknown fields are written last, after all known fields.
        _unknownFields.WriteTo(output);
      }
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      size += dropList_.CalculateSize(_repeated_dropList_codec);
      size += missionCompleteRewardList_.CalculateSize(_repeated_missionCompleteRewardList_codec);
      if (tUserQuest_ != null) {
        // Adds 1 for the single-byte tag, plus ComputeMessageSize, which includes the length
        // prefix. For example, a 10-byte TUserQuest body adds 1 + 1 + 10 = 12.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TUserQuest);
      }
      if (tUserQuestStatus_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TUserQuestStatus);
      }
      size += tUserCharacterFriendlyList_.CalculateSize(_repeated_tUserCharacterFriendlyList_codec);
      if (IsUnlockSpyFrame != false) {
        // One tag byte plus one byte for the bool varint.
        size += 1 + 1;
      }
      if (updateResourceResult_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UpdateResourceResult);
      }
      if (FriendPoint != 0) {
        // For example, FriendPoint 300 needs two varint bytes, so this adds 1 + 2 = 3.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(FriendPoint);
      }
      if (IsFriend != false) {
        size += 1 + 1;
      }
      if (IsInvited != false) {
        size += 1 + 1;
      }
      if (IsInvite != false) {
        size += 1 + 1;
      }
      size += tUserArchiveList_.CalculateSize(_repeated_tUserArchiveList_codec);
      if (_unknownFields != null) {
        // Adds the encoded size of the unknown fields, which WriteTo emits at the end.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(ResponseClear other) {
      // Merging from null leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Repeated fields append rather than replace: merging a message with 2 drops into one with 3
      // leaves 5, in the order this message's entries then other's.
      dropList_.Add(other.dropList_);
      missionCompleteRewardList_.Add(other.missionCompleteRewardList_);
      // Sub-messages merge recursively, so fields set in other overwrite this instance's values
      // while unset ones keep them. A null here is first replaced by a new instance so there is
      // something to merge into.
      if (other.tUserQuest_ != null) {
        if (tUserQuest_ == null) {
          tUserQuest_ = new global::Spy.Common.TUserQuest();
        }
        TUserQuest.MergeFrom(other.TUserQuest);
      }
      if (other.tUserQuestStatus_ != null) {
        if (tUserQuestStatus_ == null) {
          tUserQuestStatus_ = new global::Spy.Common.TUserQuestStatus();
        }
        TUserQuestStatus.MergeFrom(other.TUserQuestStatus);
      }
      tUserCharacterFriendlyList_.Add(other.tUserCharacterFriendlyList_);
      // A scalar is copied only when other holds a non-default value, so merging cannot reset a
      // true flag to false or a FriendPoint to 0.
      if (other.IsUnlockSpyFrame != false) {
        IsUnlockSpyFrame = other.IsUnlockSpyFrame;
      }
      if (other.updateResourceResult_ != null) {
        if (updateResourceResult_ == null) {
          updateResourceResult_ = new global::Spy.Common.UpdateResourceResult();
        }
        UpdateResourceResult.MergeFrom(other.UpdateResourceResult);
      }
      if (other.FriendPoint != 0) {
        FriendPoint = other.FriendPoint;
      }
      if (other.IsFriend != false) {
        IsFriend = other.IsFriend;
      }
      if (other.IsInvited != false) {
        IsInvited = other.IsInvited;
      }
      if (other.IsInvite != false) {
        IsInvite = other.IsInvite;
      }
      tUserArchiveList_.Add(other.tUserArchiveList_);
      // Combines both unknown-field sets so that data from both sides is kept.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, or at the end of the current length-limited
      // message, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          // An unrecognised tag is stored in _unknownFields instead of being dropped. This
          // includes a known field number arriving with a different wire type, such as 16 for
          // field 2.
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 18: {
            // AddEntriesFrom appends, so a list spread across several tag-18 entries ends up
            // concatenated.
            dropList_.AddEntriesFrom(input, _repeated_dropList_codec);
            break;
          }
          case 26: {
            missionCompleteRewardList_.AddEntriesFrom(input, _repeated_missionCompleteRewardList_codec);
            break;
          }
          case 42: {
            // A second occurrence of tag 42 merges into the existing instance rather than
            // replacing it.
            if (tUserQuest_ == null) {
              tUserQuest_ = new global::Spy.Common.TUserQuest();
            }
            input.ReadMessage(tUserQuest_);
            break;
          }
          case 50: {
            if (tUserQuestStatus_ == null) {
              tUserQuestStatus_ = new global::Spy.Common.TUserQuestStatus();
            }
            input.ReadMessage(tUserQuestStatus_);
            break;
          }
          case 58: {
            tUserCharacterFriendlyList_.AddEntriesFrom(input, _repeated_tUserCharacterFriendlyList_codec);
            break;
          }
          case 64: {
            // A later occurrence of a scalar tag overwrites the earlier one, so the last value
            // read wins.
            IsUnlockSpyFrame = input.ReadBool();
            break;
          }
          case 74: {
            // Same create-then-merge pattern as the other sub-messages, for tag 74 (9 << 3 | 2).
            if (updateResourceResult_ == null) {
              updateResourceResult_ = new global::Spy.Common.UpdateResourceResult();
            }
            input.ReadMessage(updateResourceResult_);
            break;
          }
          case 80: {
            // Reads a varint for field 10; any negative value arrives as the ten-byte form that
            // WriteTo produced.
            FriendPoint = input.ReadInt32();
            break;
          }
          case 88: {
            IsFriend = input.ReadBool();
            break;
          }
          case 96: {
            IsInvited = input.ReadBool();
            break;
          }
          case 104: {
            IsInvite = input.ReadBool();
            break;
          }
          case 114: {
            // Tag 114 entries are appended in the order read, like the other repeated fields.
            tUserArchiveList_.AddEntriesFrom(input, _repeated_tUserArchiveList_codec);
            break;
          }
        }
      }
    }
    
  }
  
}
