
/*
 * Keeps one shared MerchantOrdersVm behind a static Instance and refills that same object through
 * its LoadData from a raw order-data string, so anyone holding the property sees the update.
 */
namespace EvmeFen.MerchantOrder
{
  public class MerchantOrderHelper
  {
    public static MerchantOrderHelper Instance { get; } = new MerchantOrderHelper();
    private MerchantOrdersVm merchantOrdersVm = new MerchantOrdersVm();
    public MerchantOrdersVm MerchantOrdersVm        
    {
          get { return this.merchantOrdersVm; }
    }

    public void RepopulateData(string merchantOrderData)
    {
      this.merchantOrdersVm.LoadData(merchantOrderData);
    }

  }
}
