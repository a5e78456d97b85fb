/*
 * Inverts a boolean binding value in WPF data binding, and only in the source-to-target direction.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace MelleVex.Design.Converters
{
    public class OppositeBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only bool values are negated; null and any other value pass through unchanged, so
            // true becomes false but a string is returned as is.
            if (value is bool)
                return !((bool)value);
            else
                return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any two-way binding that pushes a value back through this converter will throw here.
            throw new NotSupportedException();
        }
    }
}
