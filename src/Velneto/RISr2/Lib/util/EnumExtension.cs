/*
 * Returns the Name of an enum member's Display attribute, or the localised text from GetName when
 * a ResourceType is set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Velneto.RISr2.Lib.util
{
    public static class EnumExtension
    {
        public static string DisplayName(this Enum value)
        {
            Type enumType = value.GetType();
            string enumValue = Enum.GetName(enumType, value);
            MemberInfo member = enumType.GetMember(enumValue)[0];

            object[] attrs = member.GetCustomAttributes(typeof(DisplayAttribute), false);
            // The member must carry a Display attribute, because attrs[0] is read without a check.
            string outString = ((DisplayAttribute)attrs[0]).Name;

            if (((DisplayAttribute)attrs[0]).ResourceType != null)
            {
                outString = ((DisplayAttribute)attrs[0]).GetName();
            }

            return outString;
        }
    }
}
