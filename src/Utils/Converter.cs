/*
 * Converts loosely typed values, mostly strings, into the primitive types listed in ConvertTypes,
 * into enums, or through System.Convert.ChangeType for anything else. ChangeType is the entry
 * point. Strings are parsed with the target type's own Parse method, which throws on bad text,
 * while non-string values go through the To* helpers, which swallow every exception and return a
 * default value. A malformed string therefore raises an exception, but an unconvertible value of
 * another type silently becomes zero, false or DateTime.MinValue.
 */
using System;
using System.Linq;

namespace JALLATIX.EIVS.CoreService.Utils
{
    /// <summary>
    /// 提供操作泛型值类型操作的方法。
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// 提供转换成字符串操作的类型数组。
        /// </summary>
        internal static readonly Type[] ConvertTypes = new Type[]
        {
            typeof (bool),
            typeof (char),
            typeof (sbyte),
            typeof (byte),
            typeof (short),
            typeof (ushort),
            typeof (int),
            typeof (uint),
            typeof (long),
            typeof (ulong),
            typeof (float),
            typeof (double),
            typeof (decimal),
            typeof (DateTime)
        };

        /// <summary>
        /// 将字符串转换成对应的类型。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static object ConvertFromString(string value, Type type)
        {
            // A null string converts to null for every target type.
            if (value == null)
            {
                return null;
            }

            // Indexes into ConvertTypes select the target, so reordering that array changes every
            // branch here and in ChangeType.
            if (type == ConvertTypes[0])
            {
                // Besides "1" and "0", bool.Parse accepts "True" or "false" in any case and throws
                // FormatException on other text such as "yes".
                if (value == "1")
                {
                    return true;
                }
                else if (value == "0")
                {
                    return false;
                }
                else
                    return bool.Parse(value);
            }

            if (type == ConvertTypes[1])
            {
                // char.Parse needs exactly one character; "ab" throws.
                return char.Parse(value);
            }

            if (type == ConvertTypes[2])
            {
                return sbyte.Parse(value);
            }

            if (type == ConvertTypes[3])
            {
                // The numeric Parse calls use the current culture and throw FormatException on bad
                // text or OverflowException when out of range, for example "300" for byte.
                return byte.Parse(value);
            }

            if (type == ConvertTypes[4])
            {
                return short.Parse(value);
            }

            if (type == ConvertTypes[5])
            {
                return ushort.Parse(value);
            }

            if (type == ConvertTypes[6])
            {
                return int.Parse(value);
            }

            if (type == ConvertTypes[7])
            {
                return uint.Parse(value);
            }

            if (type == ConvertTypes[8])
            {
                return long.Parse(value);
            }

            if (type == ConvertTypes[9])
            {
                return ulong.Parse(value);
            }

            if (type == ConvertTypes[10])
            {
                return float.Parse(value);
            }

            if (type == ConvertTypes[11])
            {
                return double.Parse(value);
            }

            if (type == ConvertTypes[12])
            {
                return decimal.Parse(value);
            }

            if (type == ConvertTypes[13])
            {
                // DateTime.Parse also follows the current culture's date formats.
                return DateTime.Parse(value);
            }

            // ChangeType calls this only for types in ConvertTypes, so it never reaches this line.
            return null;
        }

        /// <summary>
        /// 将字符串转换成对应的类型。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object ChangeType(object value, Type type)
        {
            // Null input yields null even for value-type targets, so callers that unbox the result
            // must handle null.
            if (value == null)
            {
                return null;
            }

            Type valueType = value.GetType();

            // Only a strict subclass passes through unchanged; a value already of exactly the
            // target type falls to the branches below, so an int converted to int is rebuilt by
            // ToInt32.
            if (valueType.IsSubclassOf(type))
            {
                return value;
            }

            // String input for a listed type goes to ConvertFromString, and its parse exceptions
            // propagate out of ChangeType.
            if (ConvertTypes.Contains(type) && valueType == typeof(string))
            {
                return ConvertFromString(value as string, type);
            }

            // Non-string input for listed types uses the helpers below: ChangeType(3.7,
            // typeof(int)) returns 4 and ChangeType(300, typeof(byte)) returns 0.
            if (type == ConvertTypes[0])
            {
                return ToBoolean(value);
            }
            if (type == ConvertTypes[1])
            {
                return ToChar(value);
            }
            if (type == ConvertTypes[2])
            {
                return ToSByte(value);
            }
            if (type == ConvertTypes[3])
            {
                return ToByte(value);
            }
            if (type == ConvertTypes[4])
            {
                return ToInt16(value);
            }
            if (type == ConvertTypes[5])
            {
                return ToUInt16(value);
            }
            if (type == ConvertTypes[6])
            {
                return ToInt32(value);
            }
            if (type == ConvertTypes[7])
            {
                return ToUInt32(value);
            }
            if (type == ConvertTypes[8])
            {
                return ToInt64(value);
            }
            if (type == ConvertTypes[9])
            {
                return ToUInt64(value);
            }
            if (type == ConvertTypes[10])
            {
                return ToSingle(value);
            }
            if (type == ConvertTypes[11])
            {
                return ToDouble(value);
            }
            if (type == ConvertTypes[12])
            {
                return ToDecimal(value);
            }
            if (type == ConvertTypes[13])
            {
                return ToDateTime(value);
            }
            // Enum targets parse the value's text, so both a member name and a number such as 1
            // work; Enum.Parse throws for an unknown name.
            if (type.BaseType == typeof(Enum))
            {
                return Enum.Parse(type, value.ToString());
            }

            // Other targets go to System.Convert.ChangeType, and any exception it throws becomes
            // null, as for an int value with a Guid target.
            try
            {
                return System.Convert.ChangeType(value, type);
            }
            catch
            {
                return null;
            }
        }

        #region 系列操作

        ///<summary>
        /// 将指定的值转换为布尔值。
        ///</summary>
        public static bool ToBoolean(object value)
        {
            try
            {
                // System.Convert.ToBoolean treats null as false and non-zero numbers as true; a
                // failure such as the text "yes" also gives false.
                return System.Convert.ToBoolean(value);
            }
            catch
            {
                return default(bool);
            }
        }

        ///<summary>
        /// 将指定的值转换为字节。
        ///</summary>
        public static byte ToByte(object value)
        {
            try
            {
                // An out-of-range value such as 300 throws OverflowException inside and comes back
                // as 0.
                return System.Convert.ToByte(value);
            }
            catch
            {
                return default(byte);
            }
        }

        ///<summary>
        /// 将指定的值转换为字符。
        ///</summary>
        public static char ToChar(object value)
        {
            try
            {
                // Convert.ToChar rejects bool, floating-point and decimal values, and those all
                // come back as '\0'.
                return System.Convert.ToChar(value);
            }
            catch
            {
                return default(char);
            }
        }

        ///<summary>
        /// 将指定的值转换为不可变的<see cref="DateTime"/>。
        ///</summary>
        public static DateTime ToDateTime(object value)
        {
            try
            {
                return System.Convert.ToDateTime(value);
            }
            catch
            {
                // DateTime.MinValue is the same value as default(DateTime), so this helper matches
                // the others.
                return DateTime.MinValue;
            }
        }

        ///<summary>
        /// 将指定的值转换为不可变的<see cref="Decimal"/>。
        ///</summary>
        public static Decimal ToDecimal(object value)
        {
            try
            {
                return System.Convert.ToDecimal(value);
            }
            catch
            {
                return default(Decimal);
            }
        }

        ///<summary>
        /// 将指定的值转换为不可变的<see cref="Double"/>。
        ///</summary>
        public static double ToDouble(object value)
        {
            try
            {
                return System.Convert.ToDouble(value);
            }
            catch
            {
                return default(double);
            }
        }

        ///<summary>
        /// 将指定的值转换为小值整数。
        ///</summary>
        public static Int16 ToInt16(object value)
        {
            try
            {
                return System.Convert.ToInt16(value);
            }
            catch
            {
                return default(Int16);
            }
        }

        ///<summary>
        /// 将指定的值转换为小整数。
        ///</summary>
        public static Int32 ToInt32(object value)
        {
            try
            {
                // Floating-point input is rounded to the nearest integer with ties to even, so 2.5
                // gives 2 and 3.5 gives 4.
                return System.Convert.ToInt32(value);
            }
            catch
            {
                return default(Int32);
            }
        }

        ///<summary>
        /// 将指定的值转换为整数。
        ///</summary>
        public static Int64 ToInt64(object value)
        {
            try
            {
                return System.Convert.ToInt64(value);
            }
            catch
            {
                return default(Int64);
            }
        }

        ///<summary>
        /// 将指定的值转换为整型值。
        ///</summary>
        public static SByte ToSByte(object value)
        {
            try
            {
                return System.Convert.ToSByte(value);
            }
            catch
            {
                return default(SByte);
            }
        }

        ///<summary>
        /// 将指定的值转换为浮点数。
        ///</summary>
        public static Single ToSingle(object value)
        {
            try
            {
                return System.Convert.ToSingle(value);
            }
            catch
            {
                return default(Single);
            }
        }

        ///<summary>
        /// 将指定的值转换为小值非负整数。
        ///</summary>
        public static UInt16 ToUInt16(object value)
        {
            try
            {
                return System.Convert.ToUInt16(value);
            }
            catch
            {
                return default(UInt16);
            }
        }

        ///<summary>
        /// 将指定的值转换为非负整数。
        ///</summary>
        public static UInt32 ToUInt32(object value)
        {
            try
            {
                // Negative input overflows the unsigned range, so -1 returns 0.
                return System.Convert.ToUInt32(value);
            }
            catch
            {
                return default(UInt32);
            }
        }

        ///<summary>
        /// 将指定的值转换为长型值。
        ///</summary>
        public static UInt64 ToUInt64(object value)
        {
            try
            {
                // As with the other helpers, null input returns 0 through System.Convert rather
                // than through an exception.
                return System.Convert.ToUInt64(value);
            }
            catch
            {
                return default(UInt64);
            }
        }

        #endregion
    }
}
