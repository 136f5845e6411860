using System;

namespace Intuit.Dalvevik.Map.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// True when every bit of flag is set in value, so a combined flag (for example one equal
        /// to A | B) is present only when both A and B are; a flag of 0 is always present.
        /// </summary>
        public static bool Has<T>(this T value, T flag) where T : struct, Enum
        {
            ulong bits = Convert.ToUInt64(value);
            ulong flagBits = Convert.ToUInt64(flag);
            return (bits & flagBits) == flagBits;
        }
    }
}
