/*
 * Keeps a game clock anchored to a server-provided Unix time, advanced by the
 * realtime-since-startup reading taken from TimeExMainThreadSingleton, and turns it into DateTime
 * values shifted nine hours from UTC. SetServerTime fixes the anchor, Pause freezes the reading
 * and Restart resumes it. Every Now method derives from NowUnixTimeDouble. The period checks and
 * the countdown observable build on NowDateTime, so they follow the same paused or running clock.
 * DateTimeExtensions adds term checks that treat a default DateTime as an unset bound.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio
{
    public static class TimeEx
    {
        /// <summary>
        /// Epoch origin used by UnixTimeToDateTime.
        /// </summary>
        public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Server seconds and the realtime reading are captured together in SetServerTime, and
        /// elapsed time is measured from this pair. Before the first call both are zero, so Now
        /// returns seconds since startup counted from the epoch.
        /// </summary>
        private static int serverUnixTime;
        private static float realtimeSinceStartupOnInit;

        private static bool paused;
        /// <summary>
        /// Realtime reading frozen by Pause. NowUnixTimeDouble uses it instead of the live value
        /// while paused is set.
        /// </summary>
        private static float realtimeSinceStartupOnPause;

        public static float deltaTime => Time.deltaTime;
        public static float unscaledDeltaTime => Time.unscaledDeltaTime;
        public static float fixedDeltaTime => Time.fixedDeltaTime;
        public static float fixedUnscaledDeltaTime => Time.fixedUnscaledDeltaTime;
        public static float realtimeSinceStartup => Time.realtimeSinceStartup;

        public static void SetServerTime(int unixTime)
        {
            // Clears any pause so the new anchor starts running at once.
            paused = false;
            serverUnixTime = unixTime;
            realtimeSinceStartupOnInit = TimeExMainThreadSingleton.Instance.realtimeSinceStartup;
            realtimeSinceStartupOnPause = 0f;
        }

        public static void Pause()
        {
            realtimeSinceStartupOnPause = TimeExMainThreadSingleton.Instance.realtimeSinceStartup;
            paused = true;
        }

        public static void Restart()
        {
            // The paused span is not subtracted from the anchor, so after Restart the clock jumps
            // straight to the live reading.
            realtimeSinceStartupOnPause = 0f;
            paused = false;
        }

        public static int NowUnixTime()
        {
            // The cast truncates toward zero, so 1002.9 becomes 1002.
            return (int)NowUnixTimeDouble();
        }

        public static double NowUnixTimeDouble()
        {
            var realtimeSinceStartup = paused ? realtimeSinceStartupOnPause : TimeExMainThreadSingleton.Instance.realtimeSinceStartup;

            // Example: SetServerTime(1000) at realtime 5.0, then a read at realtime 7.5, gives
            // 1000 + 2.5 = 1002.5. After Pause at 7.5, every later read stays at 1002.5.
            var elapsedTime = realtimeSinceStartup - realtimeSinceStartupOnInit;
            return serverUnixTime + (double)elapsedTime;
        }

        public static DateTime NowDateTime()
        {
            return UnixTimeToDateTime(NowUnixTimeDouble());
        }

        public static DateTime UnixTimeToDateTime(double unixTime)
        {
            var dateTime = UnixEpoch.AddSeconds(unixTime);
            // The hour shift is applied after conversion, and the Kind stays Utc because
            // AddSeconds and AddHours keep it.
            dateTime = dateTime.AddHours(9);
            return dateTime;
        }

        /// <summary>
        /// Emits the remaining whole seconds from time down to 0, then completes. Elapsed time is
        /// summed from differences between NowDateTime samples taken once a second. The countdown
        /// therefore halts while TimeEx is paused, and it takes in the whole paused span on the
        /// first tick after Restart. Example with time = 3: it emits 3, then 2, 1 and 0 at about
        /// one-second ticks, completing on 0. A time of zero or less emits 0 through StartWith and
        /// completes at once.
        /// </summary>
        public static IObservable<int> CreateTimer(int time)
        {
            return Observable.Create<int>((observer) =>
            {
                return Observable
                        .Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1))
                        .Select(_ =>
                        {
                            return NowDateTime();
                        })
                        .Pairwise()
                        .Select(pair =>
                        {
                            // Pairwise skips the first sample, so the first difference arrives on
                            // the second tick. The running sum is truncated to whole seconds and
                            // repeats are dropped, so a paused tick that adds 0 emits nothing.
                            return (pair.Current - pair.Previous).TotalSeconds;
                        })
                        .Scan(0.0, (prev, current) => prev + current)
                        .Select(t => (int)t)
                        .DistinctUntilChanged()
                        .StartWith(0)
                        .Select(t => Mathf.RoundToInt(Mathf.Max(time - t, 0)))
                        .Subscribe(value =>
                        {
                            observer.OnNext(value);
                            // Completion comes from the first 0, and the clamp keeps values from
                            // going below it.
                            if (value == 0)
                            {
                                observer.OnCompleted();
                            }
                        }, observer.OnError, observer.OnCompleted);
            });
        }

        /// <summary>
        /// Parses both strings with MasterDataUtil.StringToDateTime and delegates to the matching
        /// overload.
        /// </summary>
        public static bool IsWithInPeriod(string start_at, string end_at)
        {
            return IsWithInPeriod(MasterDataUtil.StringToDateTime(start_at),
                                    MasterDataUtil.StringToDateTime(end_at));
        }

        public static bool IsWithInPeriod(DateTime? start_at, DateTime? end_at)
        {
            // [start_at ~ end_at]の時間内であるかを判定する
            // どちらもnullならば判定しない(期間常設とみなす)
            if ((start_at == null) && (end_at == null))
            {
                return true;
            }
            // A missing start opens back to DateTime.MinValue and a missing end opens forward to
            // DateTime.MaxValue, so only the given bound limits the check.
            var start = DateTime.MinValue;
            if (start_at != null)
            {
                start = start_at.Value;
            }

            var end = DateTime.MaxValue;
            if (end_at != null)
            {
                end = end_at.Value;
            }
            return IsWithInPeriod(start, end);
        }

        public static bool IsWithInPeriod(DateTime start_at, DateTime end_at)
        {
            var current_time = NowDateTime();
            // Half-open interval: a time equal to start_at is inside, and one equal to end_at is
            // outside. Bounds are compared with NowDateTime, so they must be on the same
            // nine-hour-shifted basis.
            return start_at <= current_time && current_time < end_at;
        }
    }

    public static class DateTimeExtensions
    {
        public const string CustomFormat1 = "yyyy/MM/dd";
        public const string CustomFormat2 = "yyyy/MM/dd HH:mm";
        public const string CustomFormat3 = "yyyy/MM/dd HH:mm:ss";
        public const string CustomFormat4 = "yyyy MM/dd HH:mm";
        public const string CustomFormat5 = "～yyyy/MM/dd";
        public const string CustomFormat6 = "～yyyy/MM/dd HH:mm";
        public const string CustomFormat7 = "yy/MM/dd";

        public static bool IsWhetherDeadline(this DateTime now, DateTime begin_date, DateTime end_date)
        {
            // Both bounds are exclusive, so now equal to begin_date or end_date returns false.
            return DateTime.Compare(now, end_date) < 0 && DateTime.Compare(now, begin_date) > 0;
        }

        /// <summary>
        /// Uses the TimeEx clock as now, with the receiver as the term's start.
        /// </summary>
        public static bool IsInTerm(this DateTime begin_date, DateTime end_date)
        {
            var now = TimeEx.NowDateTime();
            return IsStart(now, begin_date) && !IsEnd(now, end_date);
        }

        public static bool IsInTerm(this DateTime now, DateTime begin_date, DateTime end_date)
        {
            return IsStart(now, begin_date) && !IsEnd(now, end_date);
        }

        private static bool IsStart(DateTime now, DateTime begin_date)
        {
            // A default (0001-01-01) or earlier start counts as unset, so the term has already
            // started.
            if (begin_date <= default(DateTime))
            {
                return true;
            }
            // Strict comparison, so now exactly at begin_date has not started yet.
            return DateTime.Compare(now, begin_date) > 0;
        }

        private static bool IsEnd(DateTime now, DateTime end_date)
        {
            // An unset end never ends. Otherwise now equal to end_date is still in the term, so
            // IsInTerm covers begin exclusive to end inclusive.
            if (end_date <= default(DateTime))
            {
                return false;
            }
            return DateTime.Compare(now, end_date) > 0;
        }

        public static bool IsSet(this DateTime date)
        {
            // True only after default(DateTime), the same unset rule used by IsStart and IsEnd.
            return date > default(DateTime);
        }
    }
}
