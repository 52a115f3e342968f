using System;

namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Delegate used when processing files.
	/// </summary>
	/// <param name="sender">The sender of this event.</param>
	/// <param name="e">Event arguments containing information about the file process status.</param>
	public delegate void ProgressHandler(object sender, ProgressEventArgs e);
}
