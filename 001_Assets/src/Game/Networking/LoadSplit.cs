// load/split section by section (1 to max_section), merged into one response for LocalUser.Load.
using System;
using Spy.Load;
using UniRx;

namespace Jallalio.Networking
{
    public static class LoadSplit
    {
        public static IObservable<ResponseSplit> Load()
        {
            // Defer starts each subscription at section 1 with its own ResponseSplit, so nothing
            // is requested before subscribing, and repeated subscriptions never merge into one
            // object.
            return Observable.Defer(() => Section(1, new ResponseSplit()));
        }

        private static IObservable<ResponseSplit> Section(int section, ResponseSplit merged)
        {
            return API.LoadSplit(section).SelectMany(res =>
            {
                merged.MergeFrom(res.Response);
                // Sections are requested strictly one after another. With MaxSection 3, sections
                // 1, 2 and 3 are merged, then merged is emitted once.
                return section < res.Response.MaxSection ? Section(section + 1, merged) : Observable.Return(merged);
            });
        }
    }
}
