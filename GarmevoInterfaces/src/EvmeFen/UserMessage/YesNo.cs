/*
 * Outcomes of a Yes/No prompt, with Cancel meaning no button chosen.
 */
using System.Windows;

namespace EvmeFen.UserMessage
{
    public enum YesNo
    {
        No,
        Yes,
        Cancel
    }
}
