/*
 * Plain property bags with no logic. QdfAuthData holds one Qdfdata and a separate list of account
 * names. Qdfdata groups four lists, each followed by an int index property, plus user name, id and
 * registration text and four boolean flags.
 */
using System.Collections.Generic;

// This file is to save all Auth info to register QCS QDF file.
namespace Intuit.Dalvevik.Services.Authentication
{
    public class Accountsinfo
    {
        public string  accountname { get; set; }
    }

    public class Qdfdata
    {
        public List<Accountsinfo> accountsinfo { get; set; }
 
        public int accountsIndex { get; set; }
 
        /// <summary>
        /// The element type is object, so this code fixes no shape for these payee, payment or
        /// mortgage entries; only account entries have a defined type.
        /// </summary>
        public List<object> creditcardpayeeinfo { get; set; }
 
        public int payeeIndex { get; set; }
 
        public List<object> creditcardpaymentinfo { get; set; }
 
        public int paymentIndex { get; set; }
 
        public List<object> mortgagepaymentinfo { get; set; }
 
        public int mortgageIndex { get; set; }
 
        public string quickenUserName { get; set; }
 
        public string quickenUserId { get; set; }

        public string quickenRegIdInfo { get; set; }

        public bool quickenUserRegisteredFlag { get; set; }

        public bool quickenUserSignedupFlag { get; set; }

        public bool quickenAuthStoredInVaultFlag { get; set; }

        public bool quickenShownStratupFlag { get; set; }
    }
    public class QdfAuthData
    {
        public Qdfdata qdfdata { get; set; }
        public List<string> AccountName { get; set; }
    }

}
