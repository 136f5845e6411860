/*
 * Shows merchant orders bound to the shared view model held by MerchantOrderHelper, then has the
 * helper repopulate that view model from the constructor's data.
 */
using System.Windows.Controls;


namespace EvmeFen.MerchantOrder.Views
{
  /// <summary>
  /// Interaction logic for MerchantOrder.xaml
  /// </summary>
  public partial class MerchantOrder : UserControl
  {
    public MerchantOrdersVm ViewModel { get; } 

    public MerchantOrder(string merchantOrderData)
    {
      InitializeComponent();

      ViewModel = MerchantOrderHelper.Instance.MerchantOrdersVm;
      DataContext = ViewModel;

      MerchantOrderHelper.Instance.RepopulateData(merchantOrderData);
    }
  }
}
