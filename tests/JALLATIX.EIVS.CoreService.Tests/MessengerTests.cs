/*
 * Tests the messengers. TypeMessenger routes by the message's exact type in priority order,
 * unsubscribes by callback, target or type, and can notify asynchronously. IVSGeneralMessenger
 * takes any key and extra arguments, also while another thread subscribes. OnceOffMessenger drops
 * handlers once they fire. The publisher and subscriber adapters work over the messenger shared
 * with ControllerBase, and CommonMessager can be cleared.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using JALLATIX.EIVS.CoreService.MVVM;
using JALLATIX.EIVS.CoreService.Utils;
using Xunit;

namespace JALLATIX.EIVS.CoreService.Tests
{
    public class MessengerTests
    {
        public class Base { }
        public class Derived : Base { }
        public class Order { public int Id; }

        /// <summary>
        /// Handle's delegate target is the recorder, which lets the messenger remove everything
        /// bound to one object.
        /// </summary>
        class Recorder
        {
            public readonly List<string> Seen;
            readonly string name;
            public Recorder(List<string> seen, string name) { Seen = seen; this.name = name; }
            public void Handle(string s) { Seen.Add(name + s); }
        }

        [Fact]
        public void NotifyAllRoutesByExactTypeInPriorityOrder()
        {
            var messenger = new TypeMessenger();
            var seen = new List<string>();
            // Handlers for Base do not fire for a Derived message; routing is by exact type.
            messenger.Subscribe<Base>(new Action<Base>(b => seen.Add("base")));
            // Priority 5 runs after the default, and equal priorities run in subscription order.
            messenger.Subscribe<Derived>(new Action<Derived>(d => seen.Add("late")), 5);
            messenger.Subscribe<Derived>(new Action<Derived>(d => seen.Add("first")));
            messenger.Subscribe<Derived>(new Action<Derived>(d => seen.Add("second")));
            // A handler without a parameter under a type key is not called by NotifyAll.
            messenger.Subscribe<Derived>(new Action(() => seen.Add("no parameter")));

            messenger.NotifyAll(new Derived());

            Assert.Equal(new[] { "first", "second", "late" }, seen);
        }

        [Fact]
        public void UnsubscribeByCallbackKeyAndTarget()
        {
            var messenger = new TypeMessenger();
            var seen = new List<string>();
            var r1 = new Recorder(seen, "1");
            var r2 = new Recorder(seen, "2");
            messenger.Subscribe<string>(new Action<string>(r1.Handle));
            messenger.Subscribe<string>(new Action<string>(r2.Handle));
            messenger.Subscribe<int>(new Action<int>(i => r1.Handle(i.ToString())));

            // A new delegate to the same method and target matches the stored one, because
            // delegates compare by method and target.
            messenger.Unsubscribe(typeof(string), new Action<string>(r1.Handle));
            messenger.NotifyAll("a");
            Assert.Equal(new[] { "2a" }, seen);

            messenger.Subscribe<string>(new Action<string>(r1.Handle));
            // Removes every handler whose target is r2; r1's newly added handler stays.
            messenger.Unsubscribe((object)r2);
            messenger.NotifyAll("b");
            Assert.Equal(new[] { "2a", "1b" }, seen);

            // Drops all string handlers; the int lambda survives and still reaches r1.
            messenger.Unsubscribe(typeof(string));
            messenger.NotifyAll("c");
            messenger.NotifyAll(3);
            Assert.Equal(new[] { "2a", "1b", "13" }, seen);
        }

        [Fact]
        public void NotifyAllAsynReturnsBeforeTheHandlerRuns()
        {
            Logging.Take();
            var messenger = new TypeMessenger();
            var gate = new ManualResetEventSlim();
            var ran = new ManualResetEventSlim();
            // Priority -1 runs the failing handler first; its exception is logged and the next
            // handler still runs.
            messenger.Subscribe<Order>(new Action<Order>(o => { throw new InvalidOperationException("handler failed"); }), -1);
            messenger.Subscribe<Order>(new Action<Order>(o => { gate.Wait(5000); ran.Set(); }));

            // Returns at once, while the second handler blocks on gate until the test opens it, so
            // ran cannot be set yet.
            messenger.NotifyAllAsyn(new Order());

            Assert.False(ran.IsSet);
            gate.Set();
            Assert.True(ran.Wait(5000));
            // Read after the handlers finished, so the logged failure is already captured.
            Assert.Contains(Logging.Take(), line => line.Contains("handler failed"));
        }

        [Fact]
        public void NotifyAllWhileAnotherThreadSubscribes()
        {
            var messenger = new IVSGeneralMessenger();
            Action handler = () => { };
            // Another thread keeps adding and removing the key while this thread notifies; the
            // test passes if NotifyAll never throws during the change.
            var other = new Thread(() =>
            {
                for (int i = 0; i < 20000; i++)
                {
                    messenger.Subscribe("k", handler);
                    messenger.Unsubscribe("k");
                }
            });
            other.Start();
            while (other.IsAlive)
                messenger.NotifyAll("k");
        }

        [Fact]
        public void GeneralMessengerTakesAnyKeyAndExtraArguments()
        {
            var messenger = new IVSGeneralMessenger();
            string got = null;
            // Extra NotifyAll arguments fill the handler's parameters in order; a key nobody
            // subscribed to is ignored.
            messenger.Subscribe("evt", new Action<int, string>((i, s) => got = s + i));
            messenger.NotifyAll("evt", 1, "a");
            messenger.NotifyAll("other", 2, "b");
            Assert.Equal("a1", got);
        }

        [Fact]
        public void OnceOffSubscriptionsFireOnce()
        {
            var messenger = new OnceOffMessenger();
            var count = 0;
            messenger.Subscribe("k", new Action(() => count++));
            messenger.Subscribe("k", new Action(() => count += 10));
            // Both handlers run on the first notify and are then removed, so the count stays 1 +
            // 10 = 11.
            messenger.NotifyAll("k");
            messenger.NotifyAll("k");
            Assert.Equal(11, count);

            var ran = new ManualResetEventSlim();
            // In the asynchronous run a throwing handler does not stop the next one.
            messenger.Subscribe("a", new Action(() => { throw new InvalidOperationException(); }));
            messenger.Subscribe("a", new Action(ran.Set));
            messenger.NotifyAllAsyn("a");
            Assert.True(ran.Wait(5000));
        }

        class Publisher : IVSPublisherAdapter { }

        /// <summary>
        /// Receives only Order messages; OnHandleMessage runs for each one.
        /// </summary>
        class OrderSubscriber : IVSSubscriberAdapter<Order>
        {
            public readonly List<int> Ids = new List<int>();
            public readonly ManualResetEventSlim Received = new ManualResetEventSlim();
            protected override void OnHandleMessage(Order message)
            {
                Ids.Add(message.Id);
                Received.Set();
            }
        }

        [Fact]
        public void AdaptersPublishThroughTheSharedMessenger()
        {
            var subscriber = new OrderSubscriber();
            // Registers on the messenger that ControllerBase also exposes, so one Publisher
            // reaches both handlers.
            subscriber.Subscribe();
            var strings = new List<string>();
            var controller = new ControllerBase();
            Action<string> onString = strings.Add;
            controller.Messenger.Subscribe<string>(onString);
            try
            {
                new Publisher().OnMessage(new Order { Id = 1 });
                // A string sent through the subscriber reaches neither the Order handler nor the
                // string handler on the shared messenger.
                subscriber.OnMessage("not an order");
                new Publisher().OnMessage("plain");
                Assert.Equal(new[] { 1 }, subscriber.Ids);
                Assert.Equal(new[] { "plain" }, strings);

                subscriber.Received.Reset();
                subscriber.OnMessageAsyn(new Order { Id = 2 });
                Assert.True(subscriber.Received.Wait(5000));
                Assert.Equal(new[] { 1, 2 }, subscriber.Ids);
            }
            finally
            {
                // The messenger is shared and outlives the test, so both handlers are removed even
                // when an assertion fails.
                controller.Messenger.Unsubscribe((object)subscriber);
                controller.Messenger.Unsubscribe(typeof(string), onString);
            }
        }

        [Fact]
        public void CommonMessagerClearDropsEveryKey()
        {
            var count = 0;
            // Only OK is subscribed, so CANCEL changes nothing.
            CommonMessager.Messenger.Subscribe(CommonMessagerEnum.OK, new Action(() => count++));
            CommonMessager.Messenger.NotifyAll(CommonMessagerEnum.OK);
            CommonMessager.Messenger.NotifyAll(CommonMessagerEnum.CANCEL);
            Assert.Equal(1, count);

            // Clear removes handlers for every key, so a later OK is no longer counted.
            CommonMessager.Messenger.Clear();
            CommonMessager.Messenger.NotifyAll(CommonMessagerEnum.OK);
            Assert.Equal(1, count);
        }
    }
}
