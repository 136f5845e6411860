/*
 * Declares a COM-interop delegate for the MSHTML document context-menu event, returning bool.
 */
namespace MSHTML
{
    using System.Runtime.InteropServices;
    
    [TypeIdentifier("3050f1c5-98b5-11cf-bb82-00aa00bdce0b", "MSHTML.HTMLDocumentEvents2_oncontextmenuEventHandler")]
    public delegate bool HTMLDocumentEvents2_oncontextmenuEventHandler([In][MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);
}
