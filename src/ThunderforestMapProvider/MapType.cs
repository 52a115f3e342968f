namespace ThunderforestMapProvider
{ public enum MapType { cycle, transport, landscape, outdoors, spinal_map }
}
