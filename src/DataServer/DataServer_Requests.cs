/*
 * Requests for the LANVETIA feature service routed through the data server, and for descriptions
 * of several files; each sets its fields and an EndPoint path, with the response type as the
 * generic argument.
 */
using System.Collections.Generic;

namespace DataServer
{
    [System.Serializable]
    public class DataServer_Lanvetia_GetFeatureList : DataServer_Lanvetia<GetFeatureListResponse>
    {
        /// <summary>
        /// Url is the LANVETIA service address, passed through so the data server lists the feature
        /// types there.
        /// </summary>
        public DataServer_Lanvetia_GetFeatureList(string url)
        {
            Url = url;
            EndPoint = "/api/lanvetia/featurelist";
        }
    }

    [System.Serializable]
    public class XLanvetiaRequest_GetFeature : DataServer_Lanvetia<GetFeatureResponse>
    {
        /// <summary>
        /// Neither constructor sets FeatureId, SortBy or PropertyName, so they stay null unless
        /// assigned after construction.
        /// </summary>
        public string TypeName;
        public string OutputFormat;
        public int Count;
        public string FeatureId;
        public string SortBy;
        public string PropertyName;
        public LanvetiaBoundingBox BoundingBox;
        public string Filter;
        public XLanvetiaRequest_GetFeature(string url, LanvetiaFeatureType featureType, string outputFormat, LanvetiaBoundingBox bBoxFilter, string filter, int count)
        {
            Url = url;
            // Only the feature type's Name is sent; a null featureType throws here.
            TypeName = featureType.Name;
            OutputFormat = outputFormat;
            // Both box and filter may be null, which is what the shorter constructor passes.
            BoundingBox = bBoxFilter;
            Filter = filter;
            Count = count;
            EndPoint = "/api/lanvetia/feature";
        }
        /// <summary>
        /// No box and no filter: the first maxFeatures features of the type.
        /// </summary>
        public XLanvetiaRequest_GetFeature(string url, LanvetiaFeatureType featureType, string outputFormat, int maxFeatures)
            : this(url, featureType, outputFormat, null, null, maxFeatures)
        {
        }
    }

    [System.Serializable]
    public class DataServer_FileDataList : DataServerRequest<FileDataListResponse>
    {
        public List<int> FileIds;
        public DataServer_FileDataList(List<int> fileIds)
        {
            // Pairs with FileDataListResponse, whose FileData entries carry an Id and a
            // Description.
            FileIds = fileIds;
            EndPoint = "/api/file/datalist";
        }
    }
}
