using System.Windows;
using System.Windows.Interactivity;
using Garmevo.Map.ViewModels;

namespace Intuit.Dalvevik.Map.Triggers
{
    /// <summary>
    /// A trigger action on a window that opens a dialog for its view model: the dialog is owned by
    /// the window and shows the view model as its content (its view comes from the data templates
    /// in scope). The view model closes the dialog itself (CloseDialog).
    /// </summary>
    public class DialogTrigger : TriggerAction<Window>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel",
            typeof(IDialogViewModel),
            typeof(DialogTrigger),
            new UIPropertyMetadata());

        public IDialogViewModel ViewModel
        {
            get { return (IDialogViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            if (ViewModel == null)
            {
                return;
            }

            var dialog = new Window
            {
                Owner = AssociatedObject,
                Content = ViewModel,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            dialog.ShowDialog();
        }
    }
}
