using System.Runtime.CompilerServices;

// The shell's tests reach the internal error report handler directly.
[assembly: InternalsVisibleTo("Shell.Tests")]
