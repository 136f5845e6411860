/*
 * Defines a command item with an optional modifier key and key, an integer id, and the command to
 * run.
 */
using System.Windows.Input;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace ObviLio.ViewModels
{
    public interface IInputGestureViewModel
    {
        ModifierKeys? InputGestureModifier { get; set; }
        Key? InputGestureKey { get; set; }
        int Uid { get; set; }
        DelegateUICommand RunItemCommand { get; }
    }
}
