using System.Collections.Generic;

namespace EvmeFen.LifeHub.Models
{
    /// <summary>
    /// Models the rich-text user note as predictable blocks.
    /// Block == one paragraph; its alignment applies to the whole paragraph, never a single run.
    /// </summary>
    public class NoteRun
    {
        public string Text { get; }
        public bool IsBold { get; }
        public bool IsItalic { get; }
        public bool IsUnderline { get; }
        public string Href { get; }
        /// <summary>
        /// Zero means the run is body text rather than a heading.
        /// </summary>
        public int HeadingLevel { get; }

        public NoteRun(string text, bool isBold, bool isItalic, bool isUnderline, string href = null, int headingLevel = 0)
        {
            Text = text;
            IsBold = isBold;
            IsItalic = isItalic;
            IsUnderline = isUnderline;
            Href = href;
            HeadingLevel = headingLevel;
        }
    }

    /// <summary>
    /// One paragraph of the note; Runs is held as the given list reference, not copied.
    /// </summary>
    public class NoteBlock
    {
        public NoteTextAlignment Alignment { get; }
        public IReadOnlyList<NoteRun> Runs { get; }

        public NoteBlock(NoteTextAlignment alignment, IReadOnlyList<NoteRun> runs)
        {
            Alignment = alignment;
            Runs = runs;
        }
    }
}
