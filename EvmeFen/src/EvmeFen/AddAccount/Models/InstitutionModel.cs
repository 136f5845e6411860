using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using EvmeFen.Common.RestClient;
using EvmeFen.Institutions;
using Garmevo.Interface.GarmevoConfig;
using Garmevo.Interface.Net;

namespace EvmeFen.AddAccount.Models
{
    /// <summary>
    /// The institution directory the wizard searches: records by id from the directory service's JSON, or, in
    /// the CQAT test environment, the tab-separated FI list records (which carry no id and are found by name).
    /// </summary>
    public class InstitutionModel
    {
        private readonly InstitutionIdCollection institutions = new InstitutionIdCollection();
        private readonly List<Institution> cqatInstitutions = new List<Institution>();

        /// <summary>
        /// Fewer characters than this start no search.
        /// </summary>
        public const int MinimumSearchLength = 3;

        public int Count => this.institutions.Count + this.cqatInstitutions.Count;

        /// <summary>
        /// Adds the records of a directory JSON array; a record whose id is already held replaces the old one.
        /// </summary>
        public void Load(string directoryJson)
        {
            var records = JsonConvert.DeserializeObject<List<Institution>>(directoryJson) ?? new List<Institution>();
            foreach (var record in records.Where(r => r != null))
            {
                if (this.institutions.Contains(record.Id))
                {
                    this.institutions.Remove(record.Id);
                }

                this.institutions.Add(record);
            }
        }

        /// <summary>
        /// Asks the directory service for the institutions matching the text and adds them; a failed request
        /// adds nothing.
        /// </summary>
        public void LoadFromDirectory(string searchText)
        {
            string url = ConfigInfo.Instance.GetQCSBaseURL() + "/institutions?search=" + Uri.EscapeDataString(searchText ?? string.Empty);
            WebResult result = new RestClientServiceHandler(false).MakeHttpsRequest(url, HttpsMethod.Get, string.Empty, "application/json");
            if (result != null && !string.IsNullOrWhiteSpace(result.Response) && (int)result.HttpStatusCode >= 200 && (int)result.HttpStatusCode < 300)
            {
                this.Load(result.Response);
            }
        }

        /// <summary>
        /// Adds the CQAT FI list, one tab-separated record a line; lines that are not records are skipped.
        /// </summary>
        public void LoadCQATFIList(string fiList)
        {
            foreach (var line in (fiList ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var institution = new Institution(line);
                if (!string.IsNullOrEmpty(institution.Name))
                {
                    this.cqatInstitutions.Add(institution);
                }
            }
        }

        public Institution GetInstitution(ulong id)
        {
            return this.institutions.Contains(id) ? this.institutions[id] : null;
        }

        /// <summary>
        /// The institution of an institution login (the connection the host keeps under the id that
        /// POST /institution-logins gave): the login record names the institution's id, whose record is
        /// the one held or else the directory's. Null when a request fails or names no held record.
        /// </summary>
        public Institution GetInstitutionFromLogin(ulong institutionLoginId)
        {
            string baseUrl = ConfigInfo.Instance.GetQCSBaseURL();
            WebResult login = new RestClientServiceHandler(false).MakeHttpsRequest(baseUrl + "/institution-logins/" + institutionLoginId, HttpsMethod.Get, string.Empty, "application/json");
            ulong institutionId;
            if (!IsAnswered(login) || !ulong.TryParse(JsonConvert.DeserializeObject<InstitutionLoginRequest>(login.Response)?.InstitutionId, out institutionId))
            {
                return null;
            }

            if (!this.institutions.Contains(institutionId))
            {
                WebResult record = new RestClientServiceHandler(false).MakeHttpsRequest(baseUrl + "/institutions/" + institutionId, HttpsMethod.Get, string.Empty, "application/json");
                if (IsAnswered(record))
                {
                    this.Load("[" + record.Response + "]");
                }
            }

            return this.GetInstitution(institutionId);
        }

        internal static bool IsAnswered(WebResult result)
        {
            return result != null && !string.IsNullOrWhiteSpace(result.Response) && (int)result.HttpStatusCode >= 200 && (int)result.HttpStatusCode < 300;
        }

        /// <summary>
        /// The CQAT record with the name (case ignored); null when there is none.
        /// </summary>
        public Institution GetFIValue(string name)
        {
            return this.cqatInstitutions.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Institutions whose name or web address holds the text (case ignored): names that start with it
        /// first, then the most used (bid frequency), then by name. In the loan flow only institutions with
        /// a loan connection are kept. Text shorter than MinimumSearchLength finds nothing.
        /// </summary>
        public List<Institution> Search(string text, bool isLoanFlow)
        {
            var term = (text ?? string.Empty).Trim();
            if (term.Length < MinimumSearchLength)
            {
                return new List<Institution>();
            }

            return this.institutions.Concat(this.cqatInstitutions)
                .Where(i => Contains(i.Name, term) || Contains(i.FiUrl, term))
                .Where(i => !isLoanFlow || i.IsLoanAccount(true))
                .OrderByDescending(i => (i.Name ?? string.Empty).StartsWith(term, StringComparison.OrdinalIgnoreCase))
                .ThenByDescending(i => i.BidFrequency)
                .ThenBy(i => i.Name, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        private static bool Contains(string value, string term)
        {
            return value != null && value.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
