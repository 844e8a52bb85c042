/*
 * Builds a plain list of EnumAdapter items for an enum type, either every declared value or a
 * subset. Unlike EnumDataCollection, it raises no change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALLATIX.EIVS.CoreService.Services;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class EnumDataSource<EnumType> : List<EnumAdapter<EnumType>>
    {
        public EnumDataSource()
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

        // Create a source with [or without] a set of values from one Enum.
        public EnumDataSource(List<EnumType> enumTypes, bool reverse = false)
        {
            if (!typeof(EnumType).IsEnum)
            {
                throw new NotSupportedException("Can not support type: " + typeof(EnumType).FullName);
            }
            // With reverse, the list is the inclusion set, kept in its given order. An undeclared
            // value throws from EnumAdapter.
            if (reverse)
            {
                foreach (EnumType enumType in enumTypes)
                {
                    base.Add(new EnumAdapter<EnumType>(enumType));
                }
                return;
            }
            // Without reverse, every declared value is added first, and then each listed name is
            // removed. For example, values A, B, C minus [A] leaves B, C. Names that match nothing
            // remove nothing.
            foreach (EnumType enumType in Enum.GetValues(typeof(EnumType)))
            {
                base.Add(new EnumAdapter<EnumType>(enumType));
            }
            foreach (EnumType enumType in enumTypes)
            {
                base.RemoveAll(k => k.Value.ToString() == enumType.ToString());
            }
        }
    }
}
