/*
 * Gives Cancel and Ok the integer values zero and one.
 */
using System.Windows;
using EvmeFen.Common.Resources;

namespace EvmeFen.Reports.ViewModels
{
    public enum OkCancelEnum
    {
        Cancel = 0,
        Ok = 1
    };
}
