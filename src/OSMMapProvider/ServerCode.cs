namespace OSMMapProvider
{ public enum ServerCode { a, b, c }
}
