using Garmevo.Interface.IniReader;

namespace QInformationSender
{
    /// <summary>
    /// Reads the error-code map (ccerrormap.ini) that turns an aggregator status code into the
    /// error code shown to the user.
    /// </summary>
    class CCErrorCodeINIParser
    {
        private readonly IniParser parser;

        public CCErrorCodeINIParser(string INIPath)
        {
            parser = new IniParser(INIPath);
        }

        /// <summary>
        /// The value of Key in Section; an empty string when the key or the file is missing.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            return parser.Read(Key, Section, "");
        }
    }
}
