namespace FisServiceIF.constants
{
    public class FISClientConstants
    {
        /// <summary>
        /// HTTP verbs used by the FIS client calls.
        /// </summary>
        public enum HttpsMethod
        {
            Get,
            Post,
            Delete
        }
    }
}
