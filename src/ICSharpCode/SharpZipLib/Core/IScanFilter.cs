namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Provides a mechanism for determining if a <see cref="System.IO">file system item</see> matches a particular criteria.
	/// </summary>
	/// <remarks>The filter can <see cref="IsMatch">test</see> individual names obtained from directory scans
	/// or it can be used to <see cref="Core.FileSystemScanner">scan</see> a directory directly.</remarks>
	/// <seealso cref="PathFilter"/>
	/// <seealso cref="ExtendedPathFilter"/>
	/// <seealso cref="NameFilter"/>
	/// <seealso cref="ExtendedPathFilter"/>
	/// <seealso cref="Zip.FastZip.Restore(string, string)"/>
	public interface IScanFilter
	{
		/// <summary>
		/// Test a name to see if it 'matches' a particular criteria.
		/// </summary>
		/// <param name="name">The name to test.</param>
		/// <returns><c>true</c> if a test matches; <c>false</c> otherwise.</returns>

		bool IsMatch(string name);
	}
}
