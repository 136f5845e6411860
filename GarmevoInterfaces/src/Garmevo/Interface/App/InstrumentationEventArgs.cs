/*
 * Event payload pairing an event group value with a string of event data.
 */
using System;

namespace Garmevo.Interface.App
{
   public class InstrumentationEventArgs : EventArgs
   {
      public enumEventGroup EventGroup { get; set; }

      public string EventData { get; set; }
   }
}
