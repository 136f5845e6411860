using System.Runtime.CompilerServices;

// 014's log uploader reads its address under the INI keys AuthenticationResources names.
[assembly: InternalsVisibleTo("QuickenUseCases")]
