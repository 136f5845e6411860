/*
 * Event payload carrying a single file path.
 */
using System;

namespace Garmevo.Interface.App
{
   public class FileEventArgs : EventArgs
   {
      public string Filepath { get; set; }
   }
}
