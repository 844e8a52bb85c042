/*
 * Marks a method as the handler for one message type and records how its parameters map to XML
 * node paths. The constructors take the type, either as text or as any object's ToString, plus a
 * string "name1:path1,name2:path2". ParseParamInfos turns that string into ParamInfos entries.
 */
using System;
using System.ComponentModel;
using JALLATIX.EIVS.CoreService.Extensions;

namespace JALLATIX.EIVS.CoreService.Utils
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class XmlMsgHandlerAttribute : Attribute
    {
        public XmlMsgHandlerAttribute()
        {
            ParamInfos = new System.Collections.Generic.List<XmlNodeParamInfo>();
        }

        public XmlMsgHandlerAttribute(string msgType, string paramInfos):this()
        {
            MsgType = msgType;
            // 分析处理参数的信息，格式为：参数名称1:路径1,参数名称2:路径2...
            ParseParamInfos(paramInfos);
        }

        public XmlMsgHandlerAttribute(Object msgType, string paramInfos):this()
        {
            MsgType = msgType.ToString();
            // 分析处理参数的信息，格式为：参数名称1:路径1,参数名称2:路径2...
            ParseParamInfos(paramInfos);
        }

        public string  Description { get; set; }

        protected void ParseParamInfos(string paramString)
        {
            // Each piece must split on ':' into exactly two parts, and braces and spaces are
            // trimmed from both ends. So "{ id : /msg/id }" yields the name "id" and the path
            // "/msg/id". Pieces with an empty name or path are skipped.
            var parms = paramString.Split(new[] {','});
            foreach (var s in parms)
            {
                var m = s.Split(new[] {':'});
                if (m.Length != 2) continue;

                var paramName = m[0].Trim(TrimArray);
                var nodePath = m[1].Trim(TrimArray);
                if (!string.IsNullOrEmpty(paramName) && !string.IsNullOrEmpty(nodePath))
                {
                    ParamInfos.Add(new XmlNodeParamInfo{ParamName = paramName,NodePath = nodePath});
                }
            }
        }

        public string MsgType { get; protected set; }

        public System.Collections.Generic.List<XmlNodeParamInfo> ParamInfos { get; private set; }
        /// <summary>
        /// MsgType节点的参数信息
        /// </summary>
        public class XmlNodeParamInfo
        {
            public string NodePath { get; set; }

            public string ParamName { get; set; }

        }

        private static readonly char[] TrimArray = "{ }".ToCharArray();
    }
}
