// Stand-in for the mshtml COM interop library (Microsoft.mshtml): the interfaces that 021 uses and
// that its own embedded interop types (EvmeFen/src/mshtml: IHTMLDocument2, IHTMLElement,
// IHTMLDOMNode) do not hold. Plain interfaces with only the members callers use; on Windows a
// WebBrowser control's Document is cast to them.
namespace mshtml
{
    /// <summary>The event object handed to document event handlers (oncontextmenu).</summary>
    public interface IHTMLEventObj
    {
    }

    /// <summary>Base of IHTMLDocument2.</summary>
    public interface IHTMLDocument
    {
    }

    /// <summary>
    /// The document coclass interface; callers look an element up by id and cast it to the node
    /// interface they need (the element interfaces live beside IHTMLDocument2 in 021).
    /// </summary>
    public interface HTMLDocument : IHTMLDocument
    {
        object getElementById(string v);
    }

    /// <summary>The body element, cast from IHTMLDocument2.body; callers make it editable.</summary>
    public interface HTMLBody
    {
        string contentEditable { get; set; }
    }
}

namespace MSHTML
{
    /// <summary>The event object of the upper-case interop namespace (oncontextmenu handler).</summary>
    public interface IHTMLEventObj
    {
    }
}
