/*
 * Turns an object graph into compact JSON text by dispatching on each value's runtime type,
 * recursing into nested values. ToJSON owns a single StringBuilder that WriteValue, WriteObject,
 * WritePair and WriteString all append to. WriteValue tests types in a fixed order (null, string,
 * bool, enum, number, JsonData, dictionary, list) and hands anything else to WriteObject, which
 * walks public fields and properties by reflection. WritePair shares a ref flag with its caller so
 * that commas fall only between members.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace fastJSON {
    /// <summary>
    /// Writes what a JsonData can hold as compact JSON text.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Returns obj as compact JSON text.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToJSON(object obj)
        {
            StringBuilder sb = new StringBuilder();
            WriteValue(sb, obj);
            return sb.ToString();
        }

        private static void WriteValue(StringBuilder sb, object obj)
        {
            if (obj == null) {
                sb.Append("null");
            } else if (obj is string) {
                WriteString(sb, (string)obj);
            } else if (obj is bool) {
                sb.Append((bool)obj ? "true" : "false");
            } else if (obj is Enum) {
                // Enums are written as their names, which is how JsonData reads them back.
                WriteString(sb, obj.ToString());
            } else if (IsNumber(obj)) {
                // Invariant culture keeps the decimal point fixed: 2.5f is written as 2.5 even
                // when the current culture would print 2,5.
                sb.Append(((IFormattable)obj).ToString(null, CultureInfo.InvariantCulture));
            } else if (obj is JsonData) {
                // JsonData is tested before IDictionary and IList, so its own ToString decides the
                // text.
                sb.Append(obj.ToString());
            } else if (obj is IDictionary) {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in (IDictionary)obj) {
                    // Keys are written through ToString, and members appear in the dictionary's
                    // enumeration order.
                    WritePair(sb, entry.Key.ToString(), entry.Value, ref first);
                }
                sb.Append('}');
            } else if (obj is IList) {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IList)obj) {
                    if (!first) {
                        sb.Append(',');
                    }
                    first = false;
                    WriteValue(sb, item);
                }
                sb.Append(']');
            } else {
                WriteObject(sb, obj);
            }
        }

        /// <summary>
        /// Type.GetTypeCode gives an enum its underlying integer code, so an enum would pass this
        /// range; WriteValue tests Enum first for that reason. Boolean and Char sit below SByte and
        /// are not counted.
        /// </summary>
        private static bool IsNumber(object obj)
        {
            TypeCode code = Type.GetTypeCode(obj.GetType());
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }

        private static void WriteObject(StringBuilder sb, object obj)
        {
            // Public instance fields first, then readable public properties without index
            // parameters; a [SkipOnNull] member whose value is null is left out.
            Type type = obj.GetType();
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                object value = field.GetValue(obj);
                if (value != null || !field.IsDefined(typeof(SkipOnNullAttribute), true)) {
                    WritePair(sb, field.Name, value, ref first);
                }
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                // Write-only properties and indexers are skipped because GetValue with no index
                // arguments can't read them.
                if (property.GetGetMethod() == null || property.GetIndexParameters().Length > 0) {
                    continue;
                }
                object value = property.GetValue(obj, null);
                if (value != null || !property.IsDefined(typeof(SkipOnNullAttribute), true)) {
                    WritePair(sb, property.Name, value, ref first);
                }
            }
            sb.Append('}');
        }

        /// <summary>
        /// Appends one "name":value member; first belongs to the caller's object and is cleared
        /// after the first member, so each later call prefixes a comma.
        /// </summary>
        private static void WritePair(StringBuilder sb, string name, object value, ref bool first)
        {
            if (!first) {
                sb.Append(',');
            }
            first = false;
            WriteString(sb, name);
            sb.Append(':');
            WriteValue(sb, value);
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s) {
                switch (c) {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        } else {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
