/*
 * Holds one parsed request and response exchange from a sync log and decides whether it matches a
 * search. Search picks the field by criteria: AllRows, Request and Response use substring Find,
 * Url and Method use whole-token CheckExactMatch, and Errors reads the IsError flag. IsError stays
 * false until CheckErrorStatus runs. ToString lays the entry out as plain text for copying.
 */
using EvmeFen.SyncLogViewer.ViewModel;
using System;

namespace EvmeFen.SyncLogViewer.Model
{
    public static class StringHelper
    {
        /// <summary>
        /// Matches the key only as a whole whitespace-delimited token. The key is escaped before it
        /// is inserted into the pattern, so regex characters in it match literally.
        /// </summary>
        public static bool CheckExactMatch(this string stringValue, string stringToMatch) =>
            !string.IsNullOrWhiteSpace(stringValue) &&
            System.Text.RegularExpressions.Regex.IsMatch(stringValue, string.Format(@"(^|\s){0}(\s|$)", System.Text.RegularExpressions.Regex.Escape(stringToMatch)));

        /// <summary>
        /// Case-sensitive substring test; a null or whitespace-only value returns false before
        /// Contains is called, so empty fields never match.
        /// </summary>
        public static bool Find(this string stringValue, string stringToFind) =>
            !string.IsNullOrWhiteSpace(stringValue) &&
            stringValue.Contains(stringToFind);
    }


    public class LogData
    {
        public string Url { get; set; }

        public DateTime DateTime { get; set; }

        public string Header { get; set; }

        public string Request { get; set; }

        public string Response { get; set; }

        public string Method { get; set; }

        public bool IsError { get; set; }

        /// <summary>
        /// searchKey is ignored for Errors, and any criteria not listed here returns false.
        /// </summary>
        public bool Search(SearchCriteria criteria, string searchKey)
        {
            switch(criteria)
            {
                case SearchCriteria.AllRows:
                    // AllRows looks at header, request and response text only, not at Url or
                    // Method.
                    return Header.Find(searchKey) || Request.Find(searchKey) || Response.Find(searchKey);
                case SearchCriteria.Request:
                    return Request.Find(searchKey);
                case SearchCriteria.Response:
                    return Response.Find(searchKey);
                case SearchCriteria.Errors:
                    return IsError;
                case SearchCriteria.Url:
                    // The key must be a whole whitespace-delimited token, so a partial URL does
                    // not match; for example key "/a" matches Url "/a" but not "/a/b".
                    return Url.CheckExactMatch(searchKey);
                case SearchCriteria.Method:
                    return Method.CheckExactMatch(searchKey);
                default:
                    return false;
            }
        }

        /// <summary>
        /// The text "errors" must appear with its double quotes, as a JSON key would. A null or
        /// blank response is never an error. The view model runs this on every parsed entry before
        /// the Errors filter can see it.
        /// </summary>
        public void CheckErrorStatus()
        {
            IsError = (!string.IsNullOrWhiteSpace(Response) && Response.Contains("\"errors\""));
        }

        /// <summary>
        /// The date comes first in invariant-culture form, then Method and Url, each on its own
        /// line. Header, request and response follow, each after a blank line, and request and
        /// response are labelled. Blank fields are left out.
        /// </summary>
        public override string ToString()
        {
            //Build the string with payload and headers
            string logDataString = DateTime.ToString(System.Globalization.CultureInfo.InvariantCulture);

            if (!string.IsNullOrWhiteSpace(Method))
            {
                logDataString = logDataString + Environment.NewLine + Method;
            }
            if (!string.IsNullOrWhiteSpace(Url))
            {
                logDataString = logDataString + Environment.NewLine + Url;
            }

            if (!string.IsNullOrWhiteSpace(Header))
            {
                logDataString = logDataString + Environment.NewLine + Environment.NewLine + Header;
            }

            if (!string.IsNullOrWhiteSpace(Request))
            {
                logDataString = logDataString + Environment.NewLine + Environment.NewLine + "Request:";
                logDataString = logDataString + Environment.NewLine + Request;
            }

            if (!string.IsNullOrWhiteSpace(Response))
            {
                logDataString = logDataString + Environment.NewLine + Environment.NewLine + "Response:";
                logDataString = logDataString + Environment.NewLine + Response;
            }

            return logDataString;
        }
    }
}
