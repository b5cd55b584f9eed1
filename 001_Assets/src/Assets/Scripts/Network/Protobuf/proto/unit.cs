/*
 * Defines three protobuf message classes for unit requests and responses. The first is an evolve
 * response holding an optional nested UpdateResourceResult. The second is an avatar-change request
 * with two int fields, and the third is an avatar-change response holding a repeated list of
 * TUserUnit. Every class follows the same cycle: Parser creates an empty instance and fills it
 * through MergeFrom(CodedInputStream), WriteTo emits only fields that differ from their proto3
 * default, and CalculateSize must count exactly the bytes WriteTo writes. Tags a class does not
 * recognise are kept in _unknownFields, so WriteTo writes them back out.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace Spy.Unit {
  /// <summary>
  /// レスポンス ユニット進化
  /// </summary>
  public sealed class ResponseEvolve : pb::IMessage<ResponseEvolve> {
    /// <summary>
    /// The factory creates a fresh empty message for each parse, so parsed instances never share
    /// field state.
    /// </summary>
    private static readonly pb::MessageParser<ResponseEvolve> _parser = new pb::MessageParser<ResponseEvolve>(() => new ResponseEvolve());
    /// <summary>
    /// Stays null until an unrecognised tag is read or merged in, and every null check below treats
    /// that as "nothing extra".
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<ResponseEvolve> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 3 binds this class to the fourth message type in the unit file descriptor, so
      // reordering messages there would point it at the wrong schema.
      get { return global::Spy.Unit.UnitReflection.Descriptor.MessageTypes[3]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ResponseEvolve() {
    }

    public ResponseEvolve(ResponseEvolve other) : this() {
      // A null source stays null here, which keeps the copy's field unset as well.
      updateResourceResult_ = other.updateResourceResult_ != null ? other.updateResourceResult_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public ResponseEvolve Clone() {
      return new ResponseEvolve(this);
    }

    /// <summary>Field number for the "update_resource_result" field.</summary>
    public const int UpdateResourceResultFieldNumber = 5;
    /// <summary>
    /// Null means the field is absent, and WriteTo, CalculateSize and GetHashCode all skip it in
    /// that case.
    /// </summary>
    private global::Spy.Common.UpdateResourceResult updateResourceResult_;
    /// <summary>
    /// 進化素材が不足する場合はマスタデータのハッシュ値と各バージョンが現在のデータと異なる可能性があるためTUpdateResourceResultを変更したレスポンスを返す
    /// </summary>
    public global::Spy.Common.UpdateResourceResult UpdateResourceResult {
      get { return updateResourceResult_; }
      set {
        updateResourceResult_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as ResponseEvolve);
    }

    public bool Equals(ResponseEvolve other) {
      // A null argument is never equal, including when the other Equals overload passes a failed
      // cast of a different type.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals treats two unset nested messages as equal, and unknown fields are compared
      // next, so messages differing only in unrecognised data are unequal.
      if (!object.Equals(UpdateResourceResult, other.UpdateResourceResult)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // The hash starts at 1 and XORs in each set part, so messages that are equal under Equals
      // give the same hash.
      if (updateResourceResult_ != null) hash ^= UpdateResourceResult.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (updateResourceResult_ != null) {
        // 42 is (field number 5 << 3) | wire type 2 (length-delimited), that is 5*8+2, and it must
        // match case 42 in MergeFrom.
        output.WriteRawTag(42);
        output.WriteMessage(UpdateResourceResult);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (updateResourceResult_ != null) {
        // One byte covers tag 42, and ComputeMessageSize adds the length prefix plus the nested
        // body, so a 3-byte body gives 1+1+3 = 5.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UpdateResourceResult);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(ResponseEvolve other) {
      if (other == null) {
        return;
      }
      if (other.updateResourceResult_ != null) {
        // If this side already has a nested message, the other's fields are merged into it rather
        // than replacing it.
        if (updateResourceResult_ == null) {
          updateResourceResult_ = new global::Spy.Common.UpdateResourceResult();
        }
        UpdateResourceResult.MergeFrom(other.UpdateResourceResult);
      }
      // The two unknown sets are combined, and the result stays null only when both sides are
      // null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Consumes the unknown field's value so parsing can continue, and stores it for
            // re-emission.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 42: {
            if (updateResourceResult_ == null) {
              updateResourceResult_ = new global::Spy.Common.UpdateResourceResult();
            }
            // ReadMessage reads a length prefix and merges into the existing instance, so repeated
            // occurrences of tag 42 accumulate instead of overwriting.
            input.ReadMessage(updateResourceResult_);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// リクエスト ユニット着せ替え
  /// </summary>
  public sealed class RequestChangeAvatar : pb::IMessage<RequestChangeAvatar> {
    private static readonly pb::MessageParser<RequestChangeAvatar> _parser = new pb::MessageParser<RequestChangeAvatar>(() => new RequestChangeAvatar());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<RequestChangeAvatar> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Spy.Unit.UnitReflection.Descriptor.MessageTypes[4]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public RequestChangeAvatar() {
    }

    public RequestChangeAvatar(RequestChangeAvatar other) : this() {
      // Both fields are ints, so the copy shares nothing with the source except the cloned unknown
      // set.
      unitId_ = other.unitId_;
      rarity_ = other.rarity_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public RequestChangeAvatar Clone() {
      return new RequestChangeAvatar(this);
    }

    /// <summary>Field number for the "unit_id" field.</summary>
    public const int UnitIdFieldNumber = 1;
    private int unitId_;
    /// <summary>
    /// 着せ替えするユニットのID
    /// </summary>
    public int UnitId {
      get { return unitId_; }
      set {
        unitId_ = value;
      }
    }

    /// <summary>Field number for the "rarity" field.</summary>
    public const int RarityFieldNumber = 2;
    private int rarity_;
    /// <summary>
    /// 着せ替えしたいレアリティ
    /// </summary>
    public int Rarity {
      get { return rarity_; }
      set {
        rarity_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as RequestChangeAvatar);
    }

    public bool Equals(RequestChangeAvatar other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (UnitId != other.UnitId) return false;
      if (Rarity != other.Rarity) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Zero fields are skipped, matching WriteTo, where 0 is the proto3 default and is not sent.
      if (UnitId != 0) hash ^= UnitId.GetHashCode();
      if (Rarity != 0) hash ^= Rarity.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // A UnitId of 0 is never written, so a receiver cannot tell it from an absent field.
      if (UnitId != 0) {
        // Tag 8 is field 1 with wire type 0 (varint), and tag 16 below is field 2 with the same
        // wire type.
        output.WriteRawTag(8);
        output.WriteInt32(UnitId);
      }
      if (Rarity != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(Rarity);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (UnitId != 0) {
        // For example, UnitId 300 needs a 2-byte varint plus the 1-byte tag, giving 3, while a
        // negative value takes 10 varint bytes plus the tag.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(UnitId);
      }
      if (Rarity != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Rarity);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(RequestChangeAvatar other) {
      if (other == null) {
        return;
      }
      // Only non-zero values overwrite, so merging can never reset a field back to 0.
      if (other.UnitId != 0) {
        UnitId = other.UnitId;
      }
      if (other.Rarity != 0) {
        Rarity = other.Rarity;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // If the same tag appears twice, the later value wins.
            UnitId = input.ReadInt32();
            break;
          }
          case 16: {
            Rarity = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// レスポンス ユニット着せ替え
  /// </summary>
  public sealed class ResponseChangeAvatar : pb::IMessage<ResponseChangeAvatar> {
    private static readonly pb::MessageParser<ResponseChangeAvatar> _parser = new pb::MessageParser<ResponseChangeAvatar>(() => new ResponseChangeAvatar());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<ResponseChangeAvatar> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Spy.Unit.UnitReflection.Descriptor.MessageTypes[5]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ResponseChangeAvatar() {
    }

    public ResponseChangeAvatar(ResponseChangeAvatar other) : this() {
      // The list itself is cloned so that adding or removing items on the copy leaves the source's
      // list unchanged.
      tUserUnitList_ = other.tUserUnitList_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public ResponseChangeAvatar Clone() {
      return new ResponseChangeAvatar(this);
    }

    /// <summary>Field number for the "t_user_unit_list" field.</summary>
    public const int TUserUnitListFieldNumber = 1;
    private static readonly pb::FieldCodec<global::Spy.Common.TUserUnit> _repeated_tUserUnitList_codec
        = pb::FieldCodec.ForMessage(10, global::Spy.Common.TUserUnit.Parser);
    /// <summary>
    /// The field is readonly and the property has no setter, so the list is never null and callers
    /// change its contents rather than replace it.
    /// </summary>
    private readonly pbc::RepeatedField<global::Spy.Common.TUserUnit> tUserUnitList_ = new pbc::RepeatedField<global::Spy.Common.TUserUnit>();
    /// <summary>
    /// 着せ替えしたユニット
    /// </summary>
    public pbc::RepeatedField<global::Spy.Common.TUserUnit> TUserUnitList {
      get { return tUserUnitList_; }
    }

    public override bool Equals(object other) {
      return Equals(other as ResponseChangeAvatar);
    }

    public bool Equals(ResponseChangeAvatar other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // RepeatedField equality compares elements in order, so the same units in a different order
      // are unequal.
      if(!tUserUnitList_.Equals(other.tUserUnitList_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // The list hash is always mixed in because the list is never null, and even an empty list
      // contributes.
      hash ^= tUserUnitList_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // Each element is written as its own tag-10 record, and an empty list writes nothing.
      tUserUnitList_.WriteTo(output, _repeated_tUserUnitList_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      size += tUserUnitList_.CalculateSize(_repeated_tUserUnitList_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(ResponseChangeAvatar other) {
      if (other == null) {
        return;
      }
      // Appends the other's entries after the existing ones, so merging the same message twice
      // duplicates the units.
      tUserUnitList_.Add(other.tUserUnitList_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // Each tag-10 occurrence parses one TUserUnit and appends it to the list.
            tUserUnitList_.AddEntriesFrom(input, _repeated_tUserUnitList_codec);
            break;
          }
        }
      }
    }

  }

}
