// Stands in for the native host program: the Windows module instance handle type (HINSTANCE points
// to it), used by 008's QuickenHost only as HINSTANCE__*.
using System.Runtime.InteropServices;

/// <summary>
/// Opaque: only its address is ever used.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct HINSTANCE__
{
    public int unused;
}
