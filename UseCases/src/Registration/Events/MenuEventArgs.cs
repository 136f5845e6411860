using System;

namespace UseCases.Registration.Events
{
    /// <summary>
    /// MenuEventArgs
    /// </summary>
    public class MenuEventArgs : EventArgs
    {
        /// <summary>
        /// MenuEventArgs
        /// </summary>
        /// <param name="enableMenuItems"></param>
        public MenuEventArgs(bool enableMenuItems)
        {
            // The value is set only here, so a handler cannot change whether menu items are turned
            // on or off.
            this.EnableMenuItems = enableMenuItems;
        }

        /// <summary>
        /// EnableMenuItems
        /// </summary>
        public Boolean EnableMenuItems { get; private set; }
    }
}
