namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// A delegate invoked when a file read operation fails
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The event arguments.</param>
	public delegate void FileFailureHandler(object sender, ScanFailureEventArgs e);
}
