/*
 * Tests Serializer round trips and XmlMsgHandlerManager routing. The serialization tests pin the
 * exact XML text, which has no declaration or namespace attributes, and read lists back from a
 * string, an element or an XPath node list. Any document that does not fit the target type must
 * raise IVSException with one result code. The routing test registers handlers whose XmlMsgHandler
 * attributes name message types and XPath bindings, then sends documents whose MSG_TYPE chooses
 * which methods run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using JALLATIX.EIVS.CoreService.Exceptions;
using JALLATIX.EIVS.CoreService.Utils;
using Xunit;

namespace JALLATIX.EIVS.CoreService.Tests
{
    public class Item
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class SpecialItem : Item
    {
        public bool Special { get; set; }
    }

    public class XmlTests
    {
        public XmlTests()
        {
            Logging.Take();
        }

        [Fact]
        public void SerializeToXmlAndBack()
        {
            var xml = Serializer.SerializeToXml(new Item { Id = 3, Name = "pen" });
            Assert.Equal("<Item><Id>3</Id><Name>pen</Name></Item>", xml);
            var item = Serializer.DeserializeToEntity<Item>(xml);
            Assert.Equal("pen", item.Name);

            Item special = new SpecialItem { Id = 4, Special = true };
            // The root takes the runtime type's name, SpecialItem, even though the variable is
            // typed Item.
            Assert.StartsWith("<SpecialItem><Id>4</Id>", Serializer.SerializeToXmlOnSubClass(special));
        }

        [Fact]
        public void ListsRoundTripFromStringNodeAndNodeList()
        {
            var list = new List<Item> { new Item { Id = 1 }, new Item { Id = 2 } };
            // Without a root name the elements are simply joined; with one they form a document
            // that DeserializeToList can read.
            Assert.Equal("<Item><Id>1</Id></Item><Item><Id>2</Id></Item>", list.SerializeToXml());
            var xml = list.SerializeToXml("ArrayOfItem");
            Assert.Equal(new[] { 1, 2 }, xml.DeserializeToList<Item>().Select(i => i.Id));

            var doc = new XmlDocument();
            doc.LoadXml("<Items><!-- note --><Item><Id>5</Id></Item><Item><Id>6</Id></Item></Items>");
            // The comment node is skipped, and only Item elements become entities.
            Assert.Equal(new[] { 5, 6 }, Serializer.DeserializeToList<Item>(doc.DocumentElement).Select(i => i.Id));
            // The XPath selects only the item whose Id is 6.
            Assert.Equal(new[] { 6 }, Serializer.DeserializeToList<Item>(doc.SelectNodes("/Items/Item[Id=6]")).Select(i => i.Id));
            Assert.Equal(6, Serializer.DeserializeToEntity<Item>(doc.DocumentElement.LastChild).Id);
        }

        [Fact]
        public void ADocumentThatDoesNotFitThrows()
        {
            // A wrong root, an unclosed element and an unexpected child all give the same result
            // code.
            Assert.Equal("999102604", Assert.Throws<IVSException>(() => Serializer.DeserializeToEntity<Item>("<Other/>")).ResultCode);
            Assert.Equal("999102604", Assert.Throws<IVSException>(() => "<Item>".DeserializeToList<Item>()).ResultCode);
            var doc = new XmlDocument();
            doc.LoadXml("<Items><Other/></Items>");
            Assert.Equal("999102604", Assert.Throws<IVSException>(() => Serializer.DeserializeToList<Item>(doc.DocumentElement)).ResultCode);
        }

        public class Handler
        {
            public readonly List<string> Calls = new List<string>();

            /// <summary>
            /// "A| B" routes both A and B messages here. Each name:path pair binds a parameter to
            /// an XPath, and note, which is left unbound, keeps its default "none".
            /// </summary>
            [XmlMsgHandler("A| B", "{id:/MESSAGE/BODY/ID}, name:/MESSAGE/BODY/NAME, items:/MESSAGE/BODY/ITEMS")]
            public void OnMessage(int id, string name, IEnumerable<Item> items, string note = "none")
            {
                Calls.Add(string.Format("{0} {1} {2} {3}", id, name, string.Join("+", items.Select(i => i.Id)), note));
            }
        }

        public class ArrayHandler
        {
            public Item[] Items;

            [XmlMsgHandler("A", "items:/MESSAGE/BODY/ITEMS")]
            public void OnA(Item[] items)
            {
                Items = items;
            }
        }

        public class ThrowingHandler
        {
            [XmlMsgHandler("B", "")]
            public void OnB()
            {
                throw new InvalidOperationException("handler failed");
            }
        }

        static XmlDocument Message(string type)
        {
            var doc = new XmlDocument();
            // MSG_TYPE under CV_HEADER decides the routing, and BODY carries the values the
            // handlers bind.
            doc.LoadXml("<MESSAGE><CV_HEADER><MSG_TYPE>" + type + "</MSG_TYPE></CV_HEADER><BODY><ID>7</ID><NAME>bob</NAME>" +
                        "<ITEMS><Item><Id>1</Id></Item><Item><Id>2</Id></Item></ITEMS></BODY></MESSAGE>");
            return doc;
        }

        [Fact]
        public void RoutesByTheDocumentsTypeAndBindsParameters()
        {
            var manager = new XmlMsgHandlerManager();
            var thrower = new ThrowingHandler();
            var handler = new Handler();
            var arrays = new ArrayHandler();
            // The thrower is registered first, and its failure on B must not stop Handler from
            // getting B. C matches no handler.
            manager.AddHandler(thrower);
            manager.AddHandler(handler);
            manager.AddHandler(arrays);

            manager.ProcessDocument(Message("B"));
            manager.ProcessDocument(Message("A"));
            manager.ProcessDocument(Message("C"));
            // Handler gets one call for B and one for A. ArrayHandler takes only A and receives
            // the items as an array.
            Assert.Equal(new[] { "7 bob 1+2 none", "7 bob 1+2 none" }, handler.Calls);
            Assert.Equal(new[] { 1, 2 }, arrays.Items.Select(i => i.Id));

            // After removal, a further A reaches only ArrayHandler, so the count stays at 2.
            manager.RemoveHandler(handler);
            manager.ProcessDocument(Message("A"));
            Assert.Equal(2, handler.Calls.Count);
            GC.KeepAlive(thrower);
        }
    }
}
