/*
 * Describes one menu entry: its label, toolbar text, check and enable state, ids, an optional key
 * shortcut and a nested list of child entries.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace Garmevo.Interface.App
{
   public class MenuItem
   {
      public MenuItem()
      {
         Text = string.Empty;
         Checked = false;
         // New items start disabled, and MenuId and IconId start at -1.
         Enabled = false;
         MenuId = -1;
         // Null rather than an empty list, so readers must null-check it.
         Children = null;
         IconId = -1;
         ToolbarText = string.Empty;
         InputGestureModifier = ModifierKeys.None;
         InputGestureKey = Key.None;
      }

      public Key InputGestureKey { get; set; }
      public ModifierKeys InputGestureModifier { get; set; }
      public string Text { get; set; }
      public bool Checked { get; set; }
      public bool Enabled { get; set; }
      public int MenuId { get; set; }
      public IList<MenuItem> Children { get; set; }
      public int IconId { get; set; }
      public string ToolbarText { get; set; }
   }
}
