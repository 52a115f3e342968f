/*
 * Responses to the two LANVETIA requests: the list of feature types, and the fetched features as
 * one Content string.
 */
using System.Collections.Generic;

namespace DataServer
{
    [System.Serializable]
    public class GetFeatureListResponse : DataServerResponse
    {
        public List<LanvetiaFeatureType> FeatureTypes;
    }

    [System.Serializable]
    public class GetFeatureResponse : DataServerResponse
    {
        public string Content;
    }
}
