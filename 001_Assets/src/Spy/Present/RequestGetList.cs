/*
 * Defines a protobuf message with no declared fields, so every tag read while parsing lands in its
 * unknown-field set. Equality, hashing, size calculation and writing all depend on that set alone.
 * The static parser creates a fresh instance for each parse and merges input into it. The message
 * descriptor is looked up by index in the shared Present file descriptor.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Spy.Present {

  #region Messages
  public sealed class RequestGetList : pb::IMessage<RequestGetList> {
    /// <summary>
    /// Shared by every parse; the factory returns a new empty instance each time, so parsed
    /// messages never share state.
    /// </summary>
    private static readonly pb::MessageParser<RequestGetList> _parser = new pb::MessageParser<RequestGetList>(() => new RequestGetList());
    /// <summary>
    /// Stays null until an unknown field is read or merged in, which is why each member checks for
    /// null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RequestGetList() {
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RequestGetList(RequestGetList other) : this() {
      // Only the unknown fields need copying, because the message declares no fields of its own.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<RequestGetList> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 matches the first entry in PresentReflection's type list; reordering either side
      // breaks this lookup.
      get { return global::Spy.Present.PresentReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RequestGetList Clone() {
      return new RequestGetList(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The as cast yields null for any other type, and the typed overload then returns false.
      return Equals(other as RequestGetList);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(RequestGetList other) {
      // A null argument is never equal; the same reference is always equal, so the comparison
      // below is skipped.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Static object.Equals treats two null sets as equal, so two fresh instances compare equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starting at 1 gives an instance without unknown fields the hash 1, which agrees with
      // Equals for two empty instances.
      int hash = 1;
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
      // Only the retained unknown fields are re-emitted, so a message with none writes zero bytes.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Mirrors WriteTo, so a message without unknown fields reports a size of 0.
      int size = 0;
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(RequestGetList other) {
      // Merging from null leaves this instance unchanged.
      if (other == null) {
        return;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop. Every non-zero tag is unknown
      // here, so MergeFieldFrom reads that field's value and keeps it.
      while ((tag = input.ReadTag()) != 0) {
        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
      }
    }

  }

  #endregion

}

#endregion Designer generated code
