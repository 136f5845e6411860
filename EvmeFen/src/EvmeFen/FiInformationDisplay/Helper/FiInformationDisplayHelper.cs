/*
 * Builds a WPF tooltip that shows a financial institution's name, URL, Bid number and connection
 * methods. The public entry point turns an Institution into a view model, then wraps a view bound
 * to that model in a ToolTip whose placement is worked out by the view's own callback. Connection
 * methods are collected from the institution's Ofx and Fdp data into one delimited string, and
 * exceptions there are logged rather than thrown. A multi-value converter in the same namespace
 * packs two bound values into one command parameter object.
 */
using EvmeFen.FiInformationDisplay.Models;
using EvmeFen.FiInformationDisplay.Resources;
using EvmeFen.FiInformationDisplay.View;
using EvmeFen.FiInformationDisplay.ViewModel;
using EvmeFen.Institutions;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace EvmeFen.FiInformationDisplay.Helper
{
    /// <summary>
    /// Builds the financial-institution information tooltip; use the shared Instance.
    /// </summary>
    public class FiInformationDisplayHelper
    {
    
        /// <summary>
        /// Created once when the type loads; the helper has no fields, so every caller can share
        /// it.
        /// </summary>
        public static FiInformationDisplayHelper Instance { get; } = new FiInformationDisplayHelper();
        public ToolTip GetFiInformationDisplayToolTip(Institution currentFI, UIElement baseUiCtrl, double horizonalOffset)
        {
            // Returns null for a null institution, giving a tooltip with no data context.
            FiInformationDisplayVm dataContext = GetFiInformationDisplayVm(currentFI);
            return GetFiInformationDisplayToolTip(dataContext, baseUiCtrl, horizonalOffset);
        }

        /// <summary>
        /// Lists the connection methods an institution supports, each followed by strDelimiter,
        /// with the trailing delimiter removed.
        /// </summary>
        private string GetConnectionMethods(Institution currentFI, string strDelimiter)
        {
            // Starts empty, so a null institution or one with no matching services yields an empty
            // string rather than null.
            var connectionMethods = string.Empty;

            if (currentFI != null)
            {
                try
                {
                    if (currentFI.Ofx != null)
                    {
                        // The Direct Connect and Web Connect checks are independent, so both can
                        // be listed. For example, with delimiter "\r\n" and both present, the text
                        // builds as "A\r\nB\r\n" and is trimmed to "A\r\nB".
                        if (currentFI.Ofx.DcServices != null && currentFI.Ofx.DcServices.Length > 0)
                        {
                            connectionMethods += FiInformationDisplayResource.DirectConnectText;
                            connectionMethods += strDelimiter;
                        }
                        if (currentFI.Ofx.WcServices != null && currentFI.Ofx.WcServices.Length > 0)
                        {
                            connectionMethods += FiInformationDisplayResource.WebConnectText;
                            connectionMethods += strDelimiter;
                        }
                    }
                    // The EWC services only decide whether the channel list is read at all; the
                    // channels decide which Express texts are added.
                    if ((currentFI.Fdp != null) && (currentFI.Fdp.EwcServices != null) && (currentFI.Fdp.EwcServices.Length > 0) && (currentFI.Fdp.Channels != null))
                    {
                        // Each matching channel adds its text, so duplicate channels produce
                        // duplicate entries.
                        foreach (Channels preferedChannel in currentFI.Fdp.Channels)
                        {
                            // Both checks are exact, case-sensitive string comparisons, and a
                            // channel that matches neither pair adds nothing.
                            if ((preferedChannel.ChannelType == "FDP_DEFAULT") && (preferedChannel.AuthType == "CREDENTIAL_AUTH"))
                            {
                                connectionMethods += FiInformationDisplayResource.ExpressWebConnectText;
                                connectionMethods += strDelimiter;
                            }
                            else if ((preferedChannel.ChannelType == "FDP_WSI_OAUTH") && (preferedChannel.AuthType == "PARTNER_AUTH"))
                            {
                                connectionMethods += FiInformationDisplayResource.ExpressWebConnectPlusText;
                                connectionMethods += strDelimiter;
                            }
                        }
                    }
                    // Remove trailing characters
                    if (strDelimiter.Length>0)
                    {
                        // TrimEnd treats the delimiter as a set of characters, so "\r\n" strips
                        // any run of CR and LF at the end.
                        char[] delimiter = strDelimiter.ToCharArray();
                        connectionMethods = connectionMethods.TrimEnd(delimiter);
                    }
                  
                }
                catch (Exception ex)
                {
                    // The error service is looked up only on failure. The method then returns
                    // whatever was built before the exception, and that text can still end in a
                    // delimiter because trimming was skipped.
                    IErrorReport errorReportingService = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                    if (errorReportingService != null)
                    {
                        errorReportingService.LogData("Exception while fetching ConnectionTypes: " + ex.Message, logType.TYPE_ERROR);
                    }
                }
            }

            return connectionMethods;
        }

        private FiInformationDisplayVm GetFiInformationDisplayVm(Institution currentFI)
        {
            if (currentFI != null)
            {
                // Name and URL are copied as they are, Bid falls back to 0 when there is no Ofx
                // data, and the connection methods are joined with CRLF so each one sits on its
                // own line.
                var fiInfo = new FiInformationDisplayData
                {
                    FiName = currentFI.Name,
                    FiUrl = currentFI.FiUrl,
                    Bid = currentFI?.Ofx?.Bid??0,
                    ConnectionMethods = GetConnectionMethods(currentFI, "\r\n"),
                    ShowPopupOnLHS = true
                };
                return new FiInformationDisplayVm(fiInfo);
            }
            return null;
        }

        /// <summary>
        /// Each call builds a new view, template and tooltip, and nothing is cached between calls.
        /// </summary>
        private ToolTip GetFiInformationDisplayToolTip(FiInformationDisplayVm dataContext, UIElement baseUiCtrl, double horizonalOffset)
        {
            var tipView = new FiInformationDisplayView();
            tipView.DataContext = dataContext;
            // Not hit-testable so the tooltip does not take the mouse and cause flicker over the
            // target.
            tipView.IsHitTestVisible = false;
            // The offset is stored on the view, and the view's placement callback is the code that
            // positions the popup.
            tipView.ToolTipHorizontalOffset = horizonalOffset;


            // Create a borderless template, for tooltip
            var borderFactory = new FrameworkElementFactory(typeof(Border));
            borderFactory.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            borderFactory.SetValue(Border.BorderBrushProperty, Brushes.Transparent);
            borderFactory.SetValue(Border.BorderThicknessProperty, new Thickness(0));
            // The 9-pixel padding gives room around the view content inside the popup.
            borderFactory.SetValue(Border.PaddingProperty, new Thickness(9));
            var contentPresenterFactory = new FrameworkElementFactory(typeof(ContentPresenter));

            borderFactory.AppendChild(contentPresenterFactory);
            // This template holds only the transparent border and its presenter, so it replaces
            // the default tooltip look and only the view's own visuals appear.
            var toolTipTemplate = new ControlTemplate(typeof(ToolTip)) { VisualTree = borderFactory };
            // With Custom placement, WPF asks tipView.ToolTipPlacementCallback where to put the
            // popup relative to baseUiCtrl.
            var toolTip = new ToolTip()
            {
                Content = tipView,
                Template = toolTipTemplate,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Custom,
                PlacementTarget = baseUiCtrl,
                CustomPopupPlacementCallback = new CustomPopupPlacementCallback(tipView.ToolTipPlacementCallback)
            };

            return toolTip;
        }
    }

    /// <summary>
    /// Packs the two values of a multi-binding into one command parameter.
    /// </summary>
    public class MultiObjectCommandParameter
    {
        /// <summary>
        /// Holds the first bound value, unchanged.
        /// </summary>
        public object CoreObjectBehind { get; set; }
        /// <summary>
        /// Holds the second bound value, unchanged.
        /// </summary>
        public object UIControlObject { get; set; }
    }

    /// <summary>
    /// Declares the converter's types: an object array goes in and one combined object comes out.
    /// </summary>
    [System.Windows.Data.ValueConversion(typeof(object[]), typeof(object))]
    public class CommandObjectParamsConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type Target_Type, object Parameter, System.Globalization.CultureInfo culture)
        {
            // Anything but exactly two values yields a null parameter.
            if (values == null || values.Length != 2)
            {
                return null;
            }
            // The values are not type-checked. For example, {viewModel, button} gives
            // CoreObjectBehind = viewModel and UIControlObject = button.
            return new MultiObjectCommandParameter() { CoreObjectBehind = values[0], UIControlObject = values[1] };
        }
        // No need to implement converting back on a one-way binding
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
