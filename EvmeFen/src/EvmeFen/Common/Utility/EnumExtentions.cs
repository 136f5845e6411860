/*
 * Extension that turns an enum value into display text: the DescriptionAttribute text on its named
 * member when present, otherwise the value's name.
 */
using System;
using System.ComponentModel;

namespace EvmeFen.Common.Utility
{
    public static class EnumExtentions
    {
        public static string GetDescription(this Enum element)
        {
            // A value that matches no single member, such as combined flags or an undefined
            // number, finds no member here and falls back to ToString.
            System.Reflection.MemberInfo[] memInfo = element.GetType().GetMember(element.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                var attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs != null && attrs.Length > 0)
                    return ((DescriptionAttribute)attrs[0]).Description;
            }

            return element.ToString();

        }
    }
}
