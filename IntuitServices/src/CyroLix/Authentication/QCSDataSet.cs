/*
 * Keeps a data set ID, a user ID and a QdfAuthData object in static members shared by the whole
 * process, beside plain data classes that QdfAuthData nests. The IDs start at zero and QdfAuthData
 * at null, each read returns the last value set, and nothing locks access, so set them before
 * reading. The validity check ignores these fields and asks the app manager taken from the IoC
 * container instead.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;

namespace CyroLix.Authentication {
  public class QCSDataSetID {
    /// <summary>
    /// Zero until SetQCSDataSetID runs, so a reader cannot tell an unset ID from one set to zero.
    /// </summary>
    private static ulong m_dataSetID = 0;
    private static ulong m_QCSUserId = 0;
    public static QdfAuthData QdfAuthData { get; set; }
    private static readonly QCSDataSetID _instance = new QCSDataSetID();

    public static void SetQCSDataSetID(ulong dataSetID) {
      m_dataSetID = dataSetID;
    }

    public static void SetQCSUserId(ulong userId) {
      m_QCSUserId = userId;
    }

    public static ulong GetQCSDataSetID() {
      return m_dataSetID;
    }

    public static ulong GetQCSUserId() {
      return m_QCSUserId;
    }

    public static bool DataSetValidtyCheck() {
      // Looks up the manager on every call, by a string key.
      return IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").IsDataSetValid();
    }

    /// <summary>
    /// Gives one shared object, but every field is static, so this object and the class read the
    /// same values.
    /// </summary>
    public static QCSDataSetID Instance {
      get { return _instance; }
    }
  }

  public class Accountsinfo {
    public string accountname { get; set; }
  }

  public class Qdfdata {
    public List<Accountsinfo> accountsinfo { get; set; }
    public int accountsIndex { get; set; }
    public List<object> creditcardpayeeinfo { get; set; }
    public int payeeIndex { get; set; }
    public List<object> creditcardpaymentinfo { get; set; }
    public int paymentIndex { get; set; }
    public List<object> mortgagepaymentinfo { get; set; }
    public int mortgageIndex { get; set; }
    public string garmevoUserName { get; set; }
    public string garmevoUserId { get; set; }
    public string garmevoRegIdInfo { get; set; }
    public bool garmevoUserRegisteredFlag { get; set; }
    public bool garmevoUserSignedupFlag { get; set; }
    public bool garmevoAuthStoredInVaultFlag { get; set; }
    public bool garmevoShownStratupFlag { get; set; }
  }

  public class QdfAuthData {
    public Qdfdata qdfdata { get; set; }
    public List<string> AccountName { get; set; }
  }
}
