// Stands in for the EO.WebBrowser library: the event arguments, handlers and error codes a WebView raises.
using System;

namespace EO.WebBrowser
{
    /// <summary>
    /// Load error codes; the pages tell a cancelled load from a real failure by them.
    /// </summary>
    public enum NetError
    {
        None = 0,
        Aborted,
        ConnectionAborted,
    }

    public class FrameEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The address about to be loaded; a handler may cancel the navigation.
    /// </summary>
    public class BeforeNavigateEventArgs : EventArgs
    {
        public BeforeNavigateEventArgs(string newUrl)
        {
            NewUrl = newUrl;
        }

        public string NewUrl { get; private set; }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// A page asked for a new window at TargetUrl.
    /// </summary>
    public class NewWindowEventArgs : EventArgs
    {
        public NewWindowEventArgs(string targetUrl)
        {
            TargetUrl = targetUrl;
        }

        public string TargetUrl { get; private set; }
    }

    /// <summary>
    /// A load failed with ErrorCode; ErrorMessage is the text the view would show (a handler may blank it).
    /// </summary>
    public class LoadFailedEventArgs : EventArgs
    {
        public LoadFailedEventArgs(NetError errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public NetError ErrorCode { get; private set; }

        public string ErrorMessage { get; set; }
    }

    public class CertificateErrorEventArgs : EventArgs
    {
    }

    public class LoadCompletedEventArgs : EventArgs
    {
    }

    public delegate void BeforeNavigateHandler(object sender, BeforeNavigateEventArgs e);

    public delegate void NewWindowHandler(object sender, NewWindowEventArgs e);

    public delegate void LoadFailedEventHandler(object sender, LoadFailedEventArgs e);

    public delegate void LoadCompletedEventHandler(object sender, LoadCompletedEventArgs e);

    public delegate void CertificateErrorHandler(object sender, CertificateErrorEventArgs e);
}
