/*
 * Holds one request/response exchange read from a sync log, answers search queries against its
 * fields and renders it as readable text. Search picks a field by criterion: substring tests for
 * body text, whole-token tests for Url and Method.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace EvmeFen.SyncLogViewer.Model
{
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
        /// Blank or null fields never match, the Errors criterion ignores searchKey and reports the
        /// flag set by CheckErrorStatus, and unknown criteria return false.
        /// </summary>
        public bool Search(ViewModel.SearchCriteria criteria, string searchKey)
        {
            switch (criteria)
            {
                case ViewModel.SearchCriteria.AllRows:
                    return Header.Find(searchKey) || Request.Find(searchKey) || Response.Find(searchKey);
                case ViewModel.SearchCriteria.Request:
                    return Request.Find(searchKey);
                case ViewModel.SearchCriteria.Response:
                    return Response.Find(searchKey);
                case ViewModel.SearchCriteria.Errors:
                    return IsError;
                case ViewModel.SearchCriteria.Url:
                    return Url.CheckExactMatch(searchKey);
                // Whole-token match: key "PUT" does not match Method "PUT/POST", because a slash
                // follows PUT rather than whitespace or the end.
                case ViewModel.SearchCriteria.Method:
                    return Method.CheckExactMatch(searchKey);
                default:
                    return false;
            }
        }

        public void CheckErrorStatus()
        {
            // Flags the entry when the response contains the quoted key "errors"; a null or blank
            // response is not an error.
            IsError = !string.IsNullOrWhiteSpace(Response) && Response.Contains("\"errors\"");
        }

        public override string ToString()
        {
            var result = DateTime.ToString(CultureInfo.InvariantCulture);
            if (!string.IsNullOrWhiteSpace(Method))
            {
                result += Environment.NewLine + Method;
            }

            if (!string.IsNullOrWhiteSpace(Url))
            {
                result += Environment.NewLine + Url;
            }

            if (!string.IsNullOrWhiteSpace(Header))
            {
                // Header, request and response are each preceded by a blank line, so they read as
                // separate blocks after the time, method and URL lines.
                result += Environment.NewLine + Environment.NewLine + Header;
            }

            if (!string.IsNullOrWhiteSpace(Request))
            {
                result += Environment.NewLine + Environment.NewLine + "Request:";
                result += Environment.NewLine + Request;
            }

            if (!string.IsNullOrWhiteSpace(Response))
            {
                result += Environment.NewLine + Environment.NewLine + "Response:";
                result += Environment.NewLine + Response;
            }

            return result;
        }
    }

    /// <summary>
    /// String extensions
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// True only for one or more digits with nothing else; an empty string gives false.
        /// </summary>
        public static bool IsNumeric(this string input)
        {
            return Regex.IsMatch(input, @"^\d+$");
        }
    }
}
