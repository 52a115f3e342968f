/*
 * Answers a URL and a query string with a string response.
 */
using UnityEngine;

namespace SimpleWebBrowser
{
    public interface IDynamicRequestHandler
    {
        string Request( string url, string query );
    }
}
