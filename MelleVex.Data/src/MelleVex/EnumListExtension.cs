/*
 * Turns an enum type into an array for XAML markup to use, such as a list of choices. The EnumType
 * setter accepts only enum types or nullable enum types, so EnumType must be set before
 * ProvideValue runs. ProvideValue returns one of three things: the enum's own values, those values
 * after a leading null slot when the type is nullable, or display strings when AsString is true.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Reflection;
using System.ComponentModel;
#endregion <<<<<<<<<<<<<<<<<<<<<<<<>>>>>>>>>>>>>>>>>>

namespace MelleVex
{
    namespace Data
    {
        public class EnumListExtension : MarkupExtension
        {
            public EnumListExtension()
            {
            }

            public EnumListExtension(Type enumType)
            {
                this.EnumType = enumType;
            }

            private Type _enumType;

            public Type EnumType
            {
                get { return this._enumType; }
                set 
                {
                    if (value != _enumType)
                    {
                        if (null != value)
                        {
                            // GetUnderlyingType returns null for a type that is not nullable, so
                            // the ?? falls back to value itself. For example, DayOfWeek? is
                            // checked as DayOfWeek. A null value skips the check and clears the
                            // type.
                            Type enumType = Nullable.GetUnderlyingType(value) ?? value;
                            if (!enumType.IsEnum)
                            {
                                throw new ArgumentException("Type must be for an Enum.");
                            }
                        }
                        _enumType = value; 
                    }
                }
            }

            private bool _asString;

            public bool AsString
            {
                get { return _asString; }
                set { _asString = value; }
            }

            public override object ProvideValue(IServiceProvider serviceProvider)
            {
                if (null == this._enumType)
                {
                    throw new InvalidOperationException("The EnumType must be specified.");
                }

                Type actualEnumType = Nullable.GetUnderlyingType(_enumType) ?? _enumType;
                Array enumValues = Enum.GetValues(actualEnumType);

                // A plain enum with AsString false gets the Enum.GetValues array back as it is.
                if (actualEnumType == _enumType && !_asString)
                {
                    return enumValues;
                }

                Array tempArray;
                
                if (!_asString)
                {
                    // For a nullable enum the array is one slot longer and values start at index
                    // 1. Index 0 stays null, the "no value" choice.
                    tempArray = Array.CreateInstance(_enumType, enumValues.Length + 1);
                    enumValues.CopyTo(tempArray, 1);
                    return tempArray;
                }

                List<string> strings = new List<string>();

                // A nullable enum in string mode gets a leading null entry, to match the extra
                // slot in the value array.
                if (actualEnumType != _enumType)
                    strings.Add(null);

                foreach (object v in Enum.GetValues(actualEnumType))
                {
                    string description = v.ToString();
                    // Each value from Enum.GetValues is a named member, so its ToString name finds
                    // the matching field.
                    FieldInfo fi = actualEnumType.GetField(description);
                    object[] attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

                    // Only the first DescriptionAttribute counts. Members without one keep their
                    // member name.
                    if (attributes != null && attributes.Length > 0)
                        description = ((DescriptionAttribute)attributes[0]).Description; 

                    strings.Add(description);
                }

                return strings.ToArray();
            }
        }
    }
}
