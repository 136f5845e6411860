using System.Runtime.CompilerServices;

// The tests (tests/NUnitRunner.Tests) drive the internal view model and service.
[assembly: InternalsVisibleTo("NUnitRunner.Tests")]
