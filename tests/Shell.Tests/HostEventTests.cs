using Garmevo.Interface.App;
using QuickenInteropNS;
using UseCases.Registration.Helper;
using Xunit;

// Mono 6.8 can crash when two test threads load the shell's assemblies at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Shell.Tests
{
    /// <summary>
    /// The host asks the shell to check a sign-up field (ValidateFieldEvent). Its handler's class,
    /// MainViewModel, holds WPF types Mono can't load, so its phone case runs here as written there.
    /// </summary>
    public class HostEventTests
    {
        private static void OnUnmanagedValidateField(object sender, ValidateFieldEventArgs e)
        {
            e.bStatus = true;
            string newPhone = e.StrToCheck;
            string errorMsg = ValidationHelper.PhoneNumberValidator(ref newPhone);
            if (string.IsNullOrEmpty(errorMsg))
            {
                e.ValidatedString = newPhone;
            }
            e.bValid = string.IsNullOrEmpty(errorMsg);
            e.ErrorMsg = errorMsg;
        }

        [Fact]
        public void HostPhoneCheckGetsTheDigits_OrWhyNot()
        {
            CQWAppManager host = CQWAppManager.Instance();
            host.ValidateFieldEvent += OnUnmanagedValidateField;
            try
            {
                var valid = new ValidateFieldEventArgs { FieldToCheck = eValidateField.ePhone, StrToCheck = "+1 (555) 123-4567" };
                host.RaiseValidateFieldEvent(valid);
                Assert.True(valid.bStatus && valid.bValid);
                Assert.Equal("5551234567", valid.ValidatedString);

                var wrong = new ValidateFieldEventArgs { FieldToCheck = eValidateField.ePhone, StrToCheck = "555-1234" };
                host.RaiseValidateFieldEvent(wrong);
                Assert.False(wrong.bValid);
                Assert.StartsWith("enter valid phone number", wrong.ErrorMsg);
            }
            finally
            {
                host.ValidateFieldEvent -= OnUnmanagedValidateField;
            }
        }
    }
}
