/*
 * Validates registration form fields and returns user-facing error text, where an empty string
 * means the value passed. Each public field validator runs a fixed series of checks and joins
 * every non-empty message with Environment.NewLine in that order, so one call can report several
 * problems. The checks cover spaces, length bounds, forbidden characters, format and numeric
 * sequences. The static constructor sets the maximum lengths once from QMenu.Country_CA, while
 * CheckZipCode asks a new QMenu on each call to choose US or CA postal rules. SecureString inputs
 * are copied briefly into an unmanaged BSTR to be read, and that buffer is zeroed and freed in a
 * finally block. Most field validators return an empty string for null input rather than an error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace UseCases.Registration.Helper
{
    public static class   ValidationHelper
    {
        /// <summary>
        /// Upper length bound for usernames and email addresses. It is 100 when the country is CA
        /// and 256 otherwise.
        /// </summary>
        private static int EmailIDMaxLen { get; set; }

        /// <summary>
        /// Upper length bound for first name, last name, address and city. It is 50 for CA and 256
        /// otherwise.
        /// </summary>
        private static int    FieldMaxLen { get; set; }


        /// <summary>
        /// Runs once, before the first use of any member, so the two limits stay fixed for the life
        /// of the app domain.
        /// </summary>
        static ValidationHelper()
        {
            tldList = new List<String>() { "aero", "asia", "biz", "cat", "com", "coop", "info", "int", "jobs", "mobi", "museum", "name", "net", "org", "post", "pro", "tel", "travel", "xxx" };
            InsideQuicken.QMenu qmenu = new InsideQuicken.QMenu();
            // QMenu is created here only to read the country. Any other answer, including US,
            // keeps the 256 limits.
            if (qmenu.Country_CA() == true)
            {
                EmailIDMaxLen = 100;
                FieldMaxLen = 50;
            }
            else
            {
                EmailIDMaxLen = 256;
                FieldMaxLen = 256;
            }

        }
        /// <summary>
        /// Static field initializers run before the static constructor body, so this null is
        /// overwritten by the list that the constructor assigns.
        /// </summary>
        static List<string> tldList = null;

        
        /// <summary>
        /// Validate Email
        /// </summary>
        /// <param name="strIn"></param>
        /// <param name="errorString"></param>
        /// <param name="isValid"></param>
        public static void IsValidEmail(string strIn, out string errorString, out bool isValid)
        {

            // Null and empty both stop here with isValid false. A whitespace-only string goes on
            // to the format checks and fails there.
            if (String.IsNullOrEmpty(strIn))
            {
                errorString = "Email Address cannot be empty.";
                isValid = false;
                return;
            }
            // From here the domain part is rewritten by DomainMapper, and the result must match a
            // case-insensitive pattern: allowed local characters, an @, then dot-separated labels.
            // The +-/ inside the character class is a range, so it also admits the comma, hyphen
            // and dot.
            isValid = true;

            
                // Use IdnMapping class to convert Unicode domain names.        
                strIn = Regex.Replace(strIn, @"(@)(.+)$", DomainMapper);

                // Return true if strIn is in valid e-mail format.
            if (Regex.IsMatch(strIn,
                  @"^[A-Z0-9!#$%&'*+-/=?^_`{|}~]+@(?:[A-Z0-9-]+\.)+[A-Z0-9]+$",
                  RegexOptions.IgnoreCase))
            {
                // A hyphen directly before a dot, in either the local part or the domain (for
                // example user@ab-.com), matches the pattern but is rejected here.
                if (strIn.Contains("-."))
                {
                    isValid = false;
                }


            }
            else
            {
                isValid = false;

            }
            // Valid input yields an empty message, which EmailAddressValidator reads as no error.
            errorString = isValid ? "" : "Email does not appear to be in the correct format";
        }


        /// <summary>
        /// User Name Validator
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public static string UserNameValidator(String username)
        {
            // Null yields no message. An empty string still reaches the length check and gives
            // "Username cannot be empty.".
            if (username == null)
                return "";
            string errorString = "";
            // Checks run in this order: spaces, length from 4 to EmailIDMaxLen, then forbidden
            // characters. Each non-empty message is appended on a new line, so "a b" yields the
            // space message followed by the length message.
            string resultSpaceString = CheckStringForSpaces(username, "Username");
            if (resultSpaceString != string.Empty)
                errorString = resultSpaceString;

            string textLengthValidationString = TextLengthValidation(username, "Username", 4, EmailIDMaxLen);
            if (errorString == string.Empty)
            {
                if (textLengthValidationString != string.Empty)
                    errorString = textLengthValidationString;
            }
            else
            {
                if (textLengthValidationString != string.Empty)
                    errorString = errorString + Environment.NewLine + textLengthValidationString;
            }


            // This character set also rejects single and double quotes, which the email check
            // allows.
            string invalidcharacterstring = CheckForInvalidCharactersEx(username, "Username");
            if (errorString == string.Empty)
            {
                if (invalidcharacterstring != string.Empty)
                    errorString = invalidcharacterstring;
            }
            else
            {
                if (invalidcharacterstring != string.Empty)
                    errorString = errorString + Environment.NewLine + invalidcharacterstring;
            }

            return errorString;


        }
        /// <summary>
        /// Email Address Validator
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns></returns>
        public static string   EmailAddressValidator(string emailAddress)
        {
            // Null yields no message, so an unset field does not raise an error.
            if (emailAddress == null)
                return "";
            bool bValid;
            string emailAdressCheck;
            // Only the message from IsValidEmail feeds the result. Format errors come first,
            // followed by space, length and character errors.
            IsValidEmail(emailAddress, out emailAdressCheck, out bValid);
            // For an empty address, only the "cannot be empty" message is returned, so the length
            // check cannot add a second empty message.
            if (String.IsNullOrEmpty(emailAddress) && emailAdressCheck != string.Empty)
                return emailAdressCheck;

            string resultSpaceString = CheckStringForSpaces(emailAddress, "Email Address");
            if (emailAdressCheck == string.Empty)
            {
                if (resultSpaceString != string.Empty)
                    emailAdressCheck = resultSpaceString;
            }
            else
            {
                if (resultSpaceString != string.Empty)
                    emailAdressCheck = emailAdressCheck + Environment.NewLine + resultSpaceString;
            }

            // Length must be 6 to EmailIDMaxLen, which is 100 for CA and 256 otherwise.
            string textLengthValidationString = TextLengthValidation(emailAddress, "Email Addresss", 6, EmailIDMaxLen);
            if (emailAdressCheck == string.Empty)
            {
                if (textLengthValidationString != string.Empty)
                    emailAdressCheck = textLengthValidationString;
            }
            else
            {
                if (textLengthValidationString != string.Empty)
                    emailAdressCheck = emailAdressCheck + Environment.NewLine + textLengthValidationString;
            }


            // Uses the set without quotes, so quotes in an address are judged only by the format
            // pattern.
            string invalidcharacterstring = CheckInvalidCharacters(emailAddress, "Email Address");
            if (emailAdressCheck == string.Empty)
            {
                if (invalidcharacterstring != string.Empty)
                    emailAdressCheck = invalidcharacterstring;
            }
            else
            {
                if (invalidcharacterstring != string.Empty)
                    emailAdressCheck = emailAdressCheck + Environment.NewLine + invalidcharacterstring;
            }


            return emailAdressCheck;


        }
        /// <summary>
        /// Regex.Replace callback. Group 1 is the first @ and group 2 is everything after it. The
        /// domain is converted to its ASCII form with IdnMapping, so a Unicode domain becomes its
        /// xn-- form.
        /// </summary>
        private static string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            IdnMapping idn = new IdnMapping();

            string domainName = match.Groups[2].Value;
            try
            {
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                // An unconvertible domain replaces the whole @ part with an empty string. The
                // address then has no @ and fails the format pattern in IsValidEmail.
                return "";
            }
            return match.Groups[1].Value + domainName;
        }
        /// <summary>
        /// TextLengthValidation
        /// </summary>
        /// <param name="strinIn"></param>
        /// <param name="fieldName"></param>
        /// <param name="lenCheckIn"></param>
        /// <returns></returns>
        public static string TextLengthValidation(string strinIn, string fieldName, int lenCheckIn, int maxLength = 256)
        {
            // Returns an empty string when lenCheckIn <= Length <= maxLength, counted in UTF-16
            // chars. Otherwise it returns a message naming both bounds.
            StringBuilder stringBuilder = new StringBuilder();
            // Whitespace-only input counts as empty, so "   " gives "<field> cannot be empty."
            // rather than a length message.
            if (string.IsNullOrWhiteSpace(strinIn))
            {
                stringBuilder.Append(fieldName);
                stringBuilder.Append(" cannot be empty.");
            }
            else
            {
                // Example: "abc" with lenCheckIn 4 and maxLength 256 gives "Username length must
                // be minimum 4 characters and maximum 256 characters.".
                if (strinIn.Length < lenCheckIn)
                {
                    stringBuilder.Append(fieldName);
                    stringBuilder.Append(" length must be minimum ");
                    stringBuilder.Append(lenCheckIn.ToString(CultureInfo.InvariantCulture));
                    stringBuilder.Append(" characters");
                    stringBuilder.Append(" and maximum ");
                    stringBuilder.Append(maxLength.ToString(CultureInfo.InvariantCulture));
                    stringBuilder.Append(" characters.");
                }
                else
                {
                    // Both bounds are inclusive: a value of exactly maxLength characters passes.
                    if (strinIn.Length > maxLength)
                    {
                        stringBuilder.Append(fieldName);
                        stringBuilder.Append(" length must be minimum ");
                        stringBuilder.Append(lenCheckIn.ToString(CultureInfo.InvariantCulture));
                        stringBuilder.Append(" characters ");
                        stringBuilder.Append(" and maximum ");
                        stringBuilder.Append(maxLength.ToString(CultureInfo.InvariantCulture));
                        stringBuilder.Append(" characters.");
                    }
                    else
                        return string.Empty;
                }


            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// ZipCodeValidator
        /// </summary>
        /// <param name="strinIn"></param>
        /// <returns></returns>
        public static string ZipCodeValidator(string strinIn)
        {
            // Null is an error here, while ZipValidator returns "" for null before this method is
            // reached.
            if (strinIn == null)
                return "Zip code cannot be empty.";
            // Only lengths 5, 6, 7 and 10 (10 only with a hyphen) reach CheckZipCode, which then
            // applies the country rule. Every other length is rejected at once.
            switch (strinIn.Length)
            {
                case 0:
                    return "Zip code cannot be empty.";
                case 5:
                case 6:
                case 7:
                    return CheckZipCode(strinIn);
                case 10:
                    if (strinIn.Contains("-"))
                        return CheckZipCode(strinIn);
                    else
                        return "Zip code does not appear to be in the correct format";
                default:
                    return "Zip code is not in a valid format.";
            }
        }
        /// <summary>
        /// returnString stays null when no rule applies, for example a 6-character code under US or
        /// any code when neither country is reported. It then becomes the format error at the end.
        /// </summary>
        private static string CheckZipCode(string zip)
        {
            var length = zip.Length;
            string returnString = null;
            // A new QMenu is created on every call, so the country is read again each time.
            var qmenu = new InsideQuicken.QMenu();
            if (qmenu.Country_US())
            {
                if (length == 5)
                {
                    int value;
                    // Five characters must parse as an int: 12345 passes, 1234A fails.
                    returnString = !int.TryParse(zip, out value) ? "Zip code is not in a valid format." : string.Empty;
                }
                if (length == 10)
                {
                    // The split must give exactly two parts, so 12-34-5678 fails. 12345-6789 gives
                    // 12345 and 6789, and both parse.
                    string[] zipary = zip.Split('-');
                    if (zipary.Length != 2)
                    {
                        return "Zip code is not in a valid format.";
                    }
                    int value;
                    int value2;
                    returnString = (int.TryParse(zipary[0], out value) && int.TryParse(zipary[1], out value2)) ? string.Empty : "Zip code is not in a valid format.";
                }
            }
            else if (qmenu.Country_CA())
            {
                // Only the space position and the length are tested: a space at index 3 in 7
                // characters (as in K1A 0B1), or no space in 6 characters.
                var pos = zip.IndexOf(' ');
                returnString = ((pos == 3 && length == 7) || (pos == -1 && length == 6)) ? string.Empty : "Zip code is not in a valid format.";
            }
            if (returnString == null)
                returnString = "Zip code is not in a valid format.";
            return returnString;
        }

        /// <summary>
        /// A null password gets the length message. Otherwise the space check runs, then the length
        /// check from 6 to 32, joined by a new line.
        /// </summary>
        public static string ValidateVaultPassword(SecureString secureString)
        {
            if (secureString == null)
                return "Password must be 6 characters in length";
            string passwordCheckInfo = CheckSecureStringForSpaces(secureString, "Password");
            passwordCheckInfo = (passwordCheckInfo != string.Empty ? passwordCheckInfo + Environment.NewLine + CheckSecureStringLength(secureString, "Password", 6, 32) : CheckSecureStringLength(secureString, "Password", 6, 32));
            return passwordCheckInfo;
        }
        /// <summary>
        /// CheckSecureStringLength
        /// </summary>
        /// <param name="secureString"></param>
        /// <param name="lenCheckIn"></param>
        /// <returns></returns>
        public static string CheckSecureStringLength(SecureString secureString, string fieldName, int lenCheckIn, int maxLength = 256)
        {
            // Unlike the field validators, this throws on null instead of returning a message.
            if (secureString == null)
            {
                throw new ArgumentNullException("secureString");
            }

            IntPtr ptr = IntPtr.Zero;
            try
            {
                // ptr starts as IntPtr.Zero, so the finally block frees a buffer only if
                // SecureStringToBSTR succeeded.
                ptr = Marshal.SecureStringToBSTR(secureString);
                return TextLengthValidation(Marshal.PtrToStringBSTR(ptr), fieldName, lenCheckIn, maxLength);
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    // ZeroFreeBSTR clears the unmanaged copy before freeing it.
                    Marshal.ZeroFreeBSTR(ptr);
                }
            }
        }
        /// <summary>
        /// SecureStringEqual
        /// </summary>
        /// <param name="secureString1"></param>
        /// <param name="secureString2"></param>
        /// <returns></returns>
        public static bool SecureStringEqual(SecureString secureString1, SecureString secureString2)
        {
            if (secureString1 == null)
            {
                throw new ArgumentNullException("secureString1");
            }

            if (secureString2 == null)
            {
                throw new ArgumentNullException("secureString2");
            }

            // Different lengths return false without unprotecting either value.
            if (secureString1.Length != secureString2.Length)
            {
                return false;
            }

            IntPtr value1 = IntPtr.Zero;
            IntPtr value2 = IntPtr.Zero;

            try
            {
                // If the second conversion throws, the finally block still frees the first buffer,
                // because each pointer is checked on its own.
                value1 = Marshal.SecureStringToBSTR(secureString1);
                value2 = Marshal.SecureStringToBSTR(secureString2);

                string str1 = Marshal.PtrToStringBSTR(value1);
                string str2 = Marshal.PtrToStringBSTR(value2);

                // string.Equals(string) is ordinal and case-sensitive.
                return str1.Equals(str2);
            }
            finally
            {
                if (value1 != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(value1);
                }

                if (value2 != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(value2);
                }
            }
        }
        /// <summary>
        /// Check Secure String For Spaces
        /// </summary>
        /// <param name="stringtoCheck"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string CheckSecureStringForSpaces(SecureString stringtoCheck, string fieldName)
        {
            if (stringtoCheck == null)
            {
                throw new ArgumentNullException("stringtoCheck");
            }

            IntPtr ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.SecureStringToBSTR(stringtoCheck);
                // Only the ' ' character counts as a space; tabs and other whitespace pass.
                if (Marshal.PtrToStringBSTR(ptr).Contains(" "))
                {
                    return "Password cannot contain spaces.";
                }
                return "";

            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(ptr);
                }
            }

        }
        /// <summary>
        /// Check String For Spaces
        /// </summary>
        /// <param name="stringtoCheck"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string CheckStringForSpaces(string stringtoCheck, string fieldName)
        {
            if (stringtoCheck == null)
            {
                throw new ArgumentNullException("stringtoCheck");
            }

            // Only the ' ' character is tested, and the message uses fieldName.
            if (stringtoCheck.Contains(" "))
            {
                return fieldName + " cannot contain spaces.";
            }
            return "";

        }
        /// <summary>
        /// Check Invalid Characters
        /// </summary>
        /// <param name="stringtocheck"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string CheckInvalidCharacters(string stringtocheck, string fieldName)
        {
            // Any one of the ten listed characters triggers the message. stringtocheck must not be
            // null, because Contains is called on it.
            if (new[] { '(', ')', '<', '>', ';', ':', '[', ']', '{', '}' }.Any(c => stringtocheck.Contains(c.ToString(CultureInfo.InvariantCulture))))
            {
                return fieldName + " cannot contain ()<>,;:[]{}";
            }
            return "";
        }
        /// <summary>
        /// Check For Invalid CharactersEx
        /// </summary>
        /// <param name="stringtocheck"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string CheckForInvalidCharactersEx(string stringtocheck, string fieldName)
        {
            // Adds double and single quotes to the set; this check is used for usernames.
            if (new[] { '(', ')', '<', '>', ';', ':', '[', ']', '{', '}','"','\'' }.Any(c => stringtocheck.Contains(c.ToString(CultureInfo.InvariantCulture))))
            {
                return fieldName + " cannot contain ()<>,;:\"[]{}'";
            }
            return "";
        }
        /// <summary>
        /// CheckIsMontonicSequence
        /// </summary>
        /// <param name="stringToCheck"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string CheckIsMontonicSequence(string stringToCheck, string fieldName)
        {
            // Returns the message only when the whole string is digits forming an arithmetic
            // sequence, with the same step between each pair of neighbours. Anything else returns
            // an empty string.
            Int32 checknum = 0;
            // Both tests must pass. Digit strings whose value exceeds Int32.MaxValue are never
            // flagged, and All(char.IsDigit) rejects the signs and surrounding spaces that
            // TryParse would accept.
            if (!Int32.TryParse(stringToCheck, out checknum) || !stringToCheck.All(char.IsDigit))
            {
                return "";
            }
            var checknumArray = stringToCheck.ToArray();
            // A single digit is not treated as a sequence.
            if (checknumArray.Length == 1)
            {
                return "";
            }
            var tempint = int.Parse(checknumArray[0].ToString());
            // step is the difference between the first two digits, from -9 to 9. For example, 1234
            // has step 1, 9753 has step -2 and 1111 has step 0.
            var step = int.Parse(checknumArray[1].ToString()) - int.Parse(checknumArray[0].ToString());
            int counter = 0;
            // The first element is skipped through counter. Each later digit must equal the
            // previous one plus step, otherwise the method returns empty at the first break; for
            // example, 1235 stops at 5.
            foreach (var item in checknumArray)
            {
                if (counter > 0)
                {
                    var currentint = int.Parse(item.ToString());
                    if (tempint + step == currentint)
                    {
                        tempint = currentint;
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    counter++;
                }
            }
            // Reached only when every digit follows the step, so "123456" and "000000" both get
            // this message.
            return fieldName + " shoud not be a monotonic sequence of numbers.";
        }
        /// <summary>
        /// Password Validator
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string PasswordValidator(SecureString password)
        {
            if (password == null)
                return "";
            // Messages are built in this order: spaces, forbidden characters, length 6 to 32, then
            // monotonic digits, each on its own line. The character and sequence checks read the
            // plain string from PasswordHelper.MarshallPasswordString. For example, "123456"
            // yields only the monotonic message.
            string errorString = CheckSecureStringForSpaces(password, "Password");
            errorString = (errorString != string.Empty ? errorString + Environment.NewLine + CheckInvalidCharacters(Garmevo.Interface.Helpers.PasswordHelper.MarshallPasswordString(password), "Password") : CheckInvalidCharacters(Garmevo.Interface.Helpers.PasswordHelper.MarshallPasswordString(password), "Password"));
            errorString = (errorString != string.Empty ? errorString + Environment.NewLine + CheckSecureStringLength(password, "Password", 6, 32) : CheckSecureStringLength(password, "Password", 6, 32));
            var monotonicSequenceError = CheckIsMontonicSequence(Garmevo.Interface.Helpers.PasswordHelper.MarshallPasswordString(password), "Password");
            if (errorString == string.Empty)
            {
                if (monotonicSequenceError != string.Empty)
                    errorString = monotonicSequenceError;
            }
            else
            {
                if (monotonicSequenceError != string.Empty)
                    errorString = errorString + Environment.NewLine + monotonicSequenceError;
            }
            return errorString;
        }
        /// <summary>
        /// First Name Validator
        /// </summary>
        /// <param name="FirstName"></param>
        /// <returns></returns>
        public static string FNameValidator(string FirstName)
        {
            // Null gives no error. Otherwise the length must be 1 to FieldMaxLen, so a
            // 51-character name fails under CA.
            if (FirstName == null)
                return "";
            return TextLengthValidation(FirstName, "First Name", 1, FieldMaxLen);
        }
        /// <summary>
        /// Last Name Validator
        /// </summary>
        /// <param name="LastName"></param>
        /// <returns></returns>
        public static string LNameValidator(string LastName)
        {
            // Same rule as the first name: 1 to FieldMaxLen characters.
            if (LastName == null)
                return "";
            return TextLengthValidation(LastName, "Last Name", 1, FieldMaxLen);
        }
        /// <summary>
        /// Address Validator
        /// </summary>
        /// <param name="Address"></param>
        /// <returns></returns>
        public static string AddressValidator(string Address)
        {
            // Address needs 4 to FieldMaxLen characters.
            if (Address == null)
                return "";
            return TextLengthValidation(Address, "Address", 4, FieldMaxLen);
        }
        /// <summary>
        /// City Validator
        /// </summary>
        /// <param name="City"></param>
        /// <returns></returns>
        public static string CityValidator (string City)
        {
            if (City == null)
                return "";
            // City needs 2 to FieldMaxLen characters.
            return TextLengthValidation(City, "City", 2, FieldMaxLen);
        }
        /// <summary>
        /// State Validator
        /// </summary>
        /// <param name="State"></param>
        /// <returns></returns>
        public static string StateValidator (string State)
        {
            if (State == null)
                return "";
            // No maximum is passed, so the default of 256 applies for every country.
            return TextLengthValidation(State, "State", 2);
        }
        /// <summary>
        /// Zip Validator
        /// </summary>
        /// <param name="Zip"></param>
        /// <returns></returns>
        public static string ZipValidator (string Zip)
        {
            // Null gives no error here, while ZipCodeValidator reports null as empty.
            if (Zip == null)
                return "";
            return ZipCodeValidator(Zip);
        }
        /// <summary>
        /// Security Answer Validator
        /// </summary>
        /// <param name="SecurityQuestionAnswer"></param>
        /// <returns></returns>
        public static string SecurityAnswerValidator(string SecurityQuestionAnswer)
        {
            if (SecurityQuestionAnswer == null)
                return "";
            // Length must be 1 to 64, then the ten-character set is applied. Both messages are
            // joined when both fail.
            string errorString = TextLengthValidation(SecurityQuestionAnswer, "Security Question's Answer", 1, 64);
            errorString = errorString != string.Empty ? errorString + Environment.NewLine + CheckInvalidCharacters(SecurityQuestionAnswer, "Security Question's Answer") : CheckInvalidCharacters(SecurityQuestionAnswer, "Security Question's Answer");
            return errorString;
        }
        /// <summary>
        /// Phone Number Validator
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        public static string PhoneNumberValidator(ref string phoneNumber)
        {
            // Null or empty input is set to null and accepted, so an empty field means no number.
            if (phoneNumber == null || phoneNumber == string.Empty)
            {
                phoneNumber = null;
                return "";
            }
            // Accepts an optional 1 or +1 prefix, an area code optionally in parentheses, and
            // groups of 3, 3 and 4 digits separated by optional '-', '.' or space.
            Regex regex = new Regex(@"^(?:\+?1[-. ]?)?\(?([0-9]{3})\)?[-. ]?([0-9]{3})[-. ]?([0-9]{4})$");
            if (regex.IsMatch(phoneNumber))
            {
                // Rewrites the caller's value to the bare ten digits: "+1 (555) 123-4567" becomes
                // "5551234567".
                phoneNumber = regex.Replace(phoneNumber, "$1$2$3");
                return "";
            }

                // On failure, phoneNumber is left unchanged.
                return "enter valid phone number +1 xxx xxx xxxx or (xxx) xxx xxxx or xxxxxxxxxx";
        }
    }
}
