/*
 * MIME type strings for use as Content-Type header values on web requests.
 */
namespace MetropolisConnect.WebService.Unity.Entities
{
    public abstract class ContentTypes
    {
        public static readonly string Json = "application/json";
        public static readonly string FormData = "application/form-data";
        public static readonly string WWWForm = "application/x-www-form-urlencoded";
    }
}
