using System;
using System.Globalization;

namespace FENVARIO.Authorization.Internal
{
    /// <summary>
    /// Argument checks that throw the standard argument exceptions naming the parameter.
    /// </summary>
    internal static class ParamValidator
    {
        public static void CheckIsNotNull(object value, string paramName)
        {
            if (value == null)
                throw new ArgumentNullException(paramName);
        }

        /// <summary>
        /// Rejects a value that is not one of the enum's named members.
        /// </summary>
        public static void CheckIsValidEnum<T>(T value, string paramName) where T : struct
        {
            if (!Enum.IsDefined(typeof(T), value))
                throw new ArgumentOutOfRangeException(paramName, value, String.Format(CultureInfo.InvariantCulture,
                    "'{0}' is not a valid {1}.", value, typeof(T).Name));
        }

        /// <summary>
        /// The value must be strictly greater than the limit.
        /// </summary>
        public static void CheckIsGreaterThan(int value, int limit, string paramName)
        {
            if (value <= limit)
                throw new ArgumentOutOfRangeException(paramName, value, String.Format(CultureInfo.InvariantCulture,
                    "Must be greater than {0}.", limit));
        }

        /// <summary>
        /// Rejects null, empty and whitespace-only text.
        /// </summary>
        public static void CheckIsNotNullOrWhitespaceOnlyString(string value, string paramName)
        {
            CheckIsNotNull(value, paramName);
            if (String.IsNullOrWhiteSpace(value))
                throw new ArgumentException("Must not be empty or whitespace only.", paramName);
        }

        /// <summary>
        /// Rejects null and text holding any whitespace character.
        /// </summary>
        public static void CheckIsNotNullOrContainWhitespace(string value, string paramName)
        {
            CheckIsNotNull(value, paramName);
            foreach (char c in value)
            {
                if (Char.IsWhiteSpace(c))
                    throw new ArgumentException("Must not contain whitespace.", paramName);
            }
        }
    }
}
