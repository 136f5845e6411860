/*
 * Carries one table for export: a title, a subtitle, column headers and rows of cell strings.
 */
using System.Collections.Generic;

namespace EvmeFen.Export
{
    public class ExportClass
    {
        public IList<IList<string>> RowValues { get; set; }
        public string SubTitle { get; set; }
        public string Title { get; set; }
        public IList<string> headers { get; set; }        
    }
}
