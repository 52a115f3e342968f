using System;

namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Delegate used when applying overall processing to a file.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An event containing the file naem and any user defined data.</param>
	public delegate void ProcessFileHandler(object sender, ScanEventArgs e);
}
