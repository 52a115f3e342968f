namespace OSMMapProvider
{ public enum Server { openstreetmap, opentopomap }
}
