/*
 * Defines a protocol-buffer message made of two int32 values (CurrentSection, MaxSection), three
 * optional sub-messages and twenty repeated lists of Spy.Common records, plus a nested message
 * type with an id and three strings. Incoming bytes reach the fields through Parser, which creates
 * an empty instance and feeds the stream to MergeFrom(CodedInputStream); that method dispatches on
 * each wire tag. Outgoing bytes come from WriteTo, and CalculateSize must count exactly the bytes
 * WriteTo emits, because the library uses that count for length prefixes. The static per-list
 * codecs are shared by reading, writing and sizing, so each codec's tag must match the case label
 * that reads it. Tags this class does not recognise are kept in _unknownFields and carried through
 * cloning, merging, equality, hashing and writing.
 */
using System;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace Spy.Load
{
    /// <summary>
    /// Tags are computed as (field number &lt;&lt; 3) | wire type: wire type 0 for the int32 fields
    /// and 2 for every length-delimited sub-message and list entry. The same numbers appear as case
    /// labels in MergeFrom, as raw tags in WriteTo and as codec tags.
    /// </summary>
    public sealed class ResponseSplit : pb::IMessage<ResponseSplit>
    {
        /// <summary>
        /// Shared by all callers. The factory only builds an empty instance; all content arrives
        /// later through MergeFrom.
        /// </summary>
        private static readonly pb::MessageParser<ResponseSplit> _parser = new pb::MessageParser<ResponseSplit>(() => new ResponseSplit());
        /// <summary>
        /// Stays null until a tag with no matching case is read. WriteTo re-emits it, so fields
        /// this class does not know survive a parse-and-write round trip.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<ResponseSplit> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
          // Picks the descriptor by position in the reflection file's message list. If messages in
          // that file are reordered, index 1 points at a different message and reflection-based
          // tools such as the JSON formatter describe the wrong type.
          get { return global::Spy.Load.LoadReflection.Descriptor.MessageTypes[1]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ResponseSplit() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ResponseSplit(ResponseSplit other) : this() {
            currentSection_ = other.currentSection_;
            maxSection_ = other.maxSection_;
            // The null check is needed only for the singular sub-messages. The list fields are
            // readonly and start as empty lists, so they are never null and can be cloned
            // directly.
            tUser_ = other.tUser_ != null ? other.tUser_.Clone() : null;
            tUserQuestStatus_ = other.tUserQuestStatus_ != null ? other.tUserQuestStatus_.Clone() : null;
            tUserCrystal_ = other.tUserCrystal_ != null ? other.tUserCrystal_.Clone() : null;
            // RepeatedField.Clone gives this instance its own list. Adding to or removing from the
            // clone's list leaves the source's list as it was.
            tUserUnitList_ = other.tUserUnitList_.Clone();
            tUserUnitWeaponList_ = other.tUserUnitWeaponList_.Clone();
            tUserWorkerList_ = other.tUserWorkerList_.Clone();
            tUserItemList_ = other.tUserItemList_.Clone();
            tUserDeckList_ = other.tUserDeckList_.Clone();
            tUserCountList_ = other.tUserCountList_.Clone();
            tUserWeaponList_ = other.tUserWeaponList_.Clone();
            tUserWeaponSkillList_ = other.tUserWeaponSkillList_.Clone();
            tUserRecipeList_ = other.tUserRecipeList_.Clone();
            tUserQuestList_ = other.tUserQuestList_.Clone();
            tUserBoardList_ = other.tUserBoardList_.Clone();
            tUserCharacterFriendlyList_ = other.tUserCharacterFriendlyList_.Clone();
            tUserWeaponStatusList_ = other.tUserWeaponStatusList_.Clone();
            tUserSpyList_ = other.tUserSpyList_.Clone();
            tUserSpyPlayingList_ = other.tUserSpyPlayingList_.Clone();
            tUserBackgroundList_ = other.tUserBackgroundList_.Clone();
            tUserArchiveList_ = other.tUserArchiveList_.Clone();
            tUserTipsList_ = other.tUserTipsList_.Clone();
            tUserSubscriptionList_ = other.tUserSubscriptionList_.Clone();
            tUserTutorialHowToPlayList_ = other.tUserTutorialHowToPlayList_.Clone();
            // The unknown-field set is carried into the copy as well, so a cloned message writes
            // the same unrecognised fields as its source.
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ResponseSplit Clone() {
          // Goes through the copy constructor above. Clone, Equals and WriteTo all see the same
          // field set, and a clone compares equal to its source.
          return new ResponseSplit(this);
        }

        /// <summary>
        /// Field 1 with wire type 0 gives raw tag 8, the value written in WriteTo and matched in
        /// the parser switch.
        /// </summary>
        public const int CurrentSectionFieldNumber = 1;
        private int currentSection_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CurrentSection {
            get { return currentSection_; }
            set {
                // No range check is made. A negative value is legal but serialises as a ten-byte
                // varint. Zero is never written, so a reader cannot tell zero from absent.
                currentSection_ = value;
            }
        }

        /// <summary>
        /// Field 2 with wire type 0 gives raw tag 16.
        /// </summary>
        public const int MaxSectionFieldNumber = 2;
        private int maxSection_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int MaxSection {
            get { return maxSection_; }
            set {
                maxSection_ = value;
            }
        }

        /// <summary>
        /// Field 3 with wire type 2 gives raw tag 26.
        /// </summary>
        public const int TUserFieldNumber = 3;
        /// <summary>
        /// Null means the sub-message is absent. WriteTo and CalculateSize skip it, and Equals
        /// treats two nulls as equal.
        /// </summary>
        private global::Spy.Common.TUser tUser_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Spy.Common.TUser TUser {
            get { return tUser_; }
            set {
                // Assigning null is allowed and removes the sub-message from later output.
                // Assigning an empty instance is different: WriteTo then still emits the tag with
                // a zero length.
                tUser_ = value;
            }
        }

        /// <summary>
        /// Field 4 gives raw tag 34. The field's type is Spy.Common.TUserQuestStatus, not the
        /// nested Types.TUserQuestStatus declared at the end of this class.
        /// </summary>
        public const int TUserQuestStatusFieldNumber = 4;
        private global::Spy.Common.TUserQuestStatus tUserQuestStatus_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Spy.Common.TUserQuestStatus TUserQuestStatus {
            get { return tUserQuestStatus_; }
            set {
                tUserQuestStatus_ = value;
            }
        }

        /// <summary>
        /// Field 5 gives raw tag 42.
        /// </summary>
        public const int TUserCrystalFieldNumber = 5;
        private global::Spy.Common.TUserCrystal tUserCrystal_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Spy.Common.TUserCrystal TUserCrystal {
            get { return tUserCrystal_; }
            set {
                tUserCrystal_ = value;
            }
        }

        public const int TUserUnitListFieldNumber = 6;
        /// <summary>
        /// Each list entry is written as tag 50 (field 6, wire type 2), then its length, then the
        /// entry's bytes. The parser's case 50 reads them back with this same codec.
        /// </summary>
        private static readonly pb::FieldCodec<global::Spy.Common.TUserUnit> _repeated_tUserUnitList_codec
            = pb::FieldCodec.ForMessage(50, global::Spy.Common.TUserUnit.Parser);
        /// <summary>
        /// The list is readonly and has no setter. Callers change its contents in place through the
        /// property, and MergeFrom appends to it.
        /// </summary>
        private readonly pbc::RepeatedField<global::Spy.Common.TUserUnit> tUserUnitList_ = new pbc::RepeatedField<global::Spy.Common.TUserUnit>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserUnit> TUserUnitList {
            get { return tUserUnitList_; }
        }

        /// <summary>
        /// Field numbers jump from 6 to 8. No field 7 is declared, so an incoming tag 58 falls to
        /// the default branch and ends up in _unknownFields.
        /// </summary>
        public const int TUserUnitWeaponListFieldNumber = 8;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserUnitWeapon> _repeated_tUserUnitWeaponList_codec
            = pb::FieldCodec.ForMessage(66, global::Spy.Common.TUserUnitWeapon.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserUnitWeapon> tUserUnitWeaponList_ = new pbc::RepeatedField<global::Spy.Common.TUserUnitWeapon>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserUnitWeapon> TUserUnitWeaponList {
            get { return tUserUnitWeaponList_; }
        }

        public const int TUserWorkerListFieldNumber = 9;
        /// <summary>
        /// Field 9 gives tag 74. Each later list field adds 8 to the tag as the field number rises
        /// by one.
        /// </summary>
        private static readonly pb::FieldCodec<global::Spy.Common.TUserWorker> _repeated_tUserWorkerList_codec
            = pb::FieldCodec.ForMessage(74, global::Spy.Common.TUserWorker.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserWorker> tUserWorkerList_ = new pbc::RepeatedField<global::Spy.Common.TUserWorker>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserWorker> TUserWorkerList {
            get { return tUserWorkerList_; }
        }

        public const int TUserItemListFieldNumber = 10;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserItem> _repeated_tUserItemList_codec
            = pb::FieldCodec.ForMessage(82, global::Spy.Common.TUserItem.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserItem> tUserItemList_ = new pbc::RepeatedField<global::Spy.Common.TUserItem>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserItem> TUserItemList {
            get { return tUserItemList_; }
        }

        public const int TUserDeckListFieldNumber = 11;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserDeck> _repeated_tUserDeckList_codec
            = pb::FieldCodec.ForMessage(90, global::Spy.Common.TUserDeck.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserDeck> tUserDeckList_ = new pbc::RepeatedField<global::Spy.Common.TUserDeck>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserDeck> TUserDeckList {
            get { return tUserDeckList_; }
        }

        public const int TUserCountListFieldNumber = 12;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserCount> _repeated_tUserCountList_codec
            = pb::FieldCodec.ForMessage(98, global::Spy.Common.TUserCount.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserCount> tUserCountList_ = new pbc::RepeatedField<global::Spy.Common.TUserCount>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserCount> TUserCountList {
            get { return tUserCountList_; }
        }

        public const int TUserWeaponListFieldNumber = 13;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserWeapon> _repeated_tUserWeaponList_codec
            = pb::FieldCodec.ForMessage(106, global::Spy.Common.TUserWeapon.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserWeapon> tUserWeaponList_ = new pbc::RepeatedField<global::Spy.Common.TUserWeapon>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserWeapon> TUserWeaponList {
            get { return tUserWeaponList_; }
        }

        public const int TUserWeaponSkillListFieldNumber = 14;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserWeaponSkill> _repeated_tUserWeaponSkillList_codec
            = pb::FieldCodec.ForMessage(114, global::Spy.Common.TUserWeaponSkill.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserWeaponSkill> tUserWeaponSkillList_ = new pbc::RepeatedField<global::Spy.Common.TUserWeaponSkill>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserWeaponSkill> TUserWeaponSkillList {
            get { return tUserWeaponSkillList_; }
        }

        public const int TUserRecipeListFieldNumber = 15;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserRecipe> _repeated_tUserRecipeList_codec
            = pb::FieldCodec.ForMessage(122, global::Spy.Common.TUserRecipe.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserRecipe> tUserRecipeList_ = new pbc::RepeatedField<global::Spy.Common.TUserRecipe>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserRecipe> TUserRecipeList {
            get { return tUserRecipeList_; }
        }

        public const int TUserQuestListFieldNumber = 16;
        /// <summary>
        /// Field 16 gives tag 130. That is the first tag above 127, so from here on every tag takes
        /// two varint bytes on the wire; the codec counts this when sizing.
        /// </summary>
        private static readonly pb::FieldCodec<global::Spy.Common.TUserQuest> _repeated_tUserQuestList_codec
            = pb::FieldCodec.ForMessage(130, global::Spy.Common.TUserQuest.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserQuest> tUserQuestList_ = new pbc::RepeatedField<global::Spy.Common.TUserQuest>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserQuest> TUserQuestList {
            get { return tUserQuestList_; }
        }

        public const int TUserBoardListFieldNumber = 17;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserBoard> _repeated_tUserBoardList_codec
            = pb::FieldCodec.ForMessage(138, global::Spy.Common.TUserBoard.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserBoard> tUserBoardList_ = new pbc::RepeatedField<global::Spy.Common.TUserBoard>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserBoard> TUserBoardList {
            get { return tUserBoardList_; }
        }

        public const int TUserCharacterFriendlyListFieldNumber = 18;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserCharacterFriendly> _repeated_tUserCharacterFriendlyList_codec
            = pb::FieldCodec.ForMessage(146, global::Spy.Common.TUserCharacterFriendly.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserCharacterFriendly> tUserCharacterFriendlyList_ = new pbc::RepeatedField<global::Spy.Common.TUserCharacterFriendly>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserCharacterFriendly> TUserCharacterFriendlyList {
            get { return tUserCharacterFriendlyList_; }
        }

        public const int TUserWeaponStatusListFieldNumber = 19;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserWeaponStatus> _repeated_tUserWeaponStatusList_codec
            = pb::FieldCodec.ForMessage(154, global::Spy.Common.TUserWeaponStatus.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserWeaponStatus> tUserWeaponStatusList_ = new pbc::RepeatedField<global::Spy.Common.TUserWeaponStatus>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserWeaponStatus> TUserWeaponStatusList {
            get { return tUserWeaponStatusList_; }
        }

        public const int TUserSpyListFieldNumber = 20;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserSpy> _repeated_tUserSpyList_codec
            = pb::FieldCodec.ForMessage(162, global::Spy.Common.TUserSpy.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserSpy> tUserSpyList_ = new pbc::RepeatedField<global::Spy.Common.TUserSpy>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserSpy> TUserSpyList {
            get { return tUserSpyList_; }
        }

        public const int TUserSpyPlayingListFieldNumber = 21;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserSpyPlaying> _repeated_tUserSpyPlayingList_codec
            = pb::FieldCodec.ForMessage(170, global::Spy.Common.TUserSpyPlaying.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserSpyPlaying> tUserSpyPlayingList_ = new pbc::RepeatedField<global::Spy.Common.TUserSpyPlaying>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserSpyPlaying> TUserSpyPlayingList {
            get { return tUserSpyPlayingList_; }
        }

        public const int TUserBackgroundListFieldNumber = 22;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserBackground> _repeated_tUserBackgroundList_codec
            = pb::FieldCodec.ForMessage(178, global::Spy.Common.TUserBackground.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserBackground> tUserBackgroundList_ = new pbc::RepeatedField<global::Spy.Common.TUserBackground>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserBackground> TUserBackgroundList {
            get { return tUserBackgroundList_; }
        }

        public const int TUserArchiveListFieldNumber = 23;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserArchive> _repeated_tUserArchiveList_codec
            = pb::FieldCodec.ForMessage(186, global::Spy.Common.TUserArchive.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserArchive> tUserArchiveList_ = new pbc::RepeatedField<global::Spy.Common.TUserArchive>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserArchive> TUserArchiveList {
            get { return tUserArchiveList_; }
        }

        public const int TUserTipsListFieldNumber = 24;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserTips> _repeated_tUserTipsList_codec
            = pb::FieldCodec.ForMessage(194, global::Spy.Common.TUserTips.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserTips> tUserTipsList_ = new pbc::RepeatedField<global::Spy.Common.TUserTips>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserTips> TUserTipsList {
            get { return tUserTipsList_; }
        }

        public const int TUserSubscriptionListFieldNumber = 25;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserSubscription> _repeated_tUserSubscriptionList_codec
            = pb::FieldCodec.ForMessage(202, global::Spy.Common.TUserSubscription.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserSubscription> tUserSubscriptionList_ = new pbc::RepeatedField<global::Spy.Common.TUserSubscription>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserSubscription> TUserSubscriptionList {
            get { return tUserSubscriptionList_; }
        }

        public const int TUserTutorialHowToPlayListFieldNumber = 26;
        private static readonly pb::FieldCodec<global::Spy.Common.TUserTutorialHowToPlay> _repeated_tUserTutorialHowToPlayList_codec
            = pb::FieldCodec.ForMessage(210, global::Spy.Common.TUserTutorialHowToPlay.Parser);
        private readonly pbc::RepeatedField<global::Spy.Common.TUserTutorialHowToPlay> tUserTutorialHowToPlayList_ = new pbc::RepeatedField<global::Spy.Common.TUserTutorialHowToPlay>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Spy.Common.TUserTutorialHowToPlay> TUserTutorialHowToPlayList {
            get { return tUserTutorialHowToPlayList_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            // The as-cast yields null for any object that is not a ResponseSplit, so the typed
            // overload returns false for it.
            return Equals(other as ResponseSplit);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(ResponseSplit other) {
            // A null argument is never equal, even though this instance might have every field at
            // its default.
            if (ReferenceEquals(other, null)) {
                return false;
            }
            // Same reference short-cuts the field-by-field walk below.
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // Fields are compared in field-number order and the first difference returns false.
            // Zero and unset scalars are the same value here, matching WriteTo, which omits zero.
            if (CurrentSection != other.CurrentSection) return false;
            if (MaxSection != other.MaxSection) return false;
            // object.Equals returns true when both are null and false when only one is, then falls
            // back to the sub-message's own Equals.
            if (!object.Equals(TUser, other.TUser)) return false;
            if (!object.Equals(TUserQuestStatus, other.TUserQuestStatus)) return false;
            if (!object.Equals(TUserCrystal, other.TUserCrystal)) return false;
            // RepeatedField.Equals compares counts and then elements at each position, so the same
            // entries in a different order are unequal.
            if(!tUserUnitList_.Equals(other.tUserUnitList_)) return false;
            if(!tUserUnitWeaponList_.Equals(other.tUserUnitWeaponList_)) return false;
            if(!tUserWorkerList_.Equals(other.tUserWorkerList_)) return false;
            if(!tUserItemList_.Equals(other.tUserItemList_)) return false;
            if(!tUserDeckList_.Equals(other.tUserDeckList_)) return false;
            if(!tUserCountList_.Equals(other.tUserCountList_)) return false;
            if(!tUserWeaponList_.Equals(other.tUserWeaponList_)) return false;
            if(!tUserWeaponSkillList_.Equals(other.tUserWeaponSkillList_)) return false;
            if(!tUserRecipeList_.Equals(other.tUserRecipeList_)) return false;
            if(!tUserQuestList_.Equals(other.tUserQuestList_)) return false;
            if(!tUserBoardList_.Equals(other.tUserBoardList_)) return false;
            if(!tUserCharacterFriendlyList_.Equals(other.tUserCharacterFriendlyList_)) return false;
            if(!tUserWeaponStatusList_.Equals(other.tUserWeaponStatusList_)) return false;
            if(!tUserSpyList_.Equals(other.tUserSpyList_)) return false;
            if(!tUserSpyPlayingList_.Equals(other.tUserSpyPlayingList_)) return false;
            if(!tUserBackgroundList_.Equals(other.tUserBackgroundList_)) return false;
            if(!tUserArchiveList_.Equals(other.tUserArchiveList_)) return false;
            if(!tUserTipsList_.Equals(other.tUserTipsList_)) return false;
            if(!tUserSubscriptionList_.Equals(other.tUserSubscriptionList_)) return false;
            if(!tUserTutorialHowToPlayList_.Equals(other.tUserTutorialHowToPlayList_)) return false;
            // The static object.Equals is used so that two null unknown-field sets compare equal
            // without a dereference.
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            // Starts at 1 and XORs in each field's hash. XOR does not depend on order, and fields
            // at their defaults contribute nothing, so equal messages always produce equal hashes.
            int hash = 1;
            if (CurrentSection != 0) hash ^= CurrentSection.GetHashCode();
            if (MaxSection != 0) hash ^= MaxSection.GetHashCode();
            // A null sub-message is skipped instead of being dereferenced. An empty but present
            // sub-message still adds its own hash.
            if (tUser_ != null) hash ^= TUser.GetHashCode();
            if (tUserQuestStatus_ != null) hash ^= TUserQuestStatus.GetHashCode();
            if (tUserCrystal_ != null) hash ^= TUserCrystal.GetHashCode();
            // List hashes are always mixed in. An empty list has a fixed hash, so two messages
            // with empty lists still agree.
            hash ^= tUserUnitList_.GetHashCode();
            hash ^= tUserUnitWeaponList_.GetHashCode();
            hash ^= tUserWorkerList_.GetHashCode();
            hash ^= tUserItemList_.GetHashCode();
            hash ^= tUserDeckList_.GetHashCode();
            hash ^= tUserCountList_.GetHashCode();
            hash ^= tUserWeaponList_.GetHashCode();
            hash ^= tUserWeaponSkillList_.GetHashCode();
            hash ^= tUserRecipeList_.GetHashCode();
            hash ^= tUserQuestList_.GetHashCode();
            hash ^= tUserBoardList_.GetHashCode();
            hash ^= tUserCharacterFriendlyList_.GetHashCode();
            hash ^= tUserWeaponStatusList_.GetHashCode();
            hash ^= tUserSpyList_.GetHashCode();
            hash ^= tUserSpyPlayingList_.GetHashCode();
            hash ^= tUserBackgroundList_.GetHashCode();
            hash ^= tUserArchiveList_.GetHashCode();
            hash ^= tUserTipsList_.GetHashCode();
            hash ^= tUserSubscriptionList_.GetHashCode();
            hash ^= tUserTutorialHowToPlayList_.GetHashCode();
            // Unknown fields take part in the hash, just as they take part in Equals.
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            // Renders the message as JSON through the library's diagnostic formatter. The output
            // is for logs and debugging and is not meant to be parsed back.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            // A zero value is omitted entirely; a reader that finds no tag 8 leaves CurrentSection
            // at 0, which gives the same result.
            if (CurrentSection != 0) {
                output.WriteRawTag(8);
                output.WriteInt32(CurrentSection);
            }
            if (MaxSection != 0) {
                output.WriteRawTag(16);
                output.WriteInt32(MaxSection);
            }
            // Presence is decided by reference, not content. A non-null sub-message with
            // all-default fields is still written as tag 26 followed by a length of 0.
            if (tUser_ != null) {
                output.WriteRawTag(26);
                output.WriteMessage(TUser);
            }
            if (tUserQuestStatus_ != null) {
                output.WriteRawTag(34);
                output.WriteMessage(TUserQuestStatus);
            }
            if (tUserCrystal_ != null) {
                output.WriteRawTag(42);
                output.WriteMessage(TUserCrystal);
            }
            // The codec writes one tag-length-payload group per entry. An empty list writes
            // nothing, so on the wire an empty list looks the same as an unset one.
            tUserUnitList_.WriteTo(output, _repeated_tUserUnitList_codec);
            tUserUnitWeaponList_.WriteTo(output, _repeated_tUserUnitWeaponList_codec);
            tUserWorkerList_.WriteTo(output, _repeated_tUserWorkerList_codec);
            tUserItemList_.WriteTo(output, _repeated_tUserItemList_codec);
            tUserDeckList_.WriteTo(output, _repeated_tUserDeckList_codec);
            tUserCountList_.WriteTo(output, _repeated_tUserCountList_codec);
            tUserWeaponList_.WriteTo(output, _repeated_tUserWeaponList_codec);
            tUserWeaponSkillList_.WriteTo(output, _repeated_tUserWeaponSkillList_codec);
            tUserRecipeList_.WriteTo(output, _repeated_tUserRecipeList_codec);
            tUserQuestList_.WriteTo(output, _repeated_tUserQuestList_codec);
            tUserBoardList_.WriteTo(output, _repeated_tUserBoardList_codec);
            tUserCharacterFriendlyList_.WriteTo(output, _repeated_tUserCharacterFriendlyList_codec);
            tUserWeaponStatusList_.WriteTo(output, _repeated_tUserWeaponStatusList_codec);
            tUserSpyList_.WriteTo(output, _repeated_tUserSpyList_codec);
            tUserSpyPlayingList_.WriteTo(output, _repeated_tUserSpyPlayingList_codec);
            tUserBackgroundList_.WriteTo(output, _repeated_tUserBackgroundList_codec);
            tUserArchiveList_.WriteTo(output, _repeated_tUserArchiveList_codec);
            tUserTipsList_.WriteTo(output, _repeated_tUserTipsList_codec);
            tUserSubscriptionList_.WriteTo(output, _repeated_tUserSubscriptionList_codec);
            tUserTutorialHowToPlayList_.WriteTo(output, _repeated_tUserTutorialHowToPlayList_codec);
            // Unknown fields always come after the known ones. When input mixed the two, the
            // output order can differ from the input order even though the parsed content is the
            // same.
            if (_unknownFields != null) {
              _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            int size = 0;
            if (CurrentSection != 0) {
                // One byte for tag 8 plus the varint length. For example, 3 gives 1 + 1 = 2, 300
                // gives 1 + 2 = 3, and -1 gives 1 + 10 = 11.
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(CurrentSection);
            }
            if (MaxSection != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxSection);
            }
            if (tUser_ != null) {
                // The one byte is tag 26. ComputeMessageSize adds the sub-message's length prefix
                // to its own CalculateSize, so an empty TUser still costs 1 + 1 = 2 bytes.
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(TUser);
            }
            if (tUserQuestStatus_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(TUserQuestStatus);
            }
            if (tUserCrystal_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(TUserCrystal);
            }
            // The codec counts each entry's tag, its length varint and its payload. Lists from
            // field 16 onward pay two bytes of tag per entry.
            size += tUserUnitList_.CalculateSize(_repeated_tUserUnitList_codec);
            size += tUserUnitWeaponList_.CalculateSize(_repeated_tUserUnitWeaponList_codec);
            size += tUserWorkerList_.CalculateSize(_repeated_tUserWorkerList_codec);
            size += tUserItemList_.CalculateSize(_repeated_tUserItemList_codec);
            size += tUserDeckList_.CalculateSize(_repeated_tUserDeckList_codec);
            size += tUserCountList_.CalculateSize(_repeated_tUserCountList_codec);
            size += tUserWeaponList_.CalculateSize(_repeated_tUserWeaponList_codec);
            size += tUserWeaponSkillList_.CalculateSize(_repeated_tUserWeaponSkillList_codec);
            size += tUserRecipeList_.CalculateSize(_repeated_tUserRecipeList_codec);
            size += tUserQuestList_.CalculateSize(_repeated_tUserQuestList_codec);
            size += tUserBoardList_.CalculateSize(_repeated_tUserBoardList_codec);
            size += tUserCharacterFriendlyList_.CalculateSize(_repeated_tUserCharacterFriendlyList_codec);
            size += tUserWeaponStatusList_.CalculateSize(_repeated_tUserWeaponStatusList_codec);
            size += tUserSpyList_.CalculateSize(_repeated_tUserSpyList_codec);
            size += tUserSpyPlayingList_.CalculateSize(_repeated_tUserSpyPlayingList_codec);
            size += tUserBackgroundList_.CalculateSize(_repeated_tUserBackgroundList_codec);
            size += tUserArchiveList_.CalculateSize(_repeated_tUserArchiveList_codec);
            size += tUserTipsList_.CalculateSize(_repeated_tUserTipsList_codec);
            size += tUserSubscriptionList_.CalculateSize(_repeated_tUserSubscriptionList_codec);
            size += tUserTutorialHowToPlayList_.CalculateSize(_repeated_tUserTutorialHowToPlayList_codec);
            // Added last, mirroring the position where WriteTo emits unknown fields.
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(ResponseSplit other) {
            // Merging null does nothing, and no exception is thrown.
            if (other == null) {
                return;
            }
            // Only non-zero values replace the current value. Merging a message whose
            // CurrentSection is 0 therefore cannot reset this one to 0.
            if (other.CurrentSection != 0) {
                CurrentSection = other.CurrentSection;
            }
            if (other.MaxSection != 0) {
                MaxSection = other.MaxSection;
            }
            if (other.tUser_ != null) {
                // If this side has no sub-message yet, an empty one is created first. The other
                // side's fields are then merged into it recursively, instead of the reference
                // being shared.
                if (tUser_ == null) {
                    tUser_ = new global::Spy.Common.TUser();
                }
                TUser.MergeFrom(other.TUser);
            }
            if (other.tUserQuestStatus_ != null) {
                if (tUserQuestStatus_ == null) {
                    tUserQuestStatus_ = new global::Spy.Common.TUserQuestStatus();
                }
                TUserQuestStatus.MergeFrom(other.TUserQuestStatus);
            }
            if (other.tUserCrystal_ != null) {
                if (tUserCrystal_ == null) {
                    tUserCrystal_ = new global::Spy.Common.TUserCrystal();
                }
                TUserCrystal.MergeFrom(other.TUserCrystal);
            }
            // Entries are appended after the existing ones with no check for duplicates. Merging
            // the same source twice lists every entry twice.
            tUserUnitList_.Add(other.tUserUnitList_);
            tUserUnitWeaponList_.Add(other.tUserUnitWeaponList_);
            tUserWorkerList_.Add(other.tUserWorkerList_);
            tUserItemList_.Add(other.tUserItemList_);
            tUserDeckList_.Add(other.tUserDeckList_);
            tUserCountList_.Add(other.tUserCountList_);
            tUserWeaponList_.Add(other.tUserWeaponList_);
            tUserWeaponSkillList_.Add(other.tUserWeaponSkillList_);
            tUserRecipeList_.Add(other.tUserRecipeList_);
            tUserQuestList_.Add(other.tUserQuestList_);
            tUserBoardList_.Add(other.tUserBoardList_);
            tUserCharacterFriendlyList_.Add(other.tUserCharacterFriendlyList_);
            tUserWeaponStatusList_.Add(other.tUserWeaponStatusList_);
            tUserSpyList_.Add(other.tUserSpyList_);
            tUserSpyPlayingList_.Add(other.tUserSpyPlayingList_);
            tUserBackgroundList_.Add(other.tUserBackgroundList_);
            tUserArchiveList_.Add(other.tUserArchiveList_);
            tUserTipsList_.Add(other.tUserTipsList_);
            tUserSubscriptionList_.Add(other.tUserSubscriptionList_);
            tUserTutorialHowToPlayList_.Add(other.tUserTutorialHowToPlayList_);
            // The unknown-field sets are combined, and a null on either side is handled by the
            // library call.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    // Any tag without a case is kept rather than dropped. This includes tags for
                    // fields this class declares but receives with an unexpected wire type, such
                    // as 9 instead of 8 for field 1.
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 8: {
                        // A repeated scalar tag simply overwrites the field, so the last
                        // occurrence in the stream wins.
                        CurrentSection = input.ReadInt32();
                        break;
                    }
                    case 16: {
                        MaxSection = input.ReadInt32();
                        break;
                    }
                    case 26: {
                        // A second occurrence of tag 26 merges into the instance already created
                        // instead of replacing it, which is the standard behaviour for a repeated
                        // singular message field.
                        if (tUser_ == null) {
                            tUser_ = new global::Spy.Common.TUser();
                        }
                        input.ReadMessage(tUser_);
                        break;
                    }
                    case 34: {
                        if (tUserQuestStatus_ == null) {
                            tUserQuestStatus_ = new global::Spy.Common.TUserQuestStatus();
                        }
                        input.ReadMessage(tUserQuestStatus_);
                        break;
                    }
                    case 42: {
                        if (tUserCrystal_ == null) {
                            tUserCrystal_ = new global::Spy.Common.TUserCrystal();
                        }
                        input.ReadMessage(tUserCrystal_);
                        break;
                    }
                    case 50: {
                        // AddEntriesFrom reads this entry and appends it. Entries accumulate
                        // across any number of tag-50 occurrences, even when other fields sit
                        // between them.
                        tUserUnitList_.AddEntriesFrom(input, _repeated_tUserUnitList_codec);
                        break;
                    }
                    case 66: {
                        tUserUnitWeaponList_.AddEntriesFrom(input, _repeated_tUserUnitWeaponList_codec);
                        break;
                    }
                    case 74: {
                        tUserWorkerList_.AddEntriesFrom(input, _repeated_tUserWorkerList_codec);
                        break;
                    }
                    case 82: {
                        tUserItemList_.AddEntriesFrom(input, _repeated_tUserItemList_codec);
                        break;
                    }
                    case 90: {
                        tUserDeckList_.AddEntriesFrom(input, _repeated_tUserDeckList_codec);
                        break;
                    }
                    case 98: {
                        tUserCountList_.AddEntriesFrom(input, _repeated_tUserCountList_codec);
                        break;
                    }
                    case 106: {
                        tUserWeaponList_.AddEntriesFrom(input, _repeated_tUserWeaponList_codec);
                        break;
                    }
                    case 114: {
                        tUserWeaponSkillList_.AddEntriesFrom(input, _repeated_tUserWeaponSkillList_codec);
                        break;
                    }
                    case 122: {
                        tUserRecipeList_.AddEntriesFrom(input, _repeated_tUserRecipeList_codec);
                        break;
                    }
                    // Case labels at 130 and above are compared against the full decoded tag, not
                    // against its first byte, so the two-byte varint needs no special handling
                    // here.
                    case 130: {
                        tUserQuestList_.AddEntriesFrom(input, _repeated_tUserQuestList_codec);
                        break;
                    }
                    case 138: {
                        tUserBoardList_.AddEntriesFrom(input, _repeated_tUserBoardList_codec);
                        break;
                    }
                    case 146: {
                        tUserCharacterFriendlyList_.AddEntriesFrom(input, _repeated_tUserCharacterFriendlyList_codec);
                        break;
                    }
                    case 154: {
                        tUserWeaponStatusList_.AddEntriesFrom(input, _repeated_tUserWeaponStatusList_codec);
                        break;
                    }
                    case 162: {
                        tUserSpyList_.AddEntriesFrom(input, _repeated_tUserSpyList_codec);
                        break;
                    }
                    case 170: {
                        tUserSpyPlayingList_.AddEntriesFrom(input, _repeated_tUserSpyPlayingList_codec);
                        break;
                    }
                    case 178: {
                        tUserBackgroundList_.AddEntriesFrom(input, _repeated_tUserBackgroundList_codec);
                        break;
                    }
                    case 186: {
                        tUserArchiveList_.AddEntriesFrom(input, _repeated_tUserArchiveList_codec);
                        break;
                    }
                    case 194: {
                        tUserTipsList_.AddEntriesFrom(input, _repeated_tUserTipsList_codec);
                        break;
                    }
                    case 202: {
                        tUserSubscriptionList_.AddEntriesFrom(input, _repeated_tUserSubscriptionList_codec);
                        break;
                    }
                    case 210: {
                        tUserTutorialHowToPlayList_.AddEntriesFrom(input, _repeated_tUserTutorialHowToPlayList_codec);
                        break;
                    }
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static class Types {
            /// <summary>
            /// A flat message with one int32 and three strings, using the same read, write, size,
            /// merge and compare pattern as the outer class.
            /// </summary>
            public sealed class TUserQuestStatus : pb::IMessage<TUserQuestStatus>
            {
                private static readonly pb::MessageParser<TUserQuestStatus> _parser = new pb::MessageParser<TUserQuestStatus>(() => new TUserQuestStatus());
                private pb::UnknownFieldSet _unknownFields;
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public static pb::MessageParser<TUserQuestStatus> Parser { get { return _parser; } }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public static pbr::MessageDescriptor Descriptor {
                  // Found as the first nested type of ResponseSplit's descriptor, so this depends
                  // on the nesting order in the schema.
                  get { return global::Spy.Load.ResponseSplit.Descriptor.NestedTypes[0]; }
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                pbr::MessageDescriptor pb::IMessage.Descriptor {
                  get { return Descriptor; }
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public TUserQuestStatus() {
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public TUserQuestStatus(TUserQuestStatus other) : this() {
                    // Strings are immutable in C#, so assigning the same references is enough to
                    // make the copy independent of its source.
                    questId_ = other.questId_;
                    startDate_ = other.startDate_;
                    endDate_ = other.endDate_;
                    token_ = other.token_;
                    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public TUserQuestStatus Clone() {
                  return new TUserQuestStatus(this);
                }

                /// <summary>
                /// Field 1, wire type 0, raw tag 8, the same raw tag as CurrentSection. Tags are
                /// scoped per message, so the two do not conflict.
                /// </summary>
                public const int QuestIdFieldNumber = 1;
                private int questId_;
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public int QuestId {
                    get { return questId_; }
                    set {
                        questId_ = value;
                    }
                }

                public const int StartDateFieldNumber = 2;
                /// <summary>
                /// Starts as the empty string and can never become null, so Length can be read
                /// anywhere without a null check.
                /// </summary>
                private string startDate_ = "";
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public string StartDate {
                    get { return startDate_; }
                    set {
                        // CheckNotNull throws ArgumentNullException for null. To clear the field,
                        // assign the empty string.
                        startDate_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
                    }
                }

                /// <summary>
                /// Field 3 with wire type 2 gives tag 26.
                /// </summary>
                public const int EndDateFieldNumber = 3;
                private string endDate_ = "";
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public string EndDate {
                    get { return endDate_; }
                    set {
                        endDate_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
                    }
                }

                /// <summary>
                /// Field 4 with wire type 2 gives tag 34.
                /// </summary>
                public const int TokenFieldNumber = 4;
                private string token_ = "";
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public string Token {
                    get { return token_; }
                    set {
                        token_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
                    }
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public override bool Equals(object other) {
                    return Equals(other as TUserQuestStatus);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public bool Equals(TUserQuestStatus other) {
                    if (ReferenceEquals(other, null)) {
                        return false;
                    }
                    if (ReferenceEquals(other, this)) {
                        return true;
                    }
                    if (QuestId != other.QuestId) return false;
                    // The string inequality operator compares by ordinal value. Two strings that
                    // differ only in case or Unicode normalisation are unequal.
                    if (StartDate != other.StartDate) return false;
                    if (EndDate != other.EndDate) return false;
                    if (Token != other.Token) return false;
                    return Equals(_unknownFields, other._unknownFields);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public override int GetHashCode() {
                    // Same XOR scheme as the outer class. Empty strings are skipped, so they add
                    // nothing to the hash.
                    int hash = 1;
                    if (QuestId != 0) hash ^= QuestId.GetHashCode();
                    if (StartDate.Length != 0) hash ^= StartDate.GetHashCode();
                    if (EndDate.Length != 0) hash ^= EndDate.GetHashCode();
                    if (Token.Length != 0) hash ^= Token.GetHashCode();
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
                    // Each field is omitted when it holds its default, so an instance with every
                    // field at its default serialises to zero bytes, apart from any unknown
                    // fields.
                    if (QuestId != 0) {
                        output.WriteRawTag(8);
                        output.WriteInt32(QuestId);
                    }
                    // An empty string is never written, and a reader leaves such a field at "".
                    // Empty and absent cannot be told apart on the wire.
                    if (StartDate.Length != 0) {
                        output.WriteRawTag(18);
                        output.WriteString(StartDate);
                    }
                    if (EndDate.Length != 0) {
                        output.WriteRawTag(26);
                        output.WriteString(EndDate);
                    }
                    if (Token.Length != 0) {
                        output.WriteRawTag(34);
                        output.WriteString(Token);
                    }
                    if (_unknownFields != null) {
                      _unknownFields.WriteTo(output);
                    }
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public int CalculateSize() {
                    int size = 0;
                    if (QuestId != 0) {
                        size += 1 + pb::CodedOutputStream.ComputeInt32Size(QuestId);
                    }
                    if (StartDate.Length != 0) {
                        // ComputeStringSize counts the length varint plus the UTF-8 byte count.
                        // For "abc" that gives 1 + (1 + 3) = 5. A string of non-ASCII characters
                        // takes more bytes than it has characters.
                        size += 1 + pb::CodedOutputStream.ComputeStringSize(StartDate);
                    }
                    if (EndDate.Length != 0) {
                        size += 1 + pb::CodedOutputStream.ComputeStringSize(EndDate);
                    }
                    if (Token.Length != 0) {
                        size += 1 + pb::CodedOutputStream.ComputeStringSize(Token);
                    }
                    if (_unknownFields != null) {
                        size += _unknownFields.CalculateSize();
                    }
                    return size;
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public void MergeFrom(TUserQuestStatus other) {
                    if (other == null) {
                        return;
                    }
                    if (other.QuestId != 0) {
                        QuestId = other.QuestId;
                    }
                    // An empty string in the source leaves the current value as it is. A merge can
                    // change a string but can never blank it.
                    if (other.StartDate.Length != 0) {
                        StartDate = other.StartDate;
                    }
                    if (other.EndDate.Length != 0) {
                        EndDate = other.EndDate;
                    }
                    if (other.Token.Length != 0) {
                        Token = other.Token;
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
                            case 8: {
                                QuestId = input.ReadInt32();
                                break;
                            }
                            case 18: {
                                // ReadString decodes the length-prefixed bytes as UTF-8. The
                                // result is never null, so the setter's null check always passes
                                // here.
                                StartDate = input.ReadString();
                                break;
                            }
                            case 26: {
                                EndDate = input.ReadString();
                                break;
                            }
                            case 34: {
                                Token = input.ReadString();
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
