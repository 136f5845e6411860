/*
 * View model that only keeps the window passed to its constructor and exposes nothing else.
 */
using Garmevo.Interface.App;
using System.Windows;

namespace EvmeFen.RemindMemorizeNewPayeeMsg.ViewModel
{
    public class RemindMemorizeNewPayeeMsgVM : ViewModelBase
    {
        Window _mainWindow;
        
        public RemindMemorizeNewPayeeMsgVM(Window mainwindow)
        {
            _mainWindow = mainwindow;
           
        }
    }
}
