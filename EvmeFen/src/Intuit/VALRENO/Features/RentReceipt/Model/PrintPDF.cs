using System;
using System.Linq;
using System.Printing;
using Microsoft.Win32;

namespace EvmeFen.Common.Print
{
    /// <summary>
    /// The PDF printer the rent receipt prints to: checks the PDF printer queue is installed and
    /// asks the user for the PDF file the print goes to.
    /// </summary>
    public class PrintPDF
    {
        /// <summary>Full name of the PDF printer's queue.</summary>
        public const string AMYUNIPRINTERNAME = "Amyuni PDF Converter";

        /// <summary>The PDF file chosen by GetPDFFileName; null before it or after UnInitializePrinter.</summary>
        public string FileName { get; private set; }

        /// <summary>Options the file name is used with: no driver prompt, the chosen file name.</summary>
        public FILENAMEOPTIONS FileNameOptions { get; private set; }

        /// <summary>
        /// True when the PDF printer's queue is installed on this machine.
        /// </summary>
        public bool InitializePrinter()
        {
            try
            {
                using (var server = new LocalPrintServer())
                {
                    return server.GetPrintQueues().Any(queue => string.Compare(queue.FullName, AMYUNIPRINTERNAME) == 0);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks for the PDF file to print to; false when the user cancels.
        /// </summary>
        public bool GetPDFFileName()
        {
            var dialog = new SaveFileDialog { Filter = "PDF (*.pdf)|*.pdf", DefaultExt = ".pdf", AddExtension = true };
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            FileName = dialog.FileName;
            FileNameOptions = FILENAMEOPTIONS.NoPrompt | FILENAMEOPTIONS.UseFileName;
            return true;
        }

        /// <summary>
        /// Forgets the chosen file, so the next print asks again.
        /// </summary>
        public void UnInitializePrinter()
        {
            FileName = null;
            FileNameOptions = 0;
        }
    }
}
