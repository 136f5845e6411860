/*
 * Maps an XML document rooted at passwordremoverdata onto objects through XmlSerializer
 * attributes, with an accountdetails element and a mortgageaccountdetails element that each hold
 * account elements whose name attribute becomes AccountName.
 */
using System;
using System.Xml.Serialization;

namespace Intuit.VALRENO.Features.PasswordResetHandler.Models
{
    /// <summary>
    /// Represents XML Root Element
    /// </summary>
    [Serializable]
    [XmlRoot("passwordremoverdata")]
    public class PasswordRemoverData
    {
        [XmlElement("accountdetails")]
        public AccountDetails AccountDetails { get; set; }

        [XmlElement("mortgageaccountdetails")]
        public MortgageAccountDetails MortgageAccountDetails { get; set; }
    }

    public class AccountDetails
    {
        /// <summary>
        /// Putting XmlElement on an array makes the account elements repeat inline, with no
        /// wrapping element.
        /// </summary>
        [XmlElement("account")]
        public Account[] Accounts { get; set; }
    }

    public class MortgageAccountDetails
    {
        [XmlElement("account")]
        public Account[] Accounts { get; set; }
    }

    public class Account
    {
        [XmlAttribute("name")]
        public string AccountName { get; set; }
    }
}
