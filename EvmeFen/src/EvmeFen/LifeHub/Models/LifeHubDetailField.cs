using System.Collections.Generic;
using System.ComponentModel;

namespace EvmeFen.LifeHub.Models
{
    /// <summary>
    /// A single key/value row in a LifeHub detail pane.
    /// </summary>
    public class LifeHubDetailField : INotifyPropertyChanged
    {
        public string Label { get; }
        public string Value { get; }
        public bool IsWide { get; }
        public IReadOnlyList<NoteBlock> Blocks { get; }
        /// <summary>
        /// A null list and an empty list both mean the field has no rich-text blocks.
        /// </summary>
        public bool HasBlocks => Blocks != null && Blocks.Count > 0;

        // Secret fields show a fixed-width masked placeholder until the user reveals them. The real
        // value stays in the record so showing/hiding is a UI-only toggle.
        public bool IsSensitive { get; }
        private bool isRevealed;
        public bool IsRevealed
        {
            get => isRevealed;
            set
            {
                // Setting the same value again raises no notifications.
                if (isRevealed == value) return;
                isRevealed = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsRevealed)));
                // DisplayValue depends on isRevealed, so bindings on it need their own change
                // notification.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayValue)));
            }
        }
        /// <summary>
        /// The placeholder has a fixed length, so the masked text never shows how long the secret
        /// is.
        /// </summary>
        public string DisplayValue => (IsSensitive && !isRevealed) ? "••••••••••" : Value;
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsLink { get; }

        public LifeHubDetailField(string label, string value, bool isWide = false,
            bool isSensitive = false, bool isLink = false, IReadOnlyList<NoteBlock> blocks = null)
        {
            Label = label;
            Value = value;
            IsWide = isWide;
            IsSensitive = isSensitive;
            IsLink = isLink;
            Blocks = blocks;
        }
    }
}
