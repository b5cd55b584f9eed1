/*
 * Defines a protocol buffers message that holds an optional user board, an optional user record,
 * and two repeated lists of user items and user archives, using Google.Protobuf to clone, compare,
 * hash, size, serialize and parse it. Parsing reads tags in a loop and sends each field to its
 * backing field. Writing emits fields in field-number order with the same tags. CalculateSize must
 * match WriteTo byte for byte. Fields the parser does not recognize are kept in _unknownFields and
 * carried through copy, equality, hashing, merging and writing.
 */
#pragma warning disable 1591, 0612, 3021
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace Spy {
namespace Board {

	#region Designer generated code
	public sealed class ResponseRelease : pb::IMessage<ResponseRelease> {
		/// <summary>
		/// Shared parser whose factory builds an empty instance, which MergeFrom(CodedInputStream)
		/// then fills.
		/// </summary>
		private static readonly pb::MessageParser<ResponseRelease> _parser = new pb::MessageParser<ResponseRelease>(() => new ResponseRelease());
		private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public ResponseRelease() {
		}

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public ResponseRelease(ResponseRelease other) : this() {
			// Singular message fields are cloned only when set, so an unset field stays null in
			// the copy, while repeated fields are always cloned.
			tUserBoard_ = other.tUserBoard_ != null ? other.tUserBoard_.Clone() : null;
			tUserItemList_ = other.tUserItemList_.Clone();
			tUser_ = other.tUser_ != null ? other.tUser_.Clone() : null;
			tUserArchiveList_ = other.tUserArchiveList_.Clone();
			_unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
		}

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public static pb::MessageParser<ResponseRelease> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public static pbr::MessageDescriptor Descriptor {
			// Returns the message at index 1 of BoardReflection's file descriptor, so this index
			// must point at this message's entry.
			get { return global::Spy.Board.BoardReflection.Descriptor.MessageTypes[1]; }
		}

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		pbr::MessageDescriptor pb::IMessage.Descriptor {
			get { return Descriptor; }
		}

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public ResponseRelease Clone() {
			return new ResponseRelease(this);
		}

		/// <summary>Field number for the "tUserBoard" field.</summary>
		public const int TUserBoardFieldNumber = 1;
		private global::Spy.Common.TUserBoard tUserBoard_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public global::Spy.Common.TUserBoard TUserBoard {
			get { return tUserBoard_; }
			set {
				tUserBoard_ = value;
			}
		}

		/// <summary>Field number for the "tUserItemList" field.</summary>
		public const int TUserItemListFieldNumber = 2;
		/// <summary>
		/// Tag 18 is field 2 shifted left by three bits, combined with wire type 2
		/// (length-delimited): (2 &lt;&lt; 3) | 2 = 18.
		/// </summary>
		private static readonly pb::FieldCodec<global::Spy.Common.TUserItem> _repeated_tUserItemList_codec
            = pb::FieldCodec.ForMessage(18, global::Spy.Common.TUserItem.Parser);
		/// <summary>
		/// The list is readonly and has no setter, so it is never null, and callers change it in
		/// place.
		/// </summary>
		private readonly pbc::RepeatedField<global::Spy.Common.TUserItem> tUserItemList_ = new pbc::RepeatedField<global::Spy.Common.TUserItem>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public pbc::RepeatedField<global::Spy.Common.TUserItem> TUserItemList {
			get { return tUserItemList_; }
		}

		/// <summary>Field number for the "tUser" field.</summary>
		public const int TUserFieldNumber = 3;
		private global::Spy.Common.TUser tUser_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public global::Spy.Common.TUser TUser {
			get { return tUser_; }
			set {
				tUser_ = value;
			}
		}

		/// <summary>Field number for the "tUserArchiveList" field.</summary>
		public const int TUserArchiveListFieldNumber = 4;
		/// <summary>
		/// Tag 34 works the same way for field 4: (4 &lt;&lt; 3) | 2 = 34.
		/// </summary>
		private static readonly pb::FieldCodec<global::Spy.Common.TUserArchive> _repeated_tUserArchiveList_codec
            = pb::FieldCodec.ForMessage(34, global::Spy.Common.TUserArchive.Parser);
		private readonly pbc::RepeatedField<global::Spy.Common.TUserArchive> tUserArchiveList_ = new pbc::RepeatedField<global::Spy.Common.TUserArchive>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public pbc::RepeatedField<global::Spy.Common.TUserArchive> TUserArchiveList {
			get { return tUserArchiveList_; }
		}

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public override bool Equals(object other) {
			return Equals(other as ResponseRelease);
		}

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public bool Equals(ResponseRelease other) {
			if (ReferenceEquals(other, null)) {
				return false;
			}
			if (ReferenceEquals(other, this)) {
				return true;
			}
			// object.Equals treats two null fields as equal and a null against a set field as
			// unequal.
			if (!object.Equals(TUserBoard, other.TUserBoard)) return false;
			if(!tUserItemList_.Equals(other.tUserItemList_)) return false;
			if (!object.Equals(TUser, other.TUser)) return false;
			if(!tUserArchiveList_.Equals(other.tUserArchiveList_)) return false;
			return Equals(_unknownFields, other._unknownFields);
		}

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public override int GetHashCode() {
			int hash = 1;
			// The hash starts at 1 and XORs each part in; unset singular fields add nothing.
			if (tUserBoard_ != null) hash ^= TUserBoard.GetHashCode();
			hash ^= tUserItemList_.GetHashCode();
			if (tUser_ != null) hash ^= TUser.GetHashCode();
			hash ^= tUserArchiveList_.GetHashCode();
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
			if (tUserBoard_ != null) {
				// Tag 10 is (1 << 3) | 2, which marks field 1 as a length-delimited embedded
				// message.
				output.WriteRawTag(10);
				output.WriteMessage(TUserBoard);
			}
			// An empty list writes no bytes, so no tag appears for field 2.
			tUserItemList_.WriteTo(output, _repeated_tUserItemList_codec);
			if (tUser_ != null) {
				output.WriteRawTag(26);
				output.WriteMessage(TUser);
			}
			tUserArchiveList_.WriteTo(output, _repeated_tUserArchiveList_codec);
			if (_unknownFields != null) {
				_unknownFields.WriteTo(output);
			}
		}

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public int CalculateSize() {
			int size = 0;
			if (tUserBoard_ != null) {
				// One byte for the tag plus the length-prefixed message size; any tag under 128
				// fits in one varint byte.
				size += 1 + pb::CodedOutputStream.ComputeMessageSize(TUserBoard);
			}
			size += tUserItemList_.CalculateSize(_repeated_tUserItemList_codec);
			if (tUser_ != null) {
				size += 1 + pb::CodedOutputStream.ComputeMessageSize(TUser);
			}
			size += tUserArchiveList_.CalculateSize(_repeated_tUserArchiveList_codec);
			if (_unknownFields != null) {
				size += _unknownFields.CalculateSize();
			}
			return size;
		}

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public void MergeFrom(ResponseRelease other) {
			// Merging a null message leaves this one unchanged.
			if (other == null) {
				return;
			}
			if (other.tUserBoard_ != null) {
				// A singular message that is set is merged field by field into the existing one
				// rather than replacing it, while lists below are appended.
				if (tUserBoard_ == null) {
					TUserBoard = new global::Spy.Common.TUserBoard();
				}
				TUserBoard.MergeFrom(other.TUserBoard);
			}
			tUserItemList_.Add(other.tUserItemList_);
			if (other.tUser_ != null) {
				if (tUser_ == null) {
					TUser = new global::Spy.Common.TUser();
				}
				TUser.MergeFrom(other.TUser);
			}
			tUserArchiveList_.Add(other.tUserArchiveList_);
			_unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
		}

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public void MergeFrom(pb::CodedInputStream input) {
			uint tag;
			// ReadTag returns 0 at the end of input, which ends the loop.
			while ((tag = input.ReadTag()) != 0) {
				switch(tag) {
					default:
						// Unrecognized tags are stored instead of dropped, so they are written
						// back out unchanged.
						_unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
						break;
					case 10: {
						// If field 1 appears more than once, each later occurrence merges into the
						// same instance instead of replacing it.
						if (tUserBoard_ == null) {
							tUserBoard_ = new global::Spy.Common.TUserBoard();
						}
						input.ReadMessage(tUserBoard_);
						break;
					}
					case 18: {
						// Each occurrence appends, so entries for field 2 spread across the stream
						// all end up in one list.
						tUserItemList_.AddEntriesFrom(input, _repeated_tUserItemList_codec);
						break;
					}
					case 26: {
						if (tUser_ == null) {
							tUser_ = new global::Spy.Common.TUser();
						}
						// Reads a length-prefixed TUser into the existing instance, so repeated
						// occurrences merge.
						input.ReadMessage(tUser_);
						break;
					}
					case 34: {
						tUserArchiveList_.AddEntriesFrom(input, _repeated_tUserArchiveList_codec);
						break;
					}
				}
			}
		}

	}

	#endregion Designer generated code

}
}
