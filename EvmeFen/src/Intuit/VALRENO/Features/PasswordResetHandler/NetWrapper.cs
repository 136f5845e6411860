/*
 * Declares a delegate that takes one string and a one-member DialogType enum.
 */
using Intuit.Quicken.IntuitServicesWrapper;

internal delegate void INSTRUMENT_DATA(string sData);

namespace Intuit.VALRENO.Features.PasswordResetHandler
{
    enum DialogType
    {
        pwrdRemoval
    };
}
