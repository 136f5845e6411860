// Stands in for the native host program: the Windows window handle type (HWND points to it),
// used by 008's QuickenHost and 018's thunks only as HWND__*.
using System.Runtime.InteropServices;

/// <summary>
/// Opaque: only its address is ever used.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct HWND__
{
    public int unused;
}
