using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines a contract allowing dynamic data sourcing when updating Zip entries.
	/// </summary>
	/// <remarks>Dynamic data sourcing may be used to provide last minute determination
	/// of an entries actual data.</remarks>
	public interface IDynamicDataSource
	{
		/// <summary>
		/// Get a stream providing the required data.
		/// </summary>
		/// <param name="entry">The <see cref="ZipEntry"/> for which <see cref="Stream"/> data is required./></param>
		/// <param name="name">The name given to entry when <see cref="ZipArchive.Add(IDynamicDataSource, string)"/>
		///    was originally called for this entry.</param>
		/// <returns>Returns a <see cref="Stream"/> providing source data to the archieve for the specified entry.</returns>
		Stream GetSource(ZipEntry entry, string name);
	}
}
