/*
 * Returns the text of an enum value's EnumDescriptionAttribute, or the value's name when its
 * member has none.
 */
using System;
using System.Reflection;
using REX.WoodenConstruction.Enums;
using System.ComponentModel;

namespace REX.WoodenConstruction
{
    public static class EnumExtensions
    {
        public static string Describe(this Enum enumeration)
        {
            Type type = enumeration.GetType();
            // For a flags combination or an undefined value, ToString gives no single member name,
            // so GetMember finds nothing and that string is returned.
            MemberInfo[] memInfo = type.GetMember(enumeration.ToString());
            if (null != memInfo && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(EnumDescriptionAttribute), false);
                if (null != attrs && attrs.Length > 0)
                    return ((EnumDescriptionAttribute)attrs[0]).Description;
            }
            return enumeration.ToString();
        }
    }
}
