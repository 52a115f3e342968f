using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// This interface is used to drive the creation and update of zip archives
	/// using static data sources.  Implementors can obtain data from wherever they
	/// choose using whatever method seems appropriate.  For example a sourced stream could
	/// come from a file, memory or a URL.
	/// </summary>
	public interface IStaticDataSource
	{
		/// <summary>
		/// Get a <see cref="Stream"/> containing the required data.
		/// </summary>
		Stream GetSource();
	}
}
