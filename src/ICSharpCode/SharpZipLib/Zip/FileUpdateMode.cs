namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// This enum defines the mode used by a <see cref="IArchiveStorage"/> to update zip archives.
	/// </summary>
	/// <remarks>The default mode <see cref="FileUpdateMode.Safe"/> is the default.  The archive is first updated
	/// to a temporary before its finalised and the original renamed to a backup file.</remarks>
	public enum FileUpdateMode
	{
		/// <summary>
		/// Perform all updates on temporary files ensuring that the original file is saved.
		/// </summary>
		Safe,

		/// <summary>
		/// Update the archive directly, which is faster but less safe.
		/// </summary>
		Direct,
	}
}
