/*
 * Defines one check that takes untyped validation data and reports whether the answer passes.
 */
namespace EvmeFen.PasswordResetHandler.ViewModel.StrategyHandler
{
    interface ISecurityQuestionStrategy
    {
        bool ValidateAnswer(object objValidationData);
    }
}
