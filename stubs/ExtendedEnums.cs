// Stand-in for ExtendedEnums, an outside library that no registry here serves: only the members
// that src/ uses, written from their callers.
using System;

namespace ExtendedEnums
{
    /// <summary>
    /// Base of the attributes that carry extra data on an enum member.
    /// </summary>
    public abstract class EnumAttribute : Attribute
    {
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the EnumAttribute on the enum member, or null if it carries none.
        /// </summary>
        public static EnumAttribute GetAttribute(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field == null ? null : (EnumAttribute)Attribute.GetCustomAttribute(field, typeof(EnumAttribute));
        }
    }
}
