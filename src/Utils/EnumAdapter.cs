/*
 * Wraps a single enum value that must be declared in its enum type, and looks up its display text
 * from the language resources. The lookup key is the enum type's name and the value's name joined
 * by a dot.
 */
using System;
using JALLATIX.EIVS.CoreService.Services;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public sealed class EnumAdapter<EnumType>
    {
        private EnumType _value;

        public EnumType Value
        {
            get { return _value; }
        }

        public string DisplayValue
        {
            get
            {
                return ResourcesService.FindLanguageResource(string.Format("{0}.{1}", typeof(EnumType).Name, _value.ToString()));
            }
        }

        public EnumAdapter(EnumType value)
        {
            // Enum.IsDefined also throws ArgumentException when EnumType is not an enum at all, so
            // a non-enum type argument fails here.
            if (!Enum.IsDefined(typeof(EnumType), value))
            {
                throw new ArgumentException(string.Format("{0} is not defined in {1}", value, typeof(EnumType).Name), "value");
            }
            _value = value;
        }
    }
}
