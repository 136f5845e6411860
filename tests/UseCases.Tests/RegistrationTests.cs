using InsideQuicken;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using NativeHost;
using Tests.Shared;
using UseCases.Registration.Helper;
using UseCases.Registration.ViewModels;
using UseCases.Registration.ViewModels.RegistrationPages;
using Xunit;
using IAuth = Intuit.Dalvevik.Quicken.Interface.App.IAuth;

namespace UseCases.Tests
{
    [Collection("CommonAppData")]
    public class RegistrationTests
    {
        // The registration wizard's sign-up page checks the address the user types in.
        [Fact]
        public void SignUpPageRefusesAnEmailAddressWithSpaces()
        {
            NativeHostState.Reset();
            IoC.Register("Garmevo.Interface.App.ICQWAppManager", Plain<IQWAppManager>.Of((name, args) => null));
            IoC.Register<IAuth>("Garmevo.Interface.Auth.IAuth", new CAuthInterface());
            var page = new RegistrationStepOnePageViewModel(new RegistrationViewModel(false));

            page.EmailAddress = "ann lee@example.com";
            Assert.Contains("Email Address cannot contain spaces.", page["EmailAddress"]);
            page.EmailAddress = "ann@example.com";
            Assert.Equal("", page["EmailAddress"]);
        }

        // The phone check of the sign-up pages and of the host's field check: a North American number
        // passes and comes back as its ten digits; any other is refused with the forms it takes.
        [Fact]
        public void PhoneCheckKeepsTheTenDigitsOfANorthAmericanNumberAndRefusesOthers()
        {
            string phone = "+1 (555) 123-4567";
            Assert.Equal("", ValidationHelper.PhoneNumberValidator(ref phone));
            Assert.Equal("5551234567", phone);

            phone = "555-1234";
            Assert.StartsWith("enter valid phone number", ValidationHelper.PhoneNumberValidator(ref phone));
        }
    }
}
