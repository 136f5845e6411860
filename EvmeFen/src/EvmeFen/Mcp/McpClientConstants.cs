/*
 * Declares HttpsMethod, which names the HTTP verbs Get, Post, Put and Delete.
 */
namespace EvmeFen.Mcp
{
    public class McpClientConstants
    {
        public enum HttpsMethod { Get, Post, Put, Delete };
    }
}
