/*
 * Gives No and Yes the integer values zero and one.
 */
using System.Windows;

namespace EvmeFen.Dashboard.View.Popups
{
    public enum YesNoEnum
    {
        No = 0,
        Yes = 1
    };
}
