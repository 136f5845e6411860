using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace FENVARIO.Authorization.Internal.Transactions
{
    /// <summary>
    /// Reads a WWW-Authenticate response header: one or more challenges, each a scheme followed by
    /// name=value parameters (values plain or in double quotes), e.g.
    /// <code>Bearer realm="example", error="invalid_token", error_description="The token expired"</code>.
    /// </summary>
    internal static class WwwAuthenticateHeaderParser
    {
        private const string BearerScheme = "Bearer";

        /// <summary>
        /// A null or empty header gives no challenges. Bearer challenges come back as
        /// BearerChallenge, others as WwwAuthenticateChallenge.
        /// </summary>
        public static WwwAuthenticateHeaderData Parse(string header)
        {
            var challenges = new List<WwwAuthenticateChallenge>();
            string scheme = null;
            var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int position = 0;
            header = header ?? String.Empty;

            while (true)
            {
                while (position < header.Length && (header[position] == ',' || Char.IsWhiteSpace(header[position])))
                    position++;
                if (position >= header.Length)
                    break;

                string token = ReadToken(header, ref position);
                while (position < header.Length && Char.IsWhiteSpace(header[position]))
                    position++;

                if (scheme != null && position < header.Length && header[position] == '=')
                {
                    position++;
                    while (position < header.Length && Char.IsWhiteSpace(header[position]))
                        position++;
                    parameters[token] = ReadValue(header, ref position);
                }
                else
                {
                    // A token not followed by '=' starts the next challenge.
                    if (scheme != null)
                        challenges.Add(CreateChallenge(scheme, parameters));
                    scheme = token;
                    parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                }
            }
            if (scheme != null)
                challenges.Add(CreateChallenge(scheme, parameters));

            return new WwwAuthenticateHeaderData(challenges);
        }

        /// <summary>
        /// True when the header starts with the Bearer scheme.
        /// </summary>
        public static bool IsHeaderLikelyToBeBearerTokenWwwAuthenticateFormatted(string header)
        {
            if (String.IsNullOrWhiteSpace(header))
                return false;

            string trimmed = header.TrimStart();
            if (!trimmed.StartsWith(BearerScheme, StringComparison.OrdinalIgnoreCase))
                return false;

            return trimmed.Length == BearerScheme.Length || Char.IsWhiteSpace(trimmed[BearerScheme.Length]);
        }

        private static WwwAuthenticateChallenge CreateChallenge(string scheme, Dictionary<string, string> parameters)
        {
            if (String.Equals(scheme, BearerScheme, StringComparison.OrdinalIgnoreCase))
            {
                string error, errorDescription;
                parameters.TryGetValue("error", out error);
                parameters.TryGetValue("error_description", out errorDescription);
                return new BearerChallenge(error, errorDescription);
            }
            return new WwwAuthenticateChallenge(scheme);
        }

        private static string ReadToken(string header, ref int position)
        {
            int start = position;
            while (position < header.Length && header[position] != ',' && header[position] != '=' && !Char.IsWhiteSpace(header[position]))
                position++;
            return header.Substring(start, position - start);
        }

        /// <summary>
        /// A quoted value ends at the closing quote, with backslash escaping the next character; a
        /// plain value ends at a comma or whitespace.
        /// </summary>
        private static string ReadValue(string header, ref int position)
        {
            if (position >= header.Length || header[position] != '"')
            {
                int start = position;
                while (position < header.Length && header[position] != ',' && !Char.IsWhiteSpace(header[position]))
                    position++;
                return header.Substring(start, position - start);
            }

            var value = new StringBuilder();
            position++;
            while (position < header.Length && header[position] != '"')
            {
                if (header[position] == '\\' && position + 1 < header.Length)
                    position++;
                value.Append(header[position]);
                position++;
            }
            position++;
            return value.ToString();
        }
    }

    /// <summary>
    /// The challenges of a WWW-Authenticate header, in the order sent.
    /// </summary>
    internal class WwwAuthenticateHeaderData
    {
        public WwwAuthenticateHeaderData(IList<WwwAuthenticateChallenge> challenges)
        {
            Challenges = new ReadOnlyCollection<WwwAuthenticateChallenge>(challenges);
        }

        public ReadOnlyCollection<WwwAuthenticateChallenge> Challenges { get; private set; }
    }

    internal class WwwAuthenticateChallenge
    {
        public WwwAuthenticateChallenge(string scheme)
        {
            Scheme = scheme;
        }

        public string Scheme { get; private set; }
    }

    /// <summary>
    /// A Bearer challenge: the OAuth error and its description, null when not sent.
    /// </summary>
    internal class BearerChallenge : WwwAuthenticateChallenge
    {
        public BearerChallenge(string error, string errorDescription) : base("Bearer")
        {
            Error = error;
            ErrorDescription = errorDescription;
        }

        public string Error { get; private set; }

        public string ErrorDescription { get; private set; }
    }
}
