/*
 * Builds bindable lists of EnumAdapter items for an enum type, either every declared value or a
 * chosen subset. The subset can be built in the constructor or rebuilt later through Filter. Each
 * constructor and Filter first rejects a non-enum type argument. Values are matched by their
 * ToString name, not by their numeric value. Filter clears the collection and then adds items one
 * by one, so observers see a reset followed by one add notification per item.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using JALLATIX.EIVS.CoreService.Services;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class EnumDataCollection<EnumType> : ObservableCollection<EnumAdapter<EnumType>>
    {
        public EnumDataCollection()
        {
            if (!typeof(EnumType).IsEnum)
            {
                throw new NotSupportedException("Can not support type: " + typeof(EnumType).FullName);
            }
            foreach (EnumType enumType in Enum.GetValues(typeof(EnumType)))
            {
                base.Add(new EnumAdapter<EnumType>(enumType));
            }
        }

        /// <summary>
        /// Output order follows the arguments, not the enum's declaration order, and a value passed
        /// twice is added twice. A value that is not declared prints as a number, matches no
        /// declared name and is silently skipped rather than throwing.
        /// </summary>
        public EnumDataCollection(params EnumType[] enumTypes)
        {
            if (!typeof(EnumType).IsEnum)
            {
                throw new NotSupportedException("Can not support type: " + typeof(EnumType).FullName);
            }
            foreach (EnumType showEnumType in enumTypes)
            {
                foreach (EnumType enumType in Enum.GetValues(typeof(EnumType)))
                {
                    if (enumType.ToString() == showEnumType.ToString())
                    {
                        base.Add(new EnumAdapter<EnumType>(enumType));
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the constructors, there is no enum-type check here, but EnumAdapter still throws
        /// ArgumentException for an undeclared value.
        /// </summary>
        public void AddItem(EnumType item)
        {
            base.Add(new EnumAdapter<EnumType>(item));
        }

        /// <summary>
        /// With reverse set, the given values are added as they are. Otherwise every enum value
        /// whose name is not listed is added once.
        /// </summary>
        public EnumDataCollection(ObservableCollection<EnumType> enumTypes, bool reverse = false)
        {
            if (!typeof(EnumType).IsEnum)
            {
                throw new NotSupportedException("Can not support type: " + typeof(EnumType).FullName);
            }
            // Here the given values are wrapped directly, so an undeclared value throws from
            // EnumAdapter instead of being skipped.
            if (reverse)
            {
                foreach (EnumType enumType in enumTypes)
                {
                    base.Add(new EnumAdapter<EnumType>(enumType));
                }
                return;
            }
            foreach (EnumType enumType in Enum.GetValues(typeof(EnumType)))
            {
                // All returns true for an empty list, so an empty exclusion list yields every
                // declared value.
                if (enumTypes.All(enumValue => enumType.ToString() != enumValue.ToString()))
                {
                    base.Add(new EnumAdapter<EnumType>(enumType));
                }
            }
        }

        public void Filter(ObservableCollection<EnumType> enumTypes, bool reverse = false)
        {
            if (!typeof(EnumType).IsEnum)
            {
                throw new NotSupportedException("Can not support type: " + typeof(EnumType).FullName);
            }
            this.Clear();
            // An empty list without reverse shows every value; with reverse it leaves the
            // collection empty.
            if (enumTypes.Count == 0)
            {
                if (!reverse)
                {
                    foreach (EnumType enumType in Enum.GetValues(typeof(EnumType)))
                    {
                        base.Add(new EnumAdapter<EnumType>(enumType));
                    }
                }
                return;
            }
            // With reverse, the list is shown in its own order, and duplicates are kept.
            if (reverse)
            {
                foreach (EnumType enumType in enumTypes)
                {
                    base.Add(new EnumAdapter<EnumType>(enumType));
                }
                return;
            }
            // Without reverse, the list is an exclusion list. For example, with values A, B, C and
            // a list of [B], the result is A, C in declaration order.
            foreach (EnumType enumType in Enum.GetValues(typeof(EnumType)))
            {
                bool canAdd = true;
                foreach (EnumType enumValue in enumTypes)
                {
                    if (enumType.ToString() == enumValue.ToString())
                    {
                        canAdd = false;
                        break;
                    }
                }
                if (canAdd)
                {
                    base.Add(new EnumAdapter<EnumType>(enumType));
                }
            }
        }
    }
}
