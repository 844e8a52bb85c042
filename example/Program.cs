/*
 * Runs the library once from a console. log4net is sent to the console with a level-and-message
 * pattern, then LogService is started with the level opened fully. A TypeMessenger delivers an
 * Order to a subscribed handler, another Order is written to XML and read back, and a 1..100 range
 * attribute checks two string values.
 */
using System;
using JALLATIX.EIVS.CoreService;
using JALLATIX.EIVS.CoreService.Utils;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace Example
{
    public class Order
    {
        public int Id { get; set; }
        public string Customer { get; set; }
    }

    static class Program
    {
        static void Main()
        {
            BasicConfigurator.Configure(new ConsoleAppender { Layout = new PatternLayout("log: %level %message%newline") });
            LogService.Init();
            LogService.SetLogLevel("ALL");
            LogService.Debug("debug is on: " + LogService.IsDebugEnabled);

            var messenger = new TypeMessenger();
            messenger.Subscribe<Order>(new Action<Order>(o => Console.WriteLine("received order " + o.Id + " for " + o.Customer)));
            messenger.NotifyAll(new Order { Id = 7, Customer = "Ann" });

            var xml = Serializer.SerializeToXml(new Order { Id = 8, Customer = "Bob" });
            Console.WriteLine("xml: " + xml);
            var back = Serializer.DeserializeToEntity<Order>(xml);
            Console.WriteLine("read back: " + back.Id + " " + back.Customer);

            var range = new RangeValidationAttribute(1, 100);
            foreach (var value in new object[] { "42", "420" })
            {
                bool valid;
                string message;
                // The verdict comes back through the out parameter valid; message is filled in but
                // not printed here.
                range.Validate(value, out valid, out message);
                Console.WriteLine(value + " in 1..100: " + valid);
            }
        }
    }
}
