/*
 * Names three kinds of About dialog, with fixed integer values zero to two.
 */
using System.Web;
using System.Windows;
using System.Security;

using EvmeFen.About.ViewModel;


namespace EvmeFen.About
{
    public enum AboutDialogType
    {
        Quicken = 0,
        QuickenConverter = 1,
        QuickenValidator = 2
    }
}
