/*
 * Process-wide singleton holding a stored bottom-panel background value and a multiple-instance
 * flag. The static color property reads that value through Instance on each call, so setting
 * BackgroundColorForBottomPanel changes the next color returned.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace Garmevo.Interface.Data
{
    public class FeaturesData
    {
        private FeaturesData()
        {
        }

        private static readonly FeaturesData featuresData = new FeaturesData();
        private Int64 backgroundColorForBottomPanel = 11808000;

        public static FeaturesData Instance
        {
            get { return featuresData; }
        }

        public Int64 BackgroundColorForBottomPanel
        {
            get { return backgroundColorForBottomPanel; }
            set { backgroundColorForBottomPanel = value; }
        }

        public static System.Windows.Media.Color BackgroundColorForBottomPanelInColor
        {
            get
            {
                // The field's initial value short-circuits to a fixed RGB; any other value is
                // built from its low three bytes.
                if (11808000 == Instance.BackgroundColorForBottomPanel)
                {
                    return Color.FromRgb(Convert.ToByte(223), Convert.ToByte(236), Convert.ToByte(244));
                }
                byte[] colorBytes = BitConverter.GetBytes(Instance.BackgroundColorForBottomPanel);
                // Reversing keeps index 0 as the least significant byte on either byte order.
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(colorBytes);
                }
                int colorOffsetValue = 72;
                // Adding 72 wraps modulo 256 in the default unchecked context (200 becomes 16);
                // for 0x302010 the result is FromRgb(0x58, 0x68, 0x78), with the lowest byte going
                // to red.
                byte bT = (Byte)(colorBytes[0] + colorOffsetValue);
                byte gT = (Byte)(colorBytes[1] + colorOffsetValue);
                byte rT = (Byte)(colorBytes[2] + colorOffsetValue);
                return Color.FromRgb(bT, gT, rT);
            }
        }

        public Boolean IsMultipleInstanceGarmevo
        {
            get;
            set;
        }

        /// <summary>
        /// The name callers of the other family read IsMultipleInstanceGarmevo under.
        /// </summary>
        public Boolean IsMultipleInstanceQuicken
        {
            // Read-only alias with no setter, so writes go through IsMultipleInstanceGarmevo.
            get { return IsMultipleInstanceGarmevo; }
        }
    }
}
