using System;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Delegate invoked during <see cref="ZipFile.TestArchive(bool)">testing</see> if supplied indicating current progress and status.
	/// </summary>
	/// <param name="status"><see cref="TestStatus"/> indicating the current state of the test.</param>
	/// <param name="message">Message indicating the current operation, detected error or other status.</param>
	public delegate void ZipTestResultHandler(TestStatus status, string message);
}
