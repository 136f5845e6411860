using System.Collections.Generic;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace UseCases.Tests
{
    /// <summary>
    /// Takes the place of the shell's error report in IoC and keeps what the jobs log.
    /// </summary>
    internal sealed class ErrorLog : IErrorReport
    {
        public List<string> Lines { get; } = new List<string>();

        public void LogData(string LogString, logType log)
        {
            Lines.Add(LogString);
        }
    }
}
