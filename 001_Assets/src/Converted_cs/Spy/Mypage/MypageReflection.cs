/*
 * Builds the protobuf file descriptor for the mypage messages once per process from an embedded
 * serialized descriptor, and exposes it to the message classes. The static constructor turns the
 * base64 text into bytes and links it to the common descriptor it depends on. It then pairs each
 * message with its CLR type, parser and property names. RequestIndex and ResponseIndex read their
 * MessageDescriptor from Descriptor.MessageTypes by position.
 */
using System;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace Spy.Mypage
{
    public static class MypageReflection
    {
        /// <summary>
        /// Only the static constructor sets this, so all callers share one descriptor instance.
        /// </summary>
        private static Google.Protobuf.Reflection.FileDescriptor descriptor;

        static MypageReflection()
        {
            // These bytes are a serialized descriptor, not readable text. They must stay in step
            // with the type info list below, which describes the same messages in the same order.
            byte[] value = Convert.FromBase64String(
                "CgxteXBhZ2UucHJvdG8SClNweS5NeXBhZ2UaDGNvbW1vbi5wcm90byIkCgxSZXF1ZXN0SW5kZXgSFAoMdGlwc19pZF9saXN0GAEgAygFIpYICg1SZXNwb25zZUluZGV4EkoKF3RfdXNlcl9sb2dpbl9ib251c19saXN0GAEgAygLMikuU3B5Lk15cGFnZS5SZXNwb25zZUluZGV4LlRVc2VyTG9naW5Cb251cxIhCgZ0X3VzZXIYByABKAsyES5TcHkuQ29tbW9uLlRVc2VyEjEKEXRfdXNlcl9jb3VudF9saXN0GAggAygLMhYuU3B5LkNvbW1vbi5UVXNlckNvdW50EiQKHGV4aXN0c19uZXdfY2xlYXJfYWNoaWV2ZW1lbnQYCSABKAUSFQoNcHJlc2VudF9jb3VudBgKIAEoBRIaChJzaG9wX25ld19pdGVtX2ZsYWcYCyABKAUSMAoOdF91c2VyX2NyeXN0YWwYDCABKAsyGC5TcHkuQ29tbW9uLlRVc2VyQ3J5c3RhbBI/ChFtX2FwcF9iYW5uZXJfbGlzdBgNIAMoCzIkLlNweS5NeXBhZ2UuUmVzcG9uc2VJbmRleC5NQXBwQmFubmVyEjAKCW1fYWRfbGlzdBgOIAMoCzIdLlNweS5NeXBhZ2UuUmVzcG9uc2VJbmRleC5NQWQSHQoVZXhpc3RzX2ZyaWVuZF9pbnZpdGVkGA8gASgFEi8KEHRfdXNlcl90aXBzX2xpc3QYECADKAsyFS5TcHkuQ29tbW9uLlRVc2VyVGlwcxIhChlub19yZWFkX2luZm9ybWF0aW9uX2NvdW50GBEgASgFEjYKCnRfdXNlcl9iYW4YEiABKAsyIi5TcHkuTXlwYWdlLlJlc3BvbnNlSW5kZXguVFVzZXJCYW4SGgoSZ2FtZWNlbnRlcl9pZF9saXN0GBMgAygFGkgKD1RVc2VyTG9naW5Cb251cxIWCg5sb2dpbl9ib251c19pZBgBIAEoBRIQCghzaGVldF9pZBgCIAEoBRILCgNkYXkYAyABKAUaoAEKCk1BcHBCYW5uZXISEgoKYmFubmVyX2ltZxgBIAEoCRINCgVvcmRlchgCIAEoBRIVCg10cmFuc2l0aW9uX2lkGAMgASgFEhgKEHRyYW5zaXRpb25fdmFsdWUYBCABKAUSEAoIc3RhcnRfYXQYBSABKAkSDgoGZW5kX2F0GAYgASgJEhwKFGVuZF9vZl90dXRvcmlhbF9mcm9tGAcgASgFGlkKA01BZBIPCgdhZF90eXBlGAEgASgFEhEKCXRhcmdldF9pZBgCIAEoBRIUCgxmYWRlX3BhdHRlcm4YAyABKAUSGAoQcGFydGljbGVfcGF0dGVybhgEIAEoBRpQCghUVXNlckJhbhIKCgJpZBgBIAEoBRIWCg5ub3RpY2VfbWVzc2FnZRgCIAEoCRIQCghzdGFydF9hdBgDIAEoCRIOCgZlbmRfYXQYBCABKAlKBAgCEAdiBnByb3RvMw=="
            );
            // The dependency descriptors are passed first so that references to common types can
            // be resolved. The type info list is matched to message types by position, which is
            // why RequestIndex.Descriptor reads MessageTypes[0] and RequestIndex must stay first
            // here. Each string array names the public properties in field order. ResponseIndex
            // carries its four nested message types in its own child array.
            descriptor = FileDescriptor.FromGeneratedCode(value,
                new FileDescriptor[] { global::Spy.Common.CommonReflection.Descriptor, },
                new GeneratedClrTypeInfo(null, new GeneratedClrTypeInfo[] {
                    new GeneratedClrTypeInfo(typeof(global::Spy.Mypage.RequestIndex), global::Spy.Mypage.RequestIndex.Parser, new[]{ "TipsIdList" }, null, null, null),
                    new GeneratedClrTypeInfo(typeof(global::Spy.Mypage.ResponseIndex), global::Spy.Mypage.ResponseIndex.Parser, new[]{ "TUserLoginBonusList", "TUser", "TUserCountList", "ExistsNewClearAchievement", "PresentCount", "ShopNewItemFlag", "TUserCrystal", "MAppBannerList", "MAdList", "ExistsFriendInvited", "TUserTipsList", "NoReadInformationCount", "TUserBan", "GamecenterIdList" }, null, null, new GeneratedClrTypeInfo[] { new GeneratedClrTypeInfo(typeof(global::Spy.Mypage.ResponseIndex.Types.TUserLoginBonus), global::Spy.Mypage.ResponseIndex.Types.TUserLoginBonus.Parser, new[]{ "LoginBonusId", "SheetId", "Day" }, null, null, null),
                    new GeneratedClrTypeInfo(typeof(global::Spy.Mypage.ResponseIndex.Types.MAppBanner), global::Spy.Mypage.ResponseIndex.Types.MAppBanner.Parser, new[]{ "BannerImg", "Order", "TransitionId", "TransitionValue", "StartAt", "EndAt", "EndOfTutorialFrom" }, null, null, null),
                    new GeneratedClrTypeInfo(typeof(global::Spy.Mypage.ResponseIndex.Types.MAd), global::Spy.Mypage.ResponseIndex.Types.MAd.Parser, new[]{ "AdType", "TargetId", "FadePattern", "ParticlePattern" }, null, null, null),
                    new GeneratedClrTypeInfo(typeof(global::Spy.Mypage.ResponseIndex.Types.TUserBan), global::Spy.Mypage.ResponseIndex.Types.TUserBan.Parser, new[]{ "Id", "NoticeMessage", "StartAt", "EndAt" }, null, null, null)})
                }));
        }

        /// <summary>
        /// The first read runs the static constructor, so the descriptor is built before it is
        /// returned.
        /// </summary>
        public static Google.Protobuf.Reflection.FileDescriptor Descriptor
        {
            get { return descriptor; }
        }
    }
}
