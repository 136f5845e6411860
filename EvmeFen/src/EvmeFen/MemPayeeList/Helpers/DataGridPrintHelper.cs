/*
 * Builds a print-preview window for tabular data. CreateFlowDocument turns the items into a flow
 * document with an optional title and a table made of a header and a body. PreviewFlowDocument
 * hosts that document in a window with Print and Export buttons. Export reads the text back out of
 * the document's table cells rather than from the source items, so the file matches what the
 * preview shows, header row included. The last preview window created is kept in a static field so
 * CloseCurrentFlowDocument can close it from elsewhere.
 */
using Microsoft.Win32;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.UserMessage;
using Garmevo.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Drawing.Printing;



namespace EvmeFen.MemPayeeList.Helpers
{
    public static class DataGridPrintHelper
    {
        /// <summary>
        /// Holds the most recent preview window. Each new preview overwrites it, and it is not
        /// cleared when that window closes.
        /// </summary>
        private static Window currentFlowDocWindow = null;
        /// <summary>
        /// columnWidth needs at least as many entries as columnHeaders, because each column's width
        /// is read by the header index. rowSelector maps an item to its cell values in column
        /// order, and the number of values is not checked against the headers.
        /// </summary>
        private static FlowDocument CreateFlowDocument(IEnumerable itemsSource, string[] columnHeaders, int[] columnWidth, Func<object, object[]> rowSelector, string title)
        {
            FlowDocument doc = new FlowDocument
            {
                PagePadding = new Thickness(20),
                FontSize = 12,
                FontFamily = new FontFamily("Segoe UI")
            };

            if (!string.IsNullOrEmpty(title))
            {
                doc.Blocks.Add(new Paragraph(new Run(title)) { FontSize = 16, FontWeight = FontWeights.Bold, TextAlignment = TextAlignment.Center, Margin = new Thickness(0, 0, 0, 20) });
            }
            Table table = new Table();

            for (int i = 0; i < columnHeaders.Length; i++)
            {
                table.Columns.Add(new TableColumn { Width = new GridLength((double)columnWidth[i]) });
            }
            

            var headerBrush = (Brush)new BrushConverter().ConvertFrom("#F0F0F0");
            var headerRow = new TableRow();

            foreach (var header in columnHeaders)
            {
                var cell = new TableCell(new Paragraph(new Run(header)))
                {
                    FontWeight = FontWeights.Bold,
                    Background = headerBrush,
                    Padding = new Thickness(4)
                };

                // Only a header named exactly "Amount" is right-aligned; body cells are aligned
                // separately, by their content.
                if (header == "Amount")
                {
                    cell.TextAlignment = TextAlignment.Right;
                }
                headerRow.Cells.Add(cell);
            }

            // Header and body go into separate row groups. The export code walks the groups in
            // order, so the header line comes first in the file.
            var headerGroup = new TableRowGroup();

            headerGroup.Rows.Add(headerRow);
            table.RowGroups.Add(headerGroup);

            int index = 0;
            var bodyGroup = new TableRowGroup();
            foreach (var item in itemsSource)
            {
                var row = new TableRow();
                // Odd zero-based indexes get the shaded background, that is the second, fourth and
                // later even-numbered body rows.
                if (index % 2 != 0)
                {
                    // Set Alternating Row Colour to Alice Blue for better readability
                    row.Background = System.Windows.Media.Brushes.AliceBlue;
                }
                index++;

                foreach (var value in rowSelector(item))
                {
                    var cell = new TableCell(new Paragraph(new Run(value?.ToString())))
                    {
                        Padding = new Thickness(4)
                    };
                    // Convert Amounts to be Right Aligned
                    if (value?.ToString().Contains("$") == true)
                    {
                        // Any value whose text contains a dollar sign is treated as an amount and
                        // right-aligned, mirroring the Amount header rule.
                        cell.TextAlignment = TextAlignment.Right;
                    }
                    row.Cells.Add(cell);
                }

                bodyGroup.Rows.Add(row);
            }

            table.RowGroups.Add(bodyGroup);
            doc.Blocks.Add(table);
            return doc;
        }

        /// <summary>
        /// Builds the document, wires the buttons and shows the preview. The print and export
        /// handlers both capture doc and title, so they act on the same document the window
        /// displays.
        /// </summary>
        public static void PreviewFlowDocument(IEnumerable itemsSource, string[] columnHeaders, int[] columnWidth, Func<object, object[]> rowSelector, string title = "Print Preview")
        {
            FlowDocument doc = CreateFlowDocument(itemsSource, columnHeaders, columnWidth, rowSelector, title);

            var printButton = new Button
            {
                Content = "🖨 Print",
                Margin = new Thickness(5, 5, 20, 5),
                HorizontalAlignment = HorizontalAlignment.Right,
                Padding = new Thickness(8, 4, 8, 4),
                Background = System.Windows.Media.Brushes.White,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#007AC9"),
                BorderThickness = new Thickness(2),
                Foreground = (Brush)new BrushConverter().ConvertFrom("#007AC9")
            };

            var exportButton = new Button
            {
                Content = "📤 Export",
                Margin = new Thickness(5, 5, 20, 5),
                HorizontalAlignment = HorizontalAlignment.Right,
                Padding = new Thickness(8, 4, 8, 4),
                Background = System.Windows.Media.Brushes.White,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#007AC9"),
                BorderThickness = new Thickness(2),
                Foreground = (Brush)new BrushConverter().ConvertFrom("#007AC9")
            };

            ContextMenu exportMenu = new ContextMenu();
            var csvItem = new MenuItem { Header = "Export as CSV" };
            // The menu handlers call the local ExportDocument function declared further down,
            // which C# allows before its declaration.
            csvItem.Click += (s, e) => ExportDocument(ExportFormat.Csv);
            var txtItem = new MenuItem { Header = "Export as Text" };
            txtItem.Click += (s, e) => ExportDocument(ExportFormat.PlainText);
            var tabItem = new MenuItem { Header = "Export as tab-delimited (Excel compatible) disk file" };
            tabItem.Click += (s, e) => ExportDocument(ExportFormat.TabDelimited);
            exportMenu.Items.Add(csvItem);
            exportMenu.Items.Add(txtItem);
            exportMenu.Items.Add(tabItem);
            exportButton.ContextMenu = exportMenu;

            // A ContextMenu normally opens on right-click, so the left click sets the menu's
            // target and placement by hand and opens it below the button.
            exportButton.Click += (s, e) => { exportButton.ContextMenu.PlacementTarget = exportButton; exportButton.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom; exportButton.ContextMenu.IsOpen = true; };


            var viewer = new FlowDocumentReader
            {
                Document = doc,
                ViewingMode = FlowDocumentReaderViewingMode.Scroll,
                IsFindEnabled = false
            };

            var dock = new DockPanel();
            var buttonPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttonPanel.Children.Add(exportButton);
            buttonPanel.Children.Add(printButton);
            DockPanel.SetDock(buttonPanel, Dock.Top);

            dock.Children.Add(buttonPanel);
            dock.Children.Add(viewer);
            double contentWidth = 0;
            double contentHeight = 0;
            // Content size comes from the column widths. For widths 200, 300 and 250, the sum 750
            // scaled by 1.1 gives 825, and the height is 825 × 0.65 = 536.25.
            foreach (int width in columnWidth)
            {
                contentWidth += width;
            }
            contentWidth *= 1.1;

            contentHeight = contentWidth * 0.65;

            // Let the system determine these since we don't know what the screen this will be opened on
            var screenWidth = System.Windows.SystemParameters.WorkArea.Width;
            var screenHeight = System.Windows.SystemParameters.WorkArea.Height;
            // The minimum size is the content size capped at 850 by 900. The starting size is 90%
            // of the work area, capped at the same limits. WPF lets MinWidth and MinHeight win
            // when they exceed Width and Height, so the 825-wide example opens at least 825 wide
            // even on a smaller work area.
            var previewWindow = new Window
            {
                MinWidth = Math.Min(850, contentWidth),
                MinHeight = Math.Min(900, contentHeight),
                Title = title,
                Width = Math.Min(850, screenWidth * 0.9),
                Height = Math.Min(900, screenHeight * 0.9),
                Content = dock,
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.CanResize
            };
            // Recorded before the window is shown, so CloseCurrentFlowDocument can reach it while
            // it is open.
            currentFlowDocWindow = previewWindow;
            printButton.Click += (s, e) =>
            {
                var printDialog = new PrintDialog();

                // The app manager is put into modal-loop mode for the print dialog's lifetime and
                // taken out of it afterwards, whether or not the user prints.
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").SetModalLoop(true);

                if (printDialog.ShowDialog() == true)
                {
                    // A confirmed print sends the whole paginated document to the chosen printer
                    // and closes the preview; cancelling leaves the preview open.
                    printDialog.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, title);
                    previewWindow?.Close();
                }

                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").SetModalLoop(false);
            };

            EvmeFen.Common.Utility.UtilityClass.ShowDialog(previewWindow, true);


            void ExportDocument(ExportFormat format)
            {
                // Every format starts from the same default file name and differs only in
                // extension and filter. Tab-delimited and plain text both save as .txt.
                var sfd = new SaveFileDialog { FileName = "MemorizedPayeeList" };
                if (format == ExportFormat.Csv)
                {
                    sfd.DefaultExt = ".csv"; sfd.Filter = "CSV files (*.csv)|*.csv";
                }
                else if (format == ExportFormat.TabDelimited)
                {
                    sfd.DefaultExt = ".txt";
                    sfd.Filter = "Text files (*.txt)|*.txt";
                }
                else
                {
                    sfd.DefaultExt = ".txt";
                    sfd.Filter = "Plain text (*.txt)|*.txt";
                }

                if (sfd.ShowDialog() == true)
                {
                    try
                    {
                        var sb = new StringBuilder();
                        // Only Table blocks are exported, so the title paragraph is left out while
                        // the header row becomes the first line.
                        foreach (Block block in doc.Blocks)
                        {
                            if (block is Table table)
                            {
                                foreach (TableRowGroup group in table.RowGroups)
                                {
                                    foreach (TableRow row in group.Rows)
                                    {
                                        var cells = new List<string>();
                                        foreach (TableCell cell in row.Cells)
                                        {
                                            string text = new TextRange(cell.ContentStart, cell.ContentEnd).Text.Trim();
                                            if (format == ExportFormat.Csv)
                                            {
                                                // CSV wraps every field in quotes and doubles
                                                // embedded quotes. A cell reading He said "hi" is
                                                // written as "He said ""hi""".
                                                text = $"\"{text.Replace("\"", "\"\"")}\"";
                                            }
                                            else if (format == ExportFormat.PlainText)
                                            {
                                                // padding for plain text helps align columns
                                                text = text.PadRight(20);
                                            }

                                            // Plain text pads each cell to 20 characters but does
                                            // not cut longer text, so a 25-character cell pushes
                                            // later columns right. Tab-delimited cells are written
                                            // unquoted.
                                            cells.Add(text);
                                        }
                                        string line;
                                        if (format == ExportFormat.Csv)
                                        {
                                            line = string.Join(",", cells);
                                        }
                                        else if (format == ExportFormat.TabDelimited)
                                        {
                                            line = string.Join("\t", cells);
                                        }
                                        else
                                        {
                                            // Plain text joins the padded cells with no separator
                                            // and relies on the padding for spacing.
                                            line = String.Concat(cells);
                                        }
                                        sb.AppendLine(line);
                                    }
                                }
                            }
                        }
                        // Encoding.UTF8 writes a byte order mark at the start of the file.
                        File.WriteAllText(sfd.FileName, sb.ToString(), Encoding.UTF8);
                    }
                    catch (Exception)
                    {
                        // Any failure while reading cells or writing the file is reported in a
                        // message box instead of propagating to the caller.
                        GenericMessageBoxHelper.ShowMessage("Failed to write file", "Export Error");
                    }
                }
            }

        }

        /// <summary>
        /// Closes the last recorded preview window if one exists. Any exception from Close is
        /// swallowed, so callers never see a failure.
        /// </summary>
        public static void CloseCurrentFlowDocument()
        {
            try
            {
               currentFlowDocWindow?.Close();
            }
            catch (Exception) { }            
        }
    }
}
