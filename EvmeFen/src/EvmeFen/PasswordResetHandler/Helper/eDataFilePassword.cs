using EvmeFen.PasswordResetHandler.ViewModel;
using EvmeFen.PasswordResetHandler.ViewModel.StrategyHandler;


namespace EvmeFen.PasswordResetHandler.Helper
{
    /// <summary>
    /// PARTIAL is a third state separate from FAILED: the credentials passed but the OTP or answers
    /// did not.
    /// </summary>
    public enum eDataFilePassword
    {
        FAILED = 0, //wrong credentials
        SUCCESS = 1, //all details are right and validate successful
        PARTIAL = 2 //wrong OTP or security answers < 3
    }
}
