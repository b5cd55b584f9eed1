/*
 * Holds a request message with one repeated 32-bit integer field, number 1, and implements
 * protobuf reading, writing, sizing, merging, cloning and equality for it. Bytes come in through
 * MergeFrom(CodedInputStream), usually via Parser, and go out through WriteTo. WriteTo and
 * CalculateSize share one static codec, so the size matches the bytes written. Field numbers the
 * class does not know are kept in _unknownFields and written back unchanged.
 */
using System;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;

namespace Spy.Mypage
{
    public sealed class RequestIndex : IMessage<RequestIndex>,
        IEquatable<RequestIndex>, IDeepCloneable<RequestIndex>
    {
        private static readonly MessageParser<RequestIndex> _parser = new MessageParser<RequestIndex>(() => new RequestIndex());
        /// <summary>
        /// This stays null until an unknown field is read or merged, so the hash, write and size
        /// paths check for null first.
        /// </summary>
        private UnknownFieldSet _unknownFields;

        public const int TipsIdListFieldNumber = 1;
        private readonly RepeatedField<int> tipsIdList_ = new RepeatedField<int>();

        [DebuggerNonUserCode]
        public RequestIndex()
        {

        }

        [DebuggerNonUserCode]
        public RequestIndex(RequestIndex other) : this()
        {
            // Clone copies the integers, so the new message does not share its list with other.
            tipsIdList_ = other.tipsIdList_.Clone();
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        public static MessageParser<RequestIndex> Parser { get { return _parser; } }

        [DebuggerNonUserCode]
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor
        {
            get { return MypageReflection.Descriptor.MessageTypes[0]; }
        }

        [DebuggerNonUserCode]
        Google.Protobuf.Reflection.MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        public RequestIndex Clone()
        {
            return new RequestIndex(this);
        }

        [DebuggerNonUserCode]
        public RepeatedField<int> TipsIdList
        {
            get { return tipsIdList_; }
        }

        [DebuggerNonUserCode]
        public override bool Equals(object other)
        {
            return Equals(other as RequestIndex);
        }

        [DebuggerNonUserCode]
        public bool Equals(RequestIndex other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // The lists are compared element by element in order, so [1,2] and [2,1] are not
            // equal.
            if (!tipsIdList_.Equals(other.tipsIdList_)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        public override int GetHashCode()
        {
            int hash = 1;
            hash ^= tipsIdList_.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [DebuggerNonUserCode]
        public override string ToString()
        {
            return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        public void WriteTo(CodedOutputStream output)
        {
            tipsIdList_.WriteTo(output, _repeated_tipsIdList_codec);
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(output);
            }
        }

        [DebuggerNonUserCode]
        public int CalculateSize()
        {
            int size = 0;
            size += tipsIdList_.CalculateSize(_repeated_tipsIdList_codec);
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        public void MergeFrom(RequestIndex other)
        {
            if (other == null)
            {
                return;
            }
            // This appends rather than replaces: merging [5] into [5] gives [5,5], and duplicates
            // are kept.
            tipsIdList_.Add(other.tipsIdList_);
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        public void MergeFrom(CodedInputStream input)
        {
            uint tag;
            // ReadTag returns 0 at the end of input, which ends the loop.
            while ((tag = input.ReadTag()) != 0)
        {
                switch(tag)
                {
                    default:
                        // Unrecognised tags are stored in _unknownFields so that WriteTo can emit
                        // them again.
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    // Tag 10 is field 1 in packed form (1<<3 | 2) and tag 8 is a single unpacked
                    // value (1<<3 | 0). Both are accepted, and AddEntriesFrom reads either form
                    // into the same list.
                    case 10:
                    case 8: {
                        tipsIdList_.AddEntriesFrom(input, _repeated_tipsIdList_codec);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Tag 10 makes writing use packed form. For example, [3, 300] is written as the tag, a
        /// length of 3, then varints of 1 and 2 bytes, so CalculateSize gives 5. An empty list
        /// writes nothing.
        /// </summary>
        private static readonly FieldCodec<int> _repeated_tipsIdList_codec
            = FieldCodec.ForInt32(10);
    }
}
