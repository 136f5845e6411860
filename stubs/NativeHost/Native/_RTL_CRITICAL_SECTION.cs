// Stands in for the native host program: the Windows CRITICAL_SECTION that 018 passes to the
// kernel32 Enter/Leave/InitializeCriticalSection functions as _RTL_CRITICAL_SECTION*.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The Windows layout: debug info, lock count, recursion count, owning thread, lock semaphore
/// and spin count; the pointer-sized fields follow the process's pointer size.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct _RTL_CRITICAL_SECTION
{
    public IntPtr DebugInfo;
    public int LockCount;
    public int RecursionCount;
    public IntPtr OwningThread;
    public IntPtr LockSemaphore;
    public UIntPtr SpinCount;
}
