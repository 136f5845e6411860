/*
 * Models a signup request as a JSON data contract, with nested structs for email, phones,
 * challenge answers, names and addresses, plus string and array members for the account. Serialize
 * writes the object through DataContractJsonSerializer, which uses each DataMember Name as the
 * JSON key and Order to sequence the keys. Two helpers read the first name entry or the first
 * phone number and return defaults when the arrays are null or empty.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.IO;

namespace Garmevo.Interface.App
{
    /// <summary>
    /// Members without an Order are written first, alphabetically (userId, then userType), followed
    /// by username, password, email, phone, securityLevel, challengeQuestionAnswer, displayName and
    /// the Order 8 pair.
    /// </summary>
    [KnownType(typeof(SignUpRequest))]
    [DataContract]
    public class SignUpRequest
    {
        // IMPORTANT - Make sure same signature of DataContracts are there in MQNV too.

        [DataContract]
        public struct EmailStruct
        {
            /// <summary>
            /// The primary key is emitted even when false because EmitDefaultValue is true; address
            /// and status are dropped when null.
            /// </summary>
            [DataMember(Name = "primary", EmitDefaultValue = true, Order = 1)]
            public bool IsPrimary { get; set; }

            [DataMember(Name = "address", EmitDefaultValue = false, Order = 2)]
            public string EmailID { get; set; }

            [DataMember(Name = "status", EmitDefaultValue = false, Order = 3)]
            public string EmailIDStatus { get; set; }
        };

        /// <summary>
        /// Values run from MAIN at 0 to NOT_KNOWN at 5; PhoneStruct.Type holds a string, not this
        /// enum.
        /// </summary>
        public enum ePhoneType
        {
            MAIN,
            WORK,
            HOME,
            MOBILE,
            FAX,
            NOT_KNOWN
        };

        [DataContract]
        public struct PhoneStruct
        {
            /// <summary>
            /// With no Order, id is written before type, primary, phoneNumber and status.
            /// </summary>
            [DataMember(Name = "id", EmitDefaultValue = false)]
            public string ID { get; set; }

            [DataMember(Name = "type", EmitDefaultValue = false, Order = 1)]
            public string Type { get; set; }

            [DataMember(Name = "primary", EmitDefaultValue = true, Order = 2)]
            public bool IsPrimary { get; set; }
            
            [DataMember(Name = "phoneNumber", EmitDefaultValue = false, Order = 3)]
            public string PhoneNumber { get; set; }

            [DataMember(Name = "status", EmitDefaultValue = false, Order = 4)]
            public string PhoneStatus { get; set; }
        };

        // security levels that can be used in signup and in requestChallenge
        public enum eSecurityLevel
        {
            /// <summary>
            /// NULL is 0, LOW 1, HIGH 2 and SECURITYQUESTION1 3; the SecurityLevel member below is
            /// a string, not this enum.
            /// </summary>
            NULL,
            LOW,
            HIGH,
            SECURITYQUESTION1,

            // Other names callers use for the levels above.
            NONE = NULL,
            /// <summary>
            /// Aliases share a value, so ToString on 0 or 2 may return either name.
            /// </summary>
            HIGH_SECURITYLEVEL = HIGH
        };

        /// <summary>
        /// Both keys are omitted when null, so an empty pair serializes as {}.
        /// </summary>
        [DataContract]
        public struct ChallengeQuestionAnswerStruct
        {
            [DataMember(Name = "question", EmitDefaultValue = false, Order = 1)]
            public string ChallengeQuestion { get; set; }

            [DataMember(Name = "answer", EmitDefaultValue = false, Order = 2)]
            public string ChallengeAnswer { get; set; }
        };

        /// <summary>
        /// No Order is set, so keys come out alphabetically (givenName, middleName, salutation,
        /// suffix, surName), and null parts are omitted.
        /// </summary>
        [DataContract]
        public struct FullNameStruct
        {
            [DataMember(Name = "salutation", EmitDefaultValue = false)]
            public string Salutation { get; set; }

            [DataMember(Name = "givenName", EmitDefaultValue = false)]
            public string GivenName { get; set; }

            [DataMember(Name = "middleName", EmitDefaultValue = false)]
            public string MiddleName { get; set; }

            [DataMember(Name = "surName", EmitDefaultValue = false)]
            public string SurName { get; set; }

            [DataMember(Name = "suffix", EmitDefaultValue = false)]
            public string Suffix { get; set; }

        };

        /// <summary>
        /// Every key but primary lacks an Order, so those are written alphabetically and primary,
        /// at Order 2, comes last; primary is also the only key emitted at its default value.
        /// </summary>
        [DataContract]
        public struct AddressStruct
        {
            [DataMember(Name = "id", EmitDefaultValue = false)]
            public string ID { get; set; }

            [DataMember(Name = "type", EmitDefaultValue = false)]
            public string Type { get; set; }

            [DataMember(Name = "address1", EmitDefaultValue = false)]
            public string Address1 { get; set; }

            [DataMember(Name = "address2", EmitDefaultValue = false)]
            public string Address2 { get; set; }

            [DataMember(Name = "address3", EmitDefaultValue = false)]
            public string Address3 { get; set; }

            [DataMember(Name = "cityOrLocality", EmitDefaultValue = false)]
            public string CityOrLocality { get; set; }

            [DataMember(Name = "stateOrProvince", EmitDefaultValue = false)]
            public string StateOrProvince { get; set; }

            [DataMember(Name = "postalCode", EmitDefaultValue = false)]
            public string PostalCode { get; set; }

            [DataMember(Name = "country", EmitDefaultValue = false)]
            public string Country { get; set; }

            [DataMember(Name = "primary", EmitDefaultValue = true, Order = 2)]
            public bool IsPrimary { get; set; }

            [DataMember(Name = "active", EmitDefaultValue = false)]
            public string Active { get; set; }

            [DataMember(Name = "recipientName", EmitDefaultValue = false)]
            public string RecipientName { get; set; }

            [DataMember(Name = "phone", EmitDefaultValue = false)]
            public string Phone { get; set; }

            [DataMember(Name = "shared", EmitDefaultValue = false)]
            public string Shared { get; set; }

            [DataMember(Name = "defaultBilling", EmitDefaultValue = false)]
            public string DefaultBilling { get; set; }

            [DataMember(Name = "defaultShipping", EmitDefaultValue = false)]
            public string DefaultShipping { get; set; }

        };

        /// <summary>
        /// Username and password keep the default EmitDefaultValue, so they are written as null
        /// when unset.
        /// </summary>
        [DataMember(Order = 1, Name="username")]
        public string Username { get; set; }

        [DataMember(Order = 2, Name="password")]
        public string Password { get; set; }

        /// <summary>
        /// A free string, not checked against eSecurityLevel.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 5, Name = "securityLevel")]
        public string SecurityLevel { get; set; }

        /// <summary>
        /// A struct field, so it is never null; its inner keys follow EmailStruct's rules.
        /// </summary>
        [DataMember(Name = "email", EmitDefaultValue = false, Order = 3)]
        public EmailStruct EmailDetails;

        /// <summary>
        /// A null array drops the phone key entirely; GetPhoneNumber reads only element 0.
        /// </summary>
        [DataMember(Name = "phone", EmitDefaultValue = false, Order = 4)]
        public PhoneStruct[] PhoneDetails;

        [DataMember(Name = "challengeQuestionAnswer", EmitDefaultValue = false, Order = 6)]
        public ChallengeQuestionAnswerStruct[] ChallengeQuestionAnswer;

        /// <summary>
        /// Serialized as a JSON array of strings.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 7, Name = "displayName")]
        public string[] DisplayName { get; set; }

        [DataMember(Name = "fullName", EmitDefaultValue = false, Order = 8)]
        public FullNameStruct[] FullNameDetails;

        /// <summary>
        /// Shares Order 8 with fullName; the tie is broken by name, so address is written first.
        /// </summary>
        [DataMember(Name = "address", EmitDefaultValue = false, Order = 8)]
        public AddressStruct[] AddressDetails;

        // userID - is the unique object id that gets created upon successful singup
        [DataMember(EmitDefaultValue = false, Name = "userId")]
        public string UserID { get; set; }

        // userType - is zero for normal user
        //            is non zero for child user
        [DataMember(EmitDefaultValue = false, Name = "userType")]
        public string UserType { get; set; }

        /// <summary>
        /// Returns the UTF-8 JSON text, or an empty string when Username and Password are both null
        /// or empty, since nothing is then written to the stream.
        /// </summary>
        public string Serialize()
        {

            MemoryStream strm = new MemoryStream();
            DataContractJsonSerializer jsReq = new DataContractJsonSerializer(typeof(SignUpRequest));

            // Only one of the two needs content: Username "a" with Password null still writes the
            // whole object, including "password":null.
            if (!string.IsNullOrEmpty(this.Username) ||
                !string.IsNullOrEmpty(this.Password))
            {
                jsReq.WriteObject(strm, this);
            }

            // ToArray returns a copy of the buffer, so the bytes are kept before the stream is
            // closed.
            byte[] json = strm.ToArray();
            strm.Close();
            return Encoding.UTF8.GetString(json, 0, json.Length);
        }

        /// <summary>
        /// Returns element 0, or a default struct whose strings are all null when the array is null
        /// or empty.
        /// </summary>
        public FullNameStruct GetFirstNameStruct()
        {
            if (FullNameDetails != null && FullNameDetails.Length > 0)
                return FullNameDetails[0];

            return new FullNameStruct();
        }
        /// <summary>
        /// Returns the first phone's number, which may itself be null, or an empty string when
        /// there are no phones.
        /// </summary>
        public string GetPhoneNumber()
        {
            if (PhoneDetails != null && PhoneDetails.Length > 0)
                return PhoneDetails[0].PhoneNumber;

            return "";
        }
    };

}
