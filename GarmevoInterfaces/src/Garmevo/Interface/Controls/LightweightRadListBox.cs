using System.Runtime.InteropServices;
using System.Windows.Automation.Peers;
using System.Windows;
using System.Collections.Generic;
using Telerik.Windows.Controls;

namespace Garmevo.Interface.Controls
{
    /// <summary>
    /// A RadListBox that prunes its UI Automation peer tree while the application is in a native modal message loop.
    ///
    /// When native <c>WIN_InModalLoop()</c> reports the app is in a modal loop, UI Automation gets an empty child list,
    /// so automation clients do not walk this list's peers while a modal popup holds the main thread. The subtree is
    /// derived again when an automation client next asks for it. When WIN_InModalLoop() is 0 (normal operation) this adds
    /// one cheap P/Invoke per peer-children request and otherwise behaves exactly like the base RadListBox.
    /// </summary>
    public class LightweightRadListBox : RadListBox
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new LightweightRadListBoxAutomationPeer(this);
        }
    }

    internal class LightweightRadListBoxAutomationPeer : FrameworkElementAutomationPeer
    {
        [DllImport("qwutil.dll", EntryPoint = "WIN_InModalLoop", CallingConvention = CallingConvention.Cdecl)]
        private static extern int NativeModalLoopActive();

        // Disable the prune if the native export cannot be resolved (e.g. an older qwutil on an unusual startup path)
        // so we never suppress automation trees unnecessarily.
        private static bool _pInvokeAvailable = true;

        public LightweightRadListBoxAutomationPeer(FrameworkElement owner)
            : base(owner)
        {
        }

        protected override string GetClassNameCore()
        {
            // The peer reports the base control's class name, so automation clients see a plain
            // RadListBox.
            return "RadListBox";
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.List;
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            if (_pInvokeAvailable)
            {
                try
                {
                    // A nonzero value means a native modal loop is running; an empty list is
                    // returned without walking the items.
                    if (NativeModalLoopActive() != 0)
                    {
                        // App is inside a native modal message loop: hand back no children.
                        return new List<AutomationPeer>();
                    }
                }
                catch
                {
                    // After the first failure the P/Invoke is never tried again for any instance.
                    _pInvokeAvailable = false;
                }
            }

            return base.GetChildrenCore();
        }
    }
}
