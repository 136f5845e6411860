// Stands in for the native host program: its std::string (32-bit MSVC layout), which it hands to
// 018's thunks as std.basic_string*.
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// 24 bytes: the text itself at offset 0 while it is shorter than 16 bytes with its null, else
    /// a pointer to it there; the length at 16 and the capacity at 20 (16 or more: the text is
    /// behind the pointer). 018 reads it by these offsets.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    public unsafe struct basic_string
    {
        [FieldOffset(0)]
        public fixed sbyte buffer[16];

        [FieldOffset(0)]
        public sbyte* pointer;

        [FieldOffset(16)]
        public int size;

        [FieldOffset(20)]
        public int capacity;
    }
}
