/*
 * Holds pending waits keyed by an id until a matching activation arrives or they expire. WaitFor
 * registers an entry with a predicate, an optional timeout callback and an expiry time, then
 * starts a 100 ms timer. ActiveFor passes a context to every entry with that id and drops each one
 * whose predicate returns true. The timer sweeps out expired entries, running their timeout
 * callback first, and turns itself off once the list is empty. All access to the shared list goes
 * through a lock on the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public static class AsyncProxy
    {

        /// <summary>
        /// One pending wait. The same Id may appear in several entries, and all of them are offered
        /// each activation.
        /// </summary>
        internal class AsyncProxyInfo
        {
            public string Id { get; set; }

            public Func<object, bool> DoFunc { get; set; }

            public Action TimeoutAction { get; set; }

            public DateTime ExpireTime { get; set; }
        }

        private static readonly TimeSpan DefaultTimeout;

        private static readonly Timer Timer;

        /// <summary>
        /// The default expiry is 5 seconds. The timer starts disabled and is only enabled by
        /// WaitFor.
        /// </summary>
        static AsyncProxy()
        {
            DefaultTimeout = TimeSpan.FromSeconds(5);

            Timer = new Timer();
            Data = new List<AsyncProxyInfo>();
            Timer.Elapsed += Timer_Elapsed;
            Timer.Interval = 100;
        }

        static void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Data is read and changed only under its own lock, since the timer runs on a
            // thread-pool thread while callers add and accept on theirs; callbacks run outside it.
            List<AsyncProxyInfo> filter;
            lock (Data)
            {
                if (Data.Count == 0)
                {
                    Timer.Enabled = false;
                    return;
                }

                var now = DateTime.Now;

                // 需要过滤的元素
                filter = Data.Where(p => p.ExpireTime < now).ToList();
            }

            // An expired entry whose timeout callback throws is still removed, because the
            // exception is logged and the removal follows it.
            filter.ForEach(info =>
            {
                if(info.TimeoutAction!=null)
                {
                    try
                    {
                        info.TimeoutAction();
                    }
                    catch (Exception exception)
                    {
                        LogService.Error(exception);
                    }
                }
                lock (Data)
                    Data.Remove(info);
            });
        }

        internal static List<AsyncProxyInfo> Data;

        public static void WaitFor(string id , Func<object, bool> doFunc
            , Action timeoutAction = null
            , TimeSpan? timeoutSpan = null)
        {
            AsyncProxyInfo info = new AsyncProxyInfo()
                                      {
                                          Id = id,
                                          DoFunc = doFunc,
                                          TimeoutAction = timeoutAction,
                                          ExpireTime = DateTime.Now.Add(timeoutSpan ?? DefaultTimeout)
                                      };

            lock (Data)
            {
                Data.Add(info);
                // Re-enables the sweep that Timer_Elapsed turns off when it finds the list empty.
                Timer.Enabled = true;
            }
        }

        public static void ActiveFor(string id, object context)
        {
            // 带验证的元素列表
            List<AsyncProxyInfo> existsInfo;
            lock (Data)
                existsInfo = Data.Where(p => p.Id == id).ToList();
            existsInfo.ForEach(info =>
                                   {
                                       // A predicate that returns false keeps the entry waiting,
                                       // so later activations can try it again until it expires.
                                       if (info.DoFunc(context))
                                           lock (Data)
                                               Data.Remove(info);
                                   });
        }
    }
}
