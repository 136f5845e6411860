/*
 * Declares a parameterless delegate for a split-button click and a flags enum of file-name and
 * output options.
 */
using System;

namespace EvmeFen.AttachmentViewer.ViewModel
{
    public delegate void MainSplitButtonClickEvent();
}

namespace EvmeFen.Common.Print
{
    /// <summary>
    /// Each member is a single bit, so options combine with bitwise OR; for example, NoPrompt |
    /// UseFileName gives 0x3.
    /// </summary>
    [Flags]
    public enum FILENAMEOPTIONS
    {
        NoPrompt = 0x00000001,
        UseFileName = 0x00000002,
        Concatenate = 0x00000004,
        DisableCompression = 0x00000008,
        EmbedFonts = 0x00000010,
        BroadcastMessages = 0x00000020,
        PrintWatermark = 0x00000040,
        MultilingualSupport = 0x00000080,
        EncryptDocument = 0x00000100,
        FullEmbed = 0x00000200,
        /// <summary>
        /// Values jump from 0x200 to 0x200000, which leaves the bits in between unassigned.
        /// </summary>
        EmbedStandardFonts = 0x00200000,
        EmbedLicensedFonts = 0x00400000,
        Jpeg2000Compression = 0x01000000,
        EncryptDocument128 = 0x40000000
    }
}
