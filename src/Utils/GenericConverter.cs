/*
 * Converts values to and from invariant-culture strings using the type's TypeConverter. Conversion
 * errors are logged and replaced by a default value.
 */
using System;
using System.ComponentModel;
using ICSharpCode.Core;

namespace JALLATIX.EIVS.CoreService.Utils
{
    static class GenericConverter
    {
        public static T FromString<T>(string v, T defaultValue)
        {
            if (string.IsNullOrEmpty(v)) return defaultValue;
            // Strings pass through unchanged, so no converter is looked up for them.
            if (typeof(T) == typeof(string)) return (T)(object)v;

            try
            {
                TypeConverter conv = TypeDescriptor.GetConverter(typeof(T));
                // A conversion exception, such as "abc" for int, is logged at Info level, and
                // defaultValue is returned instead of throwing.
                return (T)conv.ConvertFromInvariantString(v);
            }
            catch (Exception ex)
            {
                LoggingService.Info(ex);
                return defaultValue;
            }
        }

        public static string ToString<T>(T val)
        {
            string result;

            if (typeof(T) == typeof(string))
            {
                result = (string)(object)val;
                // An empty string comes back as null, the same way an empty conversion result or a
                // failed conversion does.
                return string.IsNullOrEmpty(result) ? null : result;
            }

            try
            {
                TypeConverter conv = TypeDescriptor.GetConverter(typeof(T));
                result = conv.ConvertToInvariantString(val);
                return string.IsNullOrEmpty(result) ? null : result;
            }
            catch (Exception ex)
            {
                LoggingService.Info(ex);
                return null;
            }
        }
    }
}
