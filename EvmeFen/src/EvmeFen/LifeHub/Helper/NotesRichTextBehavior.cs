/*
 * Turns a list of note blocks into the FlowDocument of a RichTextBox through the attached Blocks
 * property, and lets that box show and open hyperlinks. When the property changes, OnBlocksChanged
 * rebuilds the whole document with BuildDocument and hooks three mouse handlers onto the box.
 * Those handlers share one static tooltip: MouseMove shows the hovered link's address, MouseLeave
 * hides it, and a left-button release opens the link through the shell. Hyperlinks are created
 * only for hrefs that TryGetSafeHyperlinkUri accepts. Every handler catches its own exceptions and
 * passes them to LogException.
 */
using EvmeFen.LifeHub.Models;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace EvmeFen.LifeHub.Helper
{
    /// <summary>
    /// Renders the structured block model into a RichTextBox's FlowDocument via an
    /// attached dependency property.
    /// </summary>
    public static class NotesRichTextBehavior
    {
        /// <summary>
        /// The default value is null, and OnBlocksChanged runs on each change of value, so
        /// assigning a new list rebuilds the document.
        /// </summary>
        public static readonly DependencyProperty BlocksProperty = DependencyProperty.RegisterAttached(
            "Blocks", typeof(IReadOnlyList<NoteBlock>), typeof(NotesRichTextBehavior),
            new PropertyMetadata(null, OnBlocksChanged));

        /// <summary>Single shared tooltip instance reused across hyperlink hovers.</summary>
        private static readonly ToolTip HyperlinkToolTip = new ToolTip { Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse };

        public static void SetBlocks(DependencyObject element, IReadOnlyList<NoteBlock> value)
        {
            element.SetValue(BlocksProperty, value);
        }

        public static IReadOnlyList<NoteBlock> GetBlocks(DependencyObject element)
        {
            // The cast expects the stored value to be a NoteBlock list or null, which is what
            // SetBlocks and the default provide.
            return (IReadOnlyList<NoteBlock>)element.GetValue(BlocksProperty);
        }

        private static void OnBlocksChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // The property can be attached to any element, but only a RichTextBox is rendered;
                // any other target is ignored.
                if (!(d is RichTextBox rtb))
                {
                    return;
                }

                // Hide any in-flight hyperlink tooltip before the document is rebuilt.
                if (ReferenceEquals(HyperlinkToolTip.PlacementTarget, rtb))
                {
                    HyperlinkToolTip.IsOpen = false;
                }

                // A null or non-list value still produces a document, holding one empty paragraph.
                rtb.Document = BuildDocument(e.NewValue as IReadOnlyList<NoteBlock>);

                // Removing each handler before adding it keeps exactly one subscription per box
                // across repeated changes, so a single click does not launch a link several times.
                rtb.PreviewMouseLeftButtonUp -= RichTextBox_PreviewMouseLeftButtonUp;
                rtb.PreviewMouseLeftButtonUp += RichTextBox_PreviewMouseLeftButtonUp;
                rtb.MouseMove -= RichTextBox_MouseMove;
                rtb.MouseMove += RichTextBox_MouseMove;
                rtb.MouseLeave -= RichTextBox_MouseLeave;
                rtb.MouseLeave += RichTextBox_MouseLeave;
            }
            catch (Exception ex)
            {
                LogException("NotesRichTextBehavior::OnBlocksChanged", ex);
            }
        }

        private static void RichTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (!(sender is RichTextBox rtb))
                {
                    return;
                }

                // Passing false for snapToText makes this return null when the pointer is not over
                // text, so the null-conditional chain gives a null href and the tooltip closes.
                var textPosition = rtb.GetPositionFromPoint(e.GetPosition(rtb), false);
                var hyperlink = FindEnclosingHyperlink(textPosition?.Parent);
                var href = hyperlink?.NavigateUri?.ToString();

                if (href != null)
                {
                    // The tooltip is one static instance, so its target and content are reassigned
                    // on each move, and only one box can show it at a time.
                    HyperlinkToolTip.PlacementTarget = rtb;
                    HyperlinkToolTip.Content = href;
                    HyperlinkToolTip.IsOpen = true;
                }
                else
                {
                    HyperlinkToolTip.IsOpen = false;
                }
            }
            catch (Exception ex)
            {
                LogException("NotesRichTextBehavior::RichTextBox_MouseMove", ex);
            }
        }

        private static void RichTextBox_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // This closes the tooltip even when it is currently placed on a different
                // RichTextBox.
                HyperlinkToolTip.IsOpen = false;
            }
            catch (Exception ex)
            {
                LogException("NotesRichTextBehavior::RichTextBox_MouseLeave", ex);
            }
        }

        private static void RichTextBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!(sender is RichTextBox rtb))
                {
                    return;
                }

                // The preview (tunnelling) event reaches this handler before the RichTextBox
                // processes the mouse-up itself.
                var textPosition = rtb.GetPositionFromPoint(e.GetPosition(rtb), false);
                var hyperlink = FindEnclosingHyperlink(textPosition?.Parent);
                if (hyperlink?.NavigateUri != null)
                {
                    // UseShellExecute opens the URI with the system's default handler, and Handled
                    // stops further processing of the release.
                    Process.Start(new ProcessStartInfo(hyperlink.NavigateUri.ToString()) { UseShellExecute = true });
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                LogException("NotesRichTextBehavior::RichTextBox_PreviewMouseLeftButtonUp", ex);
            }
        }

        /// <summary>
        /// Walks up through TextElement parents from the hit position and stops at the first
        /// Hyperlink. It returns null once a parent is not a TextElement, such as the FlowDocument.
        /// </summary>
        private static Hyperlink FindEnclosingHyperlink(DependencyObject element)
        {
            while (element != null)
            {
                if (element is Hyperlink link)
                {
                    return link;
                }

                element = (element as TextElement)?.Parent;
            }

            return null;
        }

        private static FlowDocument BuildDocument(IReadOnlyList<NoteBlock> blocks)
        {
            // Zero page padding and zero paragraph margins keep the text flush with the box edges.
            var document = new FlowDocument { PagePadding = new Thickness(0) };

            if (blocks != null)
            {
                foreach (var block in blocks)
                {
                    var paragraph = new Paragraph
                    {
                        Margin = new Thickness(0),
                        TextAlignment = ConvertAlignment(block.Alignment),
                    };
                    document.Blocks.Add(paragraph);

                    foreach (var noteRun in block.Runs)
                    {
                        // Each newline inside a run's text becomes an explicit LineBreak.
                        var lines = (noteRun.Text ?? string.Empty).Split('\n');
                        for (var i = 0; i < lines.Length; i++)
                        {
                            if (lines[i].Length > 0)
                            {
                                var run = new Run(lines[i]);
                                if (noteRun.IsBold) run.FontWeight = FontWeights.Bold;
                                if (noteRun.IsItalic) run.FontStyle = FontStyles.Italic;
                                if (noteRun.IsUnderline) run.TextDecorations = TextDecorations.Underline;
                                // Only a positive level changes the size, so level 0 keeps the
                                // document's default font size.
                                if (noteRun.HeadingLevel > 0) run.FontSize = HeadingFontSize(noteRun.HeadingLevel);

                                // If the href is rejected, the run is still added as plain text
                                // and keeps its bold, italic, underline and heading styling.
                                if (TryGetSafeHyperlinkUri(noteRun.Href, out var linkUri))
                                {
                                    var hyperlink = new Hyperlink(run)
                                    {
                                        NavigateUri = linkUri,
                                        Foreground = new SolidColorBrush(Color.FromRgb(0x10, 0x78, 0xD4)),
                                        Cursor = Cursors.Hand,
                                    };
                                    hyperlink.TextDecorations = TextDecorations.Underline;
                                    paragraph.Inlines.Add(hyperlink);
                                }
                                else
                                {
                                    paragraph.Inlines.Add(run);
                                }
                            }

                            // No break follows the last segment, so text ending in "\n" ends with
                            // a LineBreak that has nothing after it.
                            if (i < lines.Length - 1)
                            {
                                paragraph.Inlines.Add(new LineBreak());
                            }
                        }
                    }
                }
            }

            // Empty or null input still yields one blank paragraph, so the document always
            // contains at least one block.
            if (document.Blocks.Count == 0)
            {
                document.Blocks.Add(new Paragraph());
            }

            return document;
        }

        private static TextAlignment ConvertAlignment(NoteTextAlignment alignment)
        {
            switch (alignment)
            {
                case NoteTextAlignment.Center: return TextAlignment.Center;
                case NoteTextAlignment.Right: return TextAlignment.Right;
                case NoteTextAlignment.Justify: return TextAlignment.Justify;
                // Left, and any value not listed above, map to left alignment.
                default: return TextAlignment.Left;
            }
        }

        private static double HeadingFontSize(int level)
        {
            switch (level)
            {
                case 1: return 21;
                case 2: return 18;
                case 3: return 16;
                case 4: return 15;
                case 5: return 14;
                // Levels 1 to 5 get decreasing sizes from 21 down to 14, and any deeper level gets
                // 13.
                default: return 13;
            }
        }

        /// <summary>Accepts only absolute http/https URIs; anything else is not made navigable.</summary>
        private static bool TryGetSafeHyperlinkUri(string href, out Uri uri)
        {
            uri = null;
            if (string.IsNullOrWhiteSpace(href))
            {
                return false;
            }

            var candidate = href.Trim();
            if (!Uri.TryCreate(candidate, UriKind.Absolute, out var parsed) &&
                !Uri.TryCreate("https://" + candidate, UriKind.Absolute, out parsed))
            {
                return false;
            }

            if (parsed.Scheme != Uri.UriSchemeHttp && parsed.Scheme != Uri.UriSchemeHttps)
            {
                return false;
            }

            uri = parsed;
            return true;
        }

        private static void LogException(string context, Exception ex)
        {
            try
            {
                var errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                // The full exception text, including the stack trace, is logged at Debug level.
                errorReport?.LogData("Exception in " + context + ": " + ex, logType.Debug);
            }
            catch
            {
                // IoC / logging itself may be unavailable (design-time or early startup).
            }
        }
    }
}
