using System;
using System.ComponentModel;
using System.Globalization;
using SlimDX;

namespace MelleVex.Data
{
    /// <summary>
    /// Converts values to and from IMML attribute text. Numbers use the invariant culture, so
    /// Vector3 reads and writes as "x,y,z", RGB as "#rrggbb", DateTime in round-trip form.
    /// </summary>
    public static class TypeConvert
    {
        /// <summary>
        /// Writes a value as attribute text; null gives null.
        /// </summary>
        public static string Parse(object value)
        {
            if (value == null)
                return null;
            if (value is string)
                return (string)value;
            if (value is float)
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is double)
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is DateTime)
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            if (value is TimeSpan)
                return ((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture);
            if (value is Vector3)
            {
                Vector3 v = (Vector3)value;
                return Parse(v.X) + "," + Parse(v.Y) + "," + Parse(v.Z);
            }
            if (value is IFormattable)
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }

        /// <summary>
        /// Reads attribute text as a value of the given type. Text that does not fit the type throws.
        /// </summary>
        public static object Parse(string value, Type type)
        {
            if (type == typeof(string))
                return value;
            if (type == typeof(bool))
                return bool.Parse(value);
            if (type == typeof(int))
                return int.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(float))
                return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            if (type == typeof(double))
                return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            if (type == typeof(DateTime))
                return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(TimeSpan))
                return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
            if (type.IsEnum)
                return Enum.Parse(type, value, true);
            if (type == typeof(Vector3))
            {
                string[] parts = value.Split(',');
                if (parts.Length != 3)
                    throw new FormatException("A Vector3 is written as x,y,z: " + value);
                return new Vector3((float)Parse(parts[0].Trim(), typeof(float)),
                    (float)Parse(parts[1].Trim(), typeof(float)), (float)Parse(parts[2].Trim(), typeof(float)));
            }
            if (type == typeof(RGB))
                return new RGB(value);
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
        }
    }
}
