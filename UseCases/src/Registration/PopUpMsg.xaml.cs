using System.Windows;

namespace UseCases.Registration
{
	/// <summary>
	/// Interaction logic for PopUpMsg.xaml
	/// </summary>
	public partial class PopUpMsg : Window
	{       
		public PopUpMsg()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Any click on the button closes the window; no result is set.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
