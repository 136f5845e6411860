/*
 * A registration wizard page view model whose initialization, cleanup and validator setup
 * overrides are all empty, so it adds no behavior of its own.
 */
using UseCases.Registration.Resources.Strings;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    public class RegistrationAddAccountPageViewModel : RegistrationWizardBase
    {
        protected override void InitializeWizardViewModel()
        {
            
        }

        public override void CloseCleanup()
        {
        }

        protected sealed override void InitializePropertyValidators()
        {
            
        }
    }
}
