/*
 * Three outcomes; FAILED is 0 and so the default value.
 */
namespace Intuit.VALRENO.Features.PasswordResetHandler.Helper
{
    public enum eDataFilePassword
    {
        FAILED, SUCCESS, PARTIAL
    };
}
