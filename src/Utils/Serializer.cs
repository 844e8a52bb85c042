/*
 * Converts objects to and from XML strings with XmlSerializer. Serialization writes UTF-8 text
 * without the default xsi and xsd declarations and strips the XML declaration; if it fails, it
 * retries with a serializer that knows the runtime type, cached per type pair. Deserialization
 * reads with a lenient XmlTextReader; when the failure is an invalid character, TrySafeDeserialize
 * wraps the offending text in CDATA and feeds it back to DeserializeToEntity. Other
 * deserialization errors are logged with the input and rethrown as IVSException with code
 * 999102604. The list helpers serialize items one after another or deserialize nodes one by one
 * through DeserializeToEntity.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using JALLATIX.EIVS.CoreService.Exceptions;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public static class Serializer
    {
        /// <summary>
        /// A serializer built with extra types makes a new assembly each time that is never freed,
        /// so each pair of declared and runtime type is built once.
        /// </summary>
        private static readonly ConcurrentDictionary<Tuple<Type, Type>, XmlSerializer> ExtraTypeSerializers = new ConcurrentDictionary<Tuple<Type, Type>, XmlSerializer>();

        /// <summary>
        /// First tries a serializer built for the declared type T; if that throws for any reason,
        /// such as t being a subclass T's serializer does not know, the catch retries with the
        /// runtime type passed as an extra known type.
        /// </summary>
        public static string SerializeToXml<T>(T t)
        {
            try
            {
                var xserializer = new XmlSerializer(typeof(T));
                using (var sw = new StringWriterWithEncoding(Encoding.UTF8))
                {
                    using (XmlWriter writer = new XmlTextWriter(sw))
                    {
                        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                        // An empty prefix mapped to an empty namespace keeps the serializer from
                        // adding its default xsi and xsd declarations to the root element.
                        namespaces.Add(string.Empty, string.Empty);
                        xserializer.Serialize(writer, t, namespaces);
                        // Replace removes only this exact declaration text, so a declaration
                        // written in any other form stays in the result.
                        return sw.ToString().Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                    }
                }
            }
            catch (Exception e)
            {
                LogService.Info("catch an exception when SerializeToXml" + e);
                // Keyed by declared and runtime type, so each pair builds its extra-type
                // serializer once; with concurrent callers GetOrAdd may run the factory more than
                // once but keeps a single instance.
                var xserializer = ExtraTypeSerializers.GetOrAdd(Tuple.Create(typeof(T), t.GetType()), k => new XmlSerializer(k.Item1, new Type[] { k.Item2 }));
                using (var sw = new StringWriterWithEncoding(Encoding.UTF8))
                {
                    using (XmlWriter writer = new XmlTextWriter(sw))
                    {
                        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                        namespaces.Add(string.Empty, string.Empty);
                        xserializer.Serialize(writer, t, namespaces);
                        return sw.ToString().Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                    }
                }
            }

        }

        /// <summary>
        /// Uses the object's runtime type as the root type, so a subclass is written under its own
        /// element name; the fallback passes that same type as both root and extra type.
        /// </summary>
        public static string SerializeToXmlOnSubClass(object t)
        {
            try
            {
                var xserializer = new XmlSerializer(t.GetType());
                using (var sw = new StringWriterWithEncoding(Encoding.UTF8))
                {
                    using (XmlWriter writer = new XmlTextWriter(sw))
                    {
                        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                        namespaces.Add(string.Empty, string.Empty);
                        xserializer.Serialize(writer, t, namespaces);
                       return sw.ToString().Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                    }
                }
            }
            catch (Exception e)
            {
                LogService.Info("catch an exception when SerializeToXml" + e);
                var xserializer = ExtraTypeSerializers.GetOrAdd(Tuple.Create(t.GetType(), t.GetType()), k => new XmlSerializer(k.Item1, new Type[] { k.Item2 }));
                using (var sw = new StringWriterWithEncoding(Encoding.UTF8))
                {
                    using (XmlWriter writer = new XmlTextWriter(sw))
                    {
                        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                        namespaces.Add(string.Empty, string.Empty);
                        xserializer.Serialize(writer, t, namespaces);
                        return sw.ToString().Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                    }
                }
            }

        }

        /// <summary>
        /// Serializes each item as its own fragment and concatenates them with no separator; an
        /// empty list gives an empty string, or "&lt;root&gt;&lt;/root&gt;" when rootName is set.
        /// </summary>
        public static string SerializeToXml<T>(this List<T> list, string rootName = null)
        {
            // Built once for T and reused for every item in the list.
            var xserializer = new XmlSerializer(typeof(T));
            var sb = new StringBuilder();
            foreach (T item in list)
            {
                using (var sw = new StringWriterWithEncoding(Encoding.UTF8))
                {
                    using (XmlWriter writer = new XmlTextWriter(sw))
                    {
                        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                        namespaces.Add(string.Empty, string.Empty);
                        xserializer.Serialize(writer, item, namespaces);
                        var result = sw.ToString().Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                        sb.Append(result);
                    }
                }
            }
            if (rootName != null)
            {
                // With rootName "Items", "<" goes in at 0, the name at 1 and ">" at 6, giving
                // "<Items>" before the fragments and "</Items>" after them.
                sb.Insert(0, "<").
                    Insert(1, rootName).
                    Insert(rootName.Length + 1, ">").
                    Append("</").Append(rootName).Append(">");
            }
            return sb.ToString();
        }

        // 让 XmlException 发挥余热, 在 XmlException 之外依然可以推导出调用错误的位置.
        internal static readonly PropertyInfo ResStringAccessor = typeof(XmlException).GetProperty("ResString", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// 反序列化XML文件到对象实体
        /// </summary>
        /// <param name="node">表示 XML 文档中的单个节点</param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T DeserializeToEntity<T>(XmlNode node)
        {
            // OuterXml turns the node, its own tag included, back into text that the string
            // overload parses.
            return DeserializeToEntity<T>(node.OuterXml);
        }


        /// <summary>
        /// 反序列化XML文件到对象实体
        /// </summary>
        /// <param name="xml">XML字符串</param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T DeserializeToEntity<T>(string xml)
        {
            using (StringReader sr = new StringReader(xml))
            {
                XmlSerializer xmldes = new XmlSerializer(typeof(T));
                try
                {
                    // Detect illegal character from xml.Then retry deserialize safely.
                    // http://stackoverflow.com/questions/422090/in-c-sharp-xmlserializer-giving-illegal-xml-character-warnings-for-escaped-inpu
                    var reader = new XmlTextReader(sr)
                    {
                        // Only significant whitespace is reported.
                        WhitespaceHandling = WhitespaceHandling.Significant,

                        // Resolve the normally illegal whitespace and carriage returns that exist within attributes, per the specified normalization rules.
                        Normalization = true,

                        XmlResolver = null,
                    };
                    try
                    {
                        var re = (T)xmldes.Deserialize(reader);
                        sr.Dispose();
                        return re;
                    }
                    catch (InvalidOperationException e)
                    {
                        // Reads XmlException's non-public ResString through ResStringAccessor;
                        // only the resource key Xml_InvalidCharacter leads to the CDATA retry, and
                        // every other failure is rethrown to the outer catch.
                        if (e.InnerException is XmlException && (string)ResStringAccessor.GetValue(e.InnerException, null) == "Xml_InvalidCharacter")
                        {
                            // The reader is passed as IXmlLineInfo, so TrySafeDeserialize finds
                            // the text to wrap from the line and column where reading stopped.
                            var re = TrySafeDeserialize<T>(xml, reader);
                            sr.Dispose();
                            return re;
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Also receives the rethrow above and anything TrySafeDeserialize throws,
                    // including IVSException from a nested retry, so callers get one IVSException
                    // and the log holds both the message and the whole input.
                    LogService.Error(ex.Message, ex);
                    LogService.Error(xml);
                    throw new IVSException("999102604", "");
                }
            }
        }

        /// <summary>
        /// 在出错位置所在的文本两侧加上 CDATA 标记后重新反序列化。
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="lineInfo"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        internal static T TrySafeDeserialize<T>(string xml, IXmlLineInfo lineInfo)
        {
            // Turns the reader's line and column into a character offset in xml by rebuilding the
            // text line by line up to the error line.
            using (var reader = new StringReader(xml))
            {
                int position = 0;
                var sb = new StringBuilder();

                var line = reader.ReadLine();
                int i = 1;
                while (line != null)
                {
                    if (i == lineInfo.LineNumber)
                    {
                        // sb holds every earlier line, each followed by its line break as xml has
                        // it. With earlier lines of 10 and 20 characters and "\r\n" breaks,
                        // sb.Length is 34; error column 5 then gives position 39.
                        position = sb.Length + lineInfo.LinePosition;
                        break;
                    }
                    sb.Append(line);
                    // ReadLine drops the line break, so the break is copied back from xml at the
                    // same offset: two characters for "\r\n", otherwise one, and none at the end
                    // of the string.
                    sb.Append(xml, sb.Length, Math.Min(xml.Length - sb.Length, string.CompareOrdinal(xml, sb.Length, "\r\n", 0, 2) == 0 ? 2 : 1));
                    line = reader.ReadLine();
                    i++;
                }
                reader.Close();

                // The error line was never reached, so there is no offset; the outer catch in
                // DeserializeToEntity wraps this exception as IVSException.
                if (position == 0)
                {
                    throw new Exception("TrySafeDeserialize error.");
                }
                // The text node runs from just after the nearest '>' at or before position to the
                // next '<' at or after it; with no '>' before it, LastIndexOf gives -1 and the
                // start is 0.
                var leftCdataMarkPosition = xml.LastIndexOf('>', position) + 1;
                var rightCdataMarkPosition = xml.IndexOf('<', position);
                // Text already wrapped still holds the character, which CDATA cannot make legal.
                if (string.CompareOrdinal(xml, leftCdataMarkPosition, "<![CDATA[", 0, 9) == 0)
                {
                    throw new Exception("TrySafeDeserialize error.");
                }
                // In "<a>bad</a>" with position 4, '>' is at 2 and '<' at 6, so "bad" is wrapped
                // and the result is "<a><![CDATA[bad]]></a>".
                var safeXml = xml.Substring(0, leftCdataMarkPosition) + "<![CDATA[" +
                              xml.Substring(leftCdataMarkPosition, rightCdataMarkPosition - leftCdataMarkPosition) +
                              "]]>" + xml.Substring(rightCdataMarkPosition);
                // The rewritten XML goes back through DeserializeToEntity. Another invalid
                // character in other text would start a further retry on the new text.
                return DeserializeToEntity<T>(safeXml);
            }
        }

        /// <summary>
        /// 字符串序列化成泛类型的<see cref="List{T}"/>
        /// </summary>
        /// <param name="xml"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<T> DeserializeToList<T>(this string xml)
        {
            // The root must be the element XmlSerializer uses for List<T>; this overload has no
            // invalid-character retry, and any error is logged with the input and rethrown as
            // IVSException.
            using (TextReader sr = new StringReader(xml))
            {
                try
                {
                    var xmldes = new XmlSerializer(typeof(List<T>));
                    return xmldes.Deserialize(sr) as List<T>;
                }
                catch (Exception ex)
                {
                    LogService.Error(ex);
                    LogService.Error(xml);
                    throw new IVSException("999102604", "");
                }
            }
        }

        /// <summary>
        /// XmlNode序列化成泛类型<see cref="List{T}"/>
        /// </summary>
        /// <param name="node">xml node</param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<T> DeserializeToList<T>(XmlNode node)
        {
            // Each child node except comments is deserialized as its own T through
            // DeserializeToEntity; a null node gives an empty list.
            var list = new List<T>();
            try
            {
                if (node != null)
                {
                    list.AddRange(from XmlNode subNode in node.ChildNodes
                        where subNode.NodeType != XmlNodeType.Comment
                        select DeserializeToEntity<T>(subNode.OuterXml));
                }
            }
            catch (NullReferenceException ex)
            {
                LogService.Error(ex.Message, ex);
                throw new IVSException("999102604", "");
            }
            catch (XmlException e)
            {
                LogService.Error(e.Message, e);
                LogService.Error(node.InnerText);
                throw new IVSException("999102604", "");
            }
            catch (Exception e)
            {
                // An IVSException from a failing child also lands here, so it is logged together
                // with the node's text and rewrapped with the same code.
                LogService.Error(e);
                LogService.Error(node.InnerText);
                throw new IVSException("999102604", "");
            }
            return list;
        }

        /// <summary>
        /// XmlNodeList序列化成泛类型<see cref="List{T}"/>
        /// </summary>
        /// <param name="nodeList"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<T>DeserializeToList<T>(XmlNodeList nodeList)
        {
            // Deserializes every node in the list with no comment filter, unlike the XmlNode
            // overload; a null list gives an empty list.
            var list = new List<T>();
            try
            {
                if (nodeList != null)
                {
                    list.AddRange(nodeList.Cast<XmlNode>()
                        .Select(subNode => DeserializeToEntity<T>(subNode.OuterXml)));
                }
            }
            catch (NullReferenceException ex)
            {
                LogService.Error(ex.Message, ex);
                throw new IVSException("999102604", "");
            }
            catch (XmlException e)
            {
                LogService.Error(e.Message, e);
                throw new IVSException("999102604", "");
            }
            catch (Exception e)
            {
                // Also catches an IVSException from DeserializeToEntity and rethrows a new one
                // with the same code, logging only the exception, not the input.
                LogService.Error(e);
                throw new IVSException("999102604", "");
            }
            return list;
        }
    }
}
