/*
 * Dispatches XML messages to methods marked with XmlMsgHandlerAttribute on registered handler
 * objects. AddHandler reflects over a handler and stores one descriptor per marked method, holding
 * the handler only through a WeakReference. ProcessDocument reads the message type, selects every
 * descriptor whose parsed type list contains it and invokes each one. Arguments are matched to the
 * attribute's ParamInfos by name and read from XML nodes, with non-simple types deserialized by
 * XmlSerializer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class XmlMsgHandlerManager
    {
        internal class XmlMsgHandlerMethodDescriptor
        {
            public ReadOnlyCollection<string> MsgTypes { get; private set; }

            /// <summary>
            /// Once the handler is collected, Target is null, so Invoke skips the call and
            /// AddHandler later prunes the entry.
            /// </summary>
            public WeakReference Instance { get; set; }

            public MethodInfo MethodInfo { get; set; }

            public XmlMsgHandlerAttribute Attribute { get; private set; }

            public XmlMsgHandlerMethodDescriptor(XmlMsgHandlerAttribute attribute)
            {
                Attribute = attribute;

                // For example, MsgType "A| B ||C" splits to "A", " B ", "" and "C" and keeps "A",
                // "B" and "C"; later lookups compare these exactly and case-sensitively.
                var msgTypes = Attribute.MsgType.Split('|');
                MsgTypes = msgTypes.Where(p => !string.IsNullOrWhiteSpace(p))
                    .Select(p => p.Trim()).ToList()
                    .AsReadOnly();
            }

            /// <summary>
            /// A null document, reachable only through the two-argument ProcessDocument, calls the
            /// method with no arguments, so it suits only parameterless methods. Any failure, from
            /// a missing parameter to an exception in the handler, is logged and stops here.
            /// </summary>
            public void Invoke(string msgType, XmlDocument document)
            {
                try
                {
                    if (document == null)
                    {
                        if (Instance.Target != null)
                        {
                            LogService.DebugFormatted("Invoke event method,{0},{1}", msgType, Instance.ToString());
                            MethodInfo.Invoke(Instance.Target, null);
                        }
                    }
                    else
                    {
                        if (Instance.Target != null)
                        {
                            LogService.DebugFormatted("Invoke event method,{0},{1},{2}", msgType, Instance.ToString(), document);
                            var param = GetParameters(document.DocumentElement, Attribute, MethodInfo.GetParameters());
                            MethodInfo.Invoke(Instance.Target, param);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogService.Error("Invoke event method exception,", ex);
                }
            }

            /// <summary>
            /// Builds arguments in declaration order, matching each parameter name, ignoring case,
            /// to a ParamInfo whose NodePath is evaluated from the document element. An unmatched
            /// optional parameter takes its default, an unmatched required one throws, and a path
            /// selecting nothing passes null; e.g. Handle(string id, int count = 5) with only an
            /// "ID" ParamInfo gets the ID node's value and 5.
            /// </summary>
            private static object[] GetParameters(XmlElement element, XmlMsgHandlerAttribute attribute, IEnumerable<ParameterInfo> parameters)
            {
                var paramList = new List<object>();
                foreach (var parameter in parameters)
                {
                    var pathInfo = attribute.ParamInfos.Find(
                        p => string.Equals(p.ParamName, parameter.Name, StringComparison.OrdinalIgnoreCase)
                    );
                    if (pathInfo == null)
                    {
                        if (parameter.IsOptional)
                        {
                            paramList.Add(parameter.DefaultValue);
                        }
                        else
                        {
                            throw new Exception(string.Format("XmlMsgHandlerManager.GetParameters parameter '{0}' not found.", parameter.Name));
                        }
                    }
                    else
                    {
                        var node = element.SelectSingleNode(pathInfo.NodePath);
                        paramList.Add(node != null ? Convert(parameter.ParameterType, node) : null);
                    }
                }
                return paramList.ToArray();
            }

            /// <summary>
            /// True for IEnumerable&lt;T&gt; itself or any type implementing it, such as arrays and
            /// List&lt;T&gt;; string also qualifies through IEnumerable&lt;char&gt;.
            /// </summary>
            private static bool IsIEnumerableGenericType(Type type)
            {
                return (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)) ||
                       type
                           .GetInterfaces().Where(i => i.IsGenericType)
                           .Select(i => i.GetGenericTypeDefinition())
                           .Any(i => i == typeof(IEnumerable<>));
            }

            /// <summary>
            /// Branch order matters: string implements IEnumerable&lt;char&gt;, so it must be
            /// handled before the collection branch, which would otherwise take it.
            /// </summary>
            private static object Convert(Type type, XmlNode node)
            {
                if (type.IsValueType)
                {
                    return Converter.ChangeType(node.InnerText, type);
                }
                if (type == typeof(string))
                {
                    // Text-first content returns InnerText, e.g. <Name>abc</Name> gives "abc";
                    // content starting with an element returns InnerXml, e.g. <Body><a/>x</Body>
                    // gives "<a/>x"; an empty element gives an empty string.
                    if (node.HasChildNodes)
                    {
                        if (node.FirstChild.NodeType == XmlNodeType.Text)
                        {
                            return node.InnerText;
                        }
                    }
                    return node.InnerXml;
                }
                if (IsIEnumerableGenericType(type))
                {
                    // Uses the array's element type, or else the first generic argument, so this
                    // assumes the parameter type is an array, IEnumerable<T> or a type whose first
                    // argument is the element.
                    var objType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    var listType = typeof(List<>).MakeGenericType(objType);
                    var list = (IList) Activator.CreateInstance(listType);
                    // Each child node is deserialized on its own as one item; a child that fails
                    // is written to the console and skipped, so the result can hold fewer items
                    // than there are children.
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        using (var reader = new XmlNodeReader(childNode))
                        {
                            var xmlSerializer = new XmlSerializer(objType);
                            try
                            {
                                list.Add(xmlSerializer.Deserialize(reader));
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.ToString());
                            }
                        }
                    }
                    // A List<T>, or its array for an array parameter, so any other parameter type
                    // must accept a List<T>.
                    return type.IsArray ? listType.GetMethod("ToArray").Invoke(list, null) : list;
                }
                else
                {
                    using (var reader = new XmlNodeReader(node))
                    {
                        // The node itself is the root for XmlSerializer, so its element name must
                        // match the root name expected for the type, or deserialization throws.
                        var xmlSerializer = new XmlSerializer(type);
                        try
                        {
                            return xmlSerializer.Deserialize(reader);
                        }
                        catch (Exception ex)
                        {
                            // Deserialization failure is logged and passes null to the handler.
                            LogService.Error(ex);
                            return null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// XPath from which the one-argument ProcessDocument reads the message type.
        /// </summary>
        private readonly string _msgTypePath;
        /// <summary>
        /// Entries are appended with no duplicate check, so adding one handler twice makes each
        /// matching message invoke its methods twice.
        /// </summary>
        private readonly List<XmlMsgHandlerMethodDescriptor> _xmlMsgHandlerMethodDescriptors = new List<XmlMsgHandlerMethodDescriptor>();

        public XmlMsgHandlerManager(string msgTypePath = "/MESSAGE/CV_HEADER/MSG_TYPE")
        {
            _msgTypePath = msgTypePath;
        }

        /// <summary>
        /// Dead entries are pruned first, so the list does not keep growing.
        /// </summary>
        public void AddHandler(object handler)
        {
            ClearObjectNotUsed();
            _xmlMsgHandlerMethodDescriptors.AddRange(GetAttributes(handler));
        }

        public void RemoveHandler(object handler)
        {
            // Matches by reference identity; a handler that was never added leaves the list
            // unchanged.
            _xmlMsgHandlerMethodDescriptors.RemoveAll(
                p => ReferenceEquals(p.Instance.Target, handler)
            );
        }

        private void ClearObjectNotUsed()
        {
            _xmlMsgHandlerMethodDescriptors.RemoveAll(p => p.Instance.Target == null);
        }

        public void ClearHandler()
        {
            _xmlMsgHandlerMethodDescriptors.Clear();
        }

        private IEnumerable<XmlMsgHandlerMethodDescriptor> GetAttributes(object handler)
        {
            var type = handler.GetType();
            // Looks at public methods, inherited ones included, and uses only the first
            // XmlMsgHandlerAttribute found on each.
            return type.GetMethods()
                .Select(method => new
                {
                    method,
                    attrs = method.GetCustomAttributes(typeof(XmlMsgHandlerAttribute), true)
                }).Where(e => e.attrs.Length > 0)
                .Select(e => new XmlMsgHandlerMethodDescriptor((XmlMsgHandlerAttribute) e.attrs[0])
                {
                    Instance = new WeakReference(handler),
                    MethodInfo = e.method
                });
        }

        /// <summary>
        /// Reads the message type from the node at the manager's msgTypePath and hands on; a
        /// document without that node does nothing.
        /// </summary>
        public void ProcessDocument(XmlDocument document)
        {
            var typeNode = document.SelectSingleNode(_msgTypePath);
            // The node text is not trimmed: <MSG_TYPE> Alarm </MSG_TYPE> yields " Alarm ", which
            // does not match a registered "Alarm".
            ProcessDocument(document, typeNode != null ? typeNode.InnerText : null);
        }

        public void ProcessDocument(XmlDocument document, string eventType)
        {
            try
            {
                if (!string.IsNullOrEmpty(eventType))
                {
                    // Copying the matches first lets a handler add or remove handlers during
                    // dispatch without disturbing this iteration.
                    var methodDescriptors = _xmlMsgHandlerMethodDescriptors
                        .Where(p => p.MsgTypes.Contains(eventType))
                        .ToList();
                    // Each descriptor catches its own errors, so one failing handler does not stop
                    // the rest.
                    methodDescriptors.ForEach(p => p.Invoke(eventType, document));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
    }
}
