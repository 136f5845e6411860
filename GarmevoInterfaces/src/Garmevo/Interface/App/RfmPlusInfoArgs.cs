/*
 * Event payload holding a single boolean result.
 */
using System;

namespace Garmevo.Interface.App
{
   public class RfmPlusInfoArgs : EventArgs
   {
      public bool Result { get; set; }
   }
}
