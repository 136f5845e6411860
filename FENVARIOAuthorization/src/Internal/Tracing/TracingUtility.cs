/*
 * Builds the text the tracing listeners store. GetTraceRecord produces one tab-separated line per
 * event. GetMethodInput renders a method name followed by its input parameter values, for
 * CustomTraceSource.Method. The static constructor reads the process name and the main module's
 * file version once, and every record reuses them. GetCallingType walks the current call stack to
 * name the type that requested the trace.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace FENVARIO.Authorization.Internal.Tracing
{
    internal static class TracingUtility
    {
        private static string sMainModuleFileVersionText;
        private static string sProcessName;

        static TracingUtility()
        {
            var process = Process.GetCurrentProcess();
            sProcessName = process.ProcessName;
            sMainModuleFileVersionText = process.MainModule.FileVersionInfo.FileVersion;

        }

        /// <summary>
        /// Returns the first frame's type whose full name contains the fixed namespace marker and
        /// does not contain ".Tracing", so the tracing classes themselves are skipped. If no frame
        /// matches, it returns the type of the last frame that has one, or an empty string if no
        /// frame does.
        /// </summary>
        private static string GetCallingType()
        {
            var st = new StackTrace();
            string type = String.Empty;
            for (int index = 0; index < st.FrameCount; index++)
            {
                var reflectedType = st.GetFrame(index).GetMethod().ReflectedType;
                if (reflectedType != null)
                {
                    type = reflectedType.FullName;

                    if (type.Contains("Quicken.") && !type.Contains(".Tracing"))
                    {
                        return type;
                    }
                }
            }
            return type;
        }

        /// <summary>
        /// Out parameters are skipped and don't use up a value, so callers pass values only for the
        /// other parameters, in declaration order. For example, M(string a, out int b, int c) with
        /// the values ("x", 3) gives "M a: 'x' c: '3'".
        /// </summary>
        public static string GetMethodInput(MethodBase methodBase, params object[] parameterValues)
        {
            try
            {
                var sb = new StringBuilder();
                sb.Append(methodBase.Name);

                ParameterInfo[] methodParameterInfo = methodBase.GetParameters();
                int missingParameterValuesOffset = 0;
                for (short i = 0; i < methodParameterInfo.Length; i++)
                {
                    var methodParameter = methodParameterInfo[i];
                    if (methodParameter.IsOut)
                    {
                        missingParameterValuesOffset++;
                        continue;
                    }

                    sb.Append(" ");
                    sb.Append(methodParameter.Name);
                    sb.Append(": '");
                    string parameterValueString;
                    var suppliedValueIndex = i - missingParameterValuesOffset;
                    if (suppliedValueIndex >= parameterValues.Length)
                    {
                        // There are too few values for the remaining parameters. The check for too
                        // many values runs after the loop.
                        throw new ArgumentException("Not enough parameter values provided");
                    }
                    var parameterValue = parameterValues[suppliedValueIndex];
                    // A value is rejected only if it can't be assigned to the parameter type,
                    // isn't exactly the parameter type's element type (for example the underlying
                    // type of a by-ref parameter), and isn't a COM object.
                    if (parameterValue != null
                        && !methodParameter.ParameterType.IsAssignableFrom(parameterValue.GetType())
                        && parameterValue.GetType() != methodParameter.ParameterType.GetElementType()
                        && !parameterValue.GetType().IsCOMObject)
                    {
                        throw new ArgumentOutOfRangeException("For parameter '" + methodParameter.Name + "', expected parameter type: '" + methodParameter.ParameterType.FullName + "', but found parameter type: '" + parameterValue.GetType().FullName);
                    }

                    if (parameterValue == null)
                    {
                        parameterValueString = "<null>";
                    }
                    else if (parameterValue.GetType().IsArray)
                    {
                        var count = ((Array)parameterValue).Length;
                        // An array's ToString gives its type name, such as "System.String[]".
                        // Replacing "[]" with the count turns a three-element array into
                        // "System.String[3]".
                        parameterValueString = parameterValue.ToString().Replace("[]", "[" + count + "]");
                    }
                    else if (parameterValue is NameValueCollection)
                    {
                        var collection = parameterValue as NameValueCollection;
                        var builder = new StringBuilder();
                        builder.Append("[");
                        for (int j = 0; j < collection.Count; j++)
                        {
                            // Entries are written as 'key': 'value'. Indexing by position returns
                            // all values stored under that key joined with commas.
                            builder.Append("'" + collection.Keys[j] + "': '" + collection[j] + "'");

                            // attach comma separator unless this is the last element
                            if (j < collection.Count - 1)
                            {
                                builder.Append(", ");
                            }
                        }
                        builder.Append("]");
                        parameterValueString = builder.ToString();
                    }
                    else
                    {
                        parameterValueString = parameterValue.ToString();
                    }
                    sb.Append(parameterValueString);
                    sb.Append("'");
                }

                // For example, two non-out parameters with three values fail here, after all the
                // parameters have been appended.
                if (parameterValues.Length > (methodParameterInfo.Length - missingParameterValuesOffset))
                {
                    throw new Exception("Too many parameter values provided");
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                // With a debugger attached the error is rethrown. Otherwise the full exception
                // goes to the console, and the returned text, which holds only the message, is
                // traced in place of the input.
                if (Debugger.IsAttached)
                {
                    throw;
                }
                var completeErrorMessage = ex.ToString();
                Console.WriteLine(completeErrorMessage);

                var errorMessage = "Error extracting method input. Details: '" + ex.Message + "'";
                return errorMessage;
            }
        }

        public static string GetTraceRecord(TraceEventCache eventCache, TraceEventType eventType, string message)
        {
            string eventTypeString;
            if (eventType == TraceEventType.Information)
            {
                eventTypeString = "INFO";
            }
            else
            {
                // Every other event type uses its enum name in upper case, so Warning becomes
                // WARNING and Error becomes ERROR.
                eventTypeString = Enum.GetName(typeof(TraceEventType), eventType).ToUpperInvariant();
            }

            // The message is wrapped in double quotes, with tabs escaped as \t and inner double
            // quotes changed to single quotes, so it can't add a column or end the quoting early.
            var values = new object[]
            {
                sProcessName,
                eventCache.ProcessId,
                eventCache.ThreadId,
                sMainModuleFileVersionText,
                eventCache.DateTime.ToLocalTime().ToString("M/d/yy h:mm:ss:fff tt", CultureInfo.InvariantCulture), //12-hour clock. date/time should be uniform across OSs
                eventTypeString,
                GetCallingType(),
                "\"" + message.Replace("\t", "\\t").Replace("\"", "'") + "\""
            };
            // The result has eight tab-separated columns: process name, PID(n), TID(n), file
            // version, local timestamp, event type, calling type and the quoted message.
            return String.Format(CultureInfo.InvariantCulture, "{0}\tPID({1})\tTID({2})\t{3}\t{4}\t{5}\t{6}\t{7}", values);
        }
    }
}
