// Stands in for the native host program: the Windows RECT it hands to 018's thunks as tagRECT*.
using System.Runtime.InteropServices;

/// <summary>
/// left, top, right, bottom at offsets 0, 4, 8 and 12.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct tagRECT
{
    public int left;
    public int top;
    public int right;
    public int bottom;
}
