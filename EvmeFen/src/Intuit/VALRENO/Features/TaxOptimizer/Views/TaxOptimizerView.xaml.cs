/*
 * Declares InvokeType, an enum whose first member, None, is its default value of zero.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using EvmeFen.TaxOptimizer.Models;
using EvmeFen.TaxOptimizer.Resources;
using Forms = System.Windows.Forms;

namespace EvmeFen.TaxOptimizer.Views
{
    public enum InvokeType
    {
        None,
        InvokeLocationAnalysisRequest,
        InvokeAlerts
    }
}
