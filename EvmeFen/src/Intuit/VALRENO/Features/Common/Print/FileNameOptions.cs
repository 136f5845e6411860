/*
 * Bit flags where each member is a single bit, so they combine with bitwise OR; e.g. NoPrompt |
 * EmbedFonts is 0x11.
 */
using System;

namespace Intuit.VALRENO.Features.Common.Print
{
    [FlagsAttribute]
    public enum FILENAMEOPTIONS
    { 
        NoPrompt = 0x1,
        UseFileName = 0x2,
        Concatenate = 0x4,
        DisableCompression = 0x8,
        EmbedFonts = 0x10,
        BroadcastMessages = 0x20,
        PrintWatermark = 0x40,
        MultilingualSupport = 0x80,
        EncryptDocument = 0x100,
        FullEmbed = 0x200,
        /// <summary>
        /// Values jump from 0x200 to 0x200000, leaving the bits between unassigned.
        /// </summary>
        EmbedStandardFonts = 0x200000,
        EmbedLicensedFonts = 0x400000,
        Jpeg2000Compression = 0x1000000,
        EncryptDocument128 = 0x40000000
    };
}
