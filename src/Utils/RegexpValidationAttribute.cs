/*
 * Validates a value's text against a regex, an optional length range and an optional UTF-8 byte
 * limit, all set up by the constructor from a comma-separated parameter string. The same
 * parameters fill "{PARAM=i}" placeholders in the pattern and "{i}" placeholders in the
 * description returned by GetDesc.
 */
using System.Text;
using System.ComponentModel;
using System;
using System.Text.RegularExpressions;
using JALLATIX.EIVS.CoreService.Extensions;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class RegexpValidationAttribute : Attribute, IValidationRule
    {
        string regexpString = "";

        /// <summary>
        /// 传递参数，支持放到正则表达式或描述中
        /// 正则中支持如“{PARAM=0}”的形式标识
        /// </summary>
        string Parameters { get; set; }

        private Regex regexp;

        private int minLength;

        private int maxLength;

        public bool CanBeNull { get; set; }

        public string RegexpString
        {
            get { return regexpString; }
            // The regex is recompiled only when the pattern text changes, so the constructor's
            // placeholder loop rebuilds it once for each substitution that alters the pattern.
            set
            {
                if (regexpString != value)
                {
                    regexpString = value;
                    regexp = new Regex(value, RegexOptions.IgnorePatternWhitespace);
                }
            }
        }

        /// <summary>
        /// 是否需要对汉字长度的统计
        /// </summary>
        [DefaultValue(false)]
        public bool StatisticChineseChar { get; set; }

        public RegexpValidationAttribute(string regex, string desc, string parameters = "",
            bool canBeNull = false, int byteCount = 0)
        {
            RegexpString = regex;
            RangeDesc = desc;
            Parameters = parameters;
            CanBeNull = canBeNull;
            ByteCount = byteCount;
            // 处理传入的参数
            if (string.IsNullOrEmpty(Parameters))
            {
                return;
            }
            // With parameters "2,10" and CanBeNull false, minLength becomes 2 and maxLength 10,
            // and the pattern's "{PARAM=0}" and "{PARAM=1}" become "2" and "10".
            string[] parameterArr = Parameters.Split(new[] { ',' });
            // 当不可以为空时才需要处理
            if (!CanBeNull)
            {
                try
                {
                    if (parameterArr.Length == 2)
                    {
                        minLength = int.Parse(parameterArr[0]);
                        maxLength = int.Parse(parameterArr[1]);
                    }
                }
                catch (Exception ex)
                {
                    LogService.Error(ex);
                }

            }
            // 对于所有的情形，都需要处理
            for (int i = 0; i < parameterArr.Length; i++)
            {
                string key = "{PARAM=" + i + "}";
                RegexpString = RegexpString.Replace(key, parameterArr[i]);
                // A first parameter of "0" makes the value optional only after the range has been
                // parsed. So "0,10" stores maxLength 10, yet Validate skips the length check
                // because CanBeNull is now true.
                if (i == 0 && parameterArr[i] == "0")
                {
                    CanBeNull = true;
                }
            }
        }

        public int ByteCount { get; set; }

        public string RangeDesc { get; set; }

        /// <summary>
        /// For example, parameters "2,10" turn a looked-up text "{0} to {1}" into "2 to 10".
        /// </summary>
        public string GetDesc()
        {
            string s = RangeDesc.FindResource();
            if (string.IsNullOrEmpty(Parameters)) return s;
            string[] p = Parameters.Split(new[] { ',' });
            for (int i = 0; i < p.Length; i++)
            {
                string key = "{" + i + "}";
                s = s.Replace(key, p[i]);
            }
            return s;
        }

        public void Validate(object pValue, out bool pIsValid, out string pErrorMessage)
        {
            // Null becomes an empty string. That string later fails when CanBeNull is false, and
            // otherwise only has to satisfy the regex and the byte limit.
            if (pValue == null)
            {
                pValue = string.Empty;
            }
            var valueText = pValue.ToString();
            pIsValid = true;
            pErrorMessage = "";
            if ( null != regexp)
            {
                // 当正则对象已经被赋值时才需要校验
                var match = regexp.Match(valueText);
                pIsValid = match.Success;
            }

            if (CanBeNull || maxLength <= 0)
            {
                // 如果可以为空或最大长度<=0（说明无长度校验），则无长度校验
            }
            else
            {
                // 长度校验
                int length = valueText.Length;

                // Characters in U+4E00..U+9FBB are counted twice, so "ab中" has length 4 when
                // checked against the range.
                if(StatisticChineseChar == true)
                {
                    // 如果需要统计长度，则采用字符的长度
                    int chineseCount = GetChineseCharacterCount(valueText);
                    // 字符数+汉字数（这样比较主要是顾及数据库的存储）
                    length = chineseCount + length;
                }

                // Both bounds are inclusive. With a range of 2..10, lengths 2 and 10 pass, while 1
                // and 11 fail.
                pIsValid = pIsValid && (maxLength > 0 && length >= minLength) && (length <= maxLength);
            }
            if (!CanBeNull && valueText.Length == 0)
            {
                pIsValid = false;
            }
            else if (ByteCount > 0)
            {
                // 进行字节数验证
                byte[] inputBytes = Encoding.UTF8.GetBytes(valueText);
                if (inputBytes.Length > ByteCount)
                {
                    pIsValid = false;
                }
            }

        }

        /// <summary>
        /// 获取字符串中的汉字的数量
        /// </summary>
        /// <param name="pStr"></param>
        /// <returns></returns>
        private int GetChineseCharacterCount(string pStr)
        {
            int count = 0;
            if (!string.IsNullOrEmpty(pStr))
            {
                char[] arr = pStr.ToCharArray();
                foreach (char c in arr)
                {
                    if (c >= 0x4e00 && c <= 0x9fbb)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }
}
