/*
 * Enum converter whose string form comes from a caption table that subclass constructors fill
 * after this base constructor has run. Converting to string looks up the boxed enum value and
 * falls back to the enum name. Converting from string searches the captions and otherwise lets
 * EnumConverter parse the name. String is the only type offered in either direction.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Collections;

namespace CanonPRLib
{
    public class RussianEnumConverter : EnumConverter
    {
        protected Hashtable standartValues;

        public RussianEnumConverter(Type type)
            : base(type)
        {
            // Capacity is set to the number of enum values; only subclasses add the entries.
            standartValues = new Hashtable(GetStandardValues().Count);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context,
          Type destinationType)
        {
            if (typeof(string) == destinationType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (typeof(string) == sourceType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context,
          CultureInfo culture, object value, Type destinationType)
        {
            if (typeof(string) == destinationType)
            {
                // Keys are boxed enum values, so value must be of the enum type to match; for
                // example, FlashMode.Off yields its caption.
                if (standartValues.ContainsKey(value))
                {
                    return standartValues[value];
                }
                else
                {
                    return base.ConvertTo(context, culture, value, destinationType);
                }
            }
            else
            {
                throw new NotSupportedException("Невозможно выполнить преобразование типов");
            }
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
      CultureInfo culture, object value)
        {
            if (value != null)
            {
                if (typeof(string) == value.GetType())
                {
                    if (standartValues.ContainsValue(value))
                    {
                        // Linear scan from caption back to key; if two keys share a caption, the
                        // first key the Hashtable enumerates wins.
                        foreach (object resultObject in standartValues.Keys)
                        {
                            if (value.Equals(standartValues[resultObject]))
                            {
                                return resultObject;
                            }
                        }
                    }
                    else
                    {
                        // A string that is not a caption, such as an enum name like "Off", is
                        // parsed by EnumConverter.
                        return base.ConvertFrom(context, culture, value);
                    }
                }
            }
            // Reached for null and for any input that is not a string.
            throw new NotSupportedException("Невозможно выполнить преобразование типов");
        }

    }
}
