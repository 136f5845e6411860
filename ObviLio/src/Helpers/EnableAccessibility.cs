/*
 * Declares a parameterless delegate type that returns nothing.
 */
using System.Windows.Automation;

namespace ObviLio.Helpers
{
    public delegate void EnableAccessibility();
}
