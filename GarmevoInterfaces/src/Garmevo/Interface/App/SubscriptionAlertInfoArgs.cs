/*
 * Event payload with two flags: whether an alert is present, and a result.
 */
using System;
using System.Runtime.Remoting;
namespace Garmevo.Interface.App
{
   public class SubscriptionAlertInfoArgs : EventArgs
   {
      public bool IsAlertPresent
      {
         get;
         set;
      }
      public bool Result { get; set; }
   }
}
