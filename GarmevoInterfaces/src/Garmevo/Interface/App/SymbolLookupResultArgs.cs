/*
 * Event payload pairing a security name with a string lookup result.
 */
namespace Garmevo.Interface.App
{
   public class SymbolLookupResultArgs : System.EventArgs
   {
      public string SecurityName { get; set; }

      public string Result { get; set; }
   }
}
