/*
 * A WPF window whose action button closes it and, unless IsInFDP is true, resolves an app manager
 * from the IoC container and calls StartMigrateToFDP.
 */
using System.Windows;
using System.Windows.Controls;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;


namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for MigrateToFdp.xaml
    /// </summary>
    public partial class MigrateToFdp : Window
    {
        public MigrateToFdp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When true, the action button only closes the window and starts no migration.
        /// </summary>
        public bool IsInFDP {get;set;}

        private void ActionButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Close runs before the migration call, so the window is already closing when
            // StartMigrateToFDP starts.
            Close();

            if (!IsInFDP)
            {
                // The manager is looked up by this string key, so the key must match its
                // registration.
                var fdpManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                fdpManager.StartMigrateToFDP();
            }
        }
    }
}
