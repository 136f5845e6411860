/*
 * Renders a multi-line summary string into a rich text box. Leading lines that start with a digit
 * become bullet list items, and everything from the first other line onward is joined into one
 * paragraph below the list. The constructor builds this content once, and each build clears the
 * document first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace EvmeFen.CSV_Export.Views
{
    /// <summary>
    /// Interaction logic for CSVExportSummary.xaml
    /// </summary>
    public partial class CSVExportSummary : Window
    {
        public CSVExportSummary(string summaryInfo)
        {
            InitializeComponent();
            DisplayFormattedMessage(summaryInfo);
        }

        private void DisplayFormattedMessage(string input)
        {
            FormattedResultRichTextBox.Document.Blocks.Clear();

            // Extract non-empty lines and trim unwanted spaces
            var lines = input.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None)
                             .Select(line => line.Trim())
                             .Where(line => !string.IsNullOrEmpty(line))
                             .ToList();

            // Create a List for bullet points
            List list = new List();
            // The switch happens once, at the first non-bullet line, and never reverts. After it,
            // even digit-led lines are added to the paragraph text. For lines "1 a", "note", "2 b"
            // the list holds one item and the paragraph reads "note 2 b".
            bool isNormalText = false;
            string tmpSentence = "";

            foreach (var line in lines)
            {
                if (!isNormalText)
                {
                    if (IsBulletLine(line))
                    {
                        list.ListItems.Add(new ListItem(new Paragraph(new Run(line))));
                    }
                    else
                    {
                        isNormalText = true;
                        // The list is added at the moment text starts, so it sits above the
                        // paragraph. An empty list is not added.
                        if (list.ListItems.Count > 0)
                        {
                            FormattedResultRichTextBox.Document.Blocks.Add(list);
                        }
                        tmpSentence += line + " ";
                    }
                }
                else
                {
                    tmpSentence += line + " ";
                }
            }

            // Covers input made only of bullet lines, where the switch above never ran and the
            // list was not yet added.
            if (!isNormalText && list.ListItems.Count > 0)
            {
                FormattedResultRichTextBox.Document.Blocks.Add(list);
            }
          
            if (!string.IsNullOrWhiteSpace(tmpSentence))
            {
                AddParagraph(tmpSentence.Trim());
            }
        }
        private bool IsBulletLine(string line)
        {
            if (string.IsNullOrWhiteSpace(line))
                return false;
            // Lines starting with a digit are bullet lines
            return char.IsDigit(line[0]);
        }

        private void AddParagraph(string text)
        {
          
            var paragraph = new Paragraph(new Run(text.Trim()))
            {
                Margin = new Thickness(0, 10, 0, 0),
                TextAlignment = TextAlignment.Left
            };

            FormattedResultRichTextBox.Document.Blocks.Add(paragraph);
        }
    }
}
