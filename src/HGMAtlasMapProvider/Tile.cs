namespace HGMAtlasMapProvider
{
	/// <summary>
	/// Member names are lowercase; ToString() returns them exactly as written, so renaming changes
	/// that text.
	/// </summary>
	public enum Tile
	{
		siyasi,        // Political
		fiziki,        // Physical
		topografik,    // Topographical
	}
}
