using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Intuit.VALRENO.Features.TaxOptimizer.Controllers;
using Intuit.VALRENO.Features.TaxOptimizer.Helper;
using Intuit.VALRENO.Features.TaxOptimizer.Models;
using Intuit.VALRENO.Features.TaxOptimizer.Resources;
using Forms = System.Windows.Forms;

namespace Intuit.VALRENO.Features.TaxOptimizer.Views
{
    public enum InvokeType
    {
        /// <summary>
        /// None comes first, so it is the default value of an unset InvokeType.
        /// </summary>
        None,
        InvokeLocationAnalysisRequest,
        InvokeAlerts
    }
}
