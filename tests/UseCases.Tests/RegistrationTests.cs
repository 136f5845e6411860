using System.Security;
using NativeHost;
using UseCases.Registration.Helper;
using Xunit;

namespace UseCases.Tests
{
    [Collection("CommonAppData")]
    public class RegistrationTests
    {
        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (char c in text)
            {
                secure.AppendChar(c);
            }
            return secure;
        }

        [Fact]
        public void WizardFieldsAreCheckedByTheValidationHelper()
        {
            NativeHostState.Reset();
            NativeHostState.Set("QMenu.Country_US", true);
            try
            {
                Assert.Equal("", ValidationHelper.EmailAddressValidator("ann@example.com"));
                Assert.Contains("Email Address cannot contain spaces.", ValidationHelper.EmailAddressValidator("ann lee@example.com"));
                Assert.Equal("Email does not appear to be in the correct format", ValidationHelper.EmailAddressValidator("ann@example"));

                Assert.Equal("", ValidationHelper.PasswordValidator(Secure("garden42")));
                Assert.Equal("Password shoud not be a monotonic sequence of numbers.", ValidationHelper.PasswordValidator(Secure("123456")));
                Assert.Contains("Password cannot contain spaces.", ValidationHelper.PasswordValidator(Secure("gar den42")));

                Assert.Equal("", ValidationHelper.ZipValidator("12345"));
                Assert.Equal("", ValidationHelper.ZipValidator("12345-6789"));
                Assert.Equal("Zip code is not in a valid format.", ValidationHelper.ZipValidator("1234a"));

                string phone = "(555) 010-0100";
                Assert.Equal("", ValidationHelper.PhoneNumberValidator(ref phone));
                Assert.Equal("5550100100", phone);
                string badPhone = "555-01";
                Assert.NotEqual("", ValidationHelper.PhoneNumberValidator(ref badPhone));
            }
            finally
            {
                NativeHostState.Reset();
            }
        }
    }
}
