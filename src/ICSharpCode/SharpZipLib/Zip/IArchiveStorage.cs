using System;
using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// This defines the <see cref="IArchiveStorage"/> Contract, this interface is intended for advanced
	/// users providing implementations of IArchiveStorage to counter special archiving requirements
	/// however its unlikely that consumers of the library will need to use this interface in practice.
	/// </summary>
	/// <remarks>The default implementations used in the library are <see cref="DiskArchiveStorage"/> and <see cref="MemoryArchiveStorage"/></remarks>
	public interface IArchiveStorage
	{
		/// <summary>
		/// Gets the <see cref="FileUpdateMode"/> for this <see cref="IArchiveStorage"/>.
		/// </summary>
		FileUpdateMode UpdateMode { get; }

		/// <summary>
		/// Get the stream to use for temporary storage.  May return null to use memory.
		/// </summary>
		/// <returns>A temporary output <see cref="Stream"/> or null if memory should be used.</returns>
		Stream GetTemporaryOutput();

		/// <summary>
		/// Convert a temporary output stream to a final stream.
		/// </summary>
		/// <returns>The resulting final <see cref="Stream"/>.</returns>
		Stream ConvertTemporaryToFinal();

		/// <summary>
		/// Make a temporary copy of the original stream.
		/// </summary>
		/// <param name="stream">The <see cref="Stream"/> to copy.</param>
		/// <returns>A temporary output <see cref="Stream"/> that is a copy of the input.</returns>
		Stream MakeTemporaryCopy(Stream stream);

		/// <summary>
		/// Return a stream suitable for performing direct updates on the original source.
		/// </summary>
		/// <param name="stream">The original source stream.</param>
		/// <returns>A <see cref="Stream"/> suitable for direct updating.</returns>
		/// <remarks>This method is used by the <see cref="ZipFile"/> class when in update <see cref="FileUpdateMode.Direct"/> is used.</remarks>
		Stream OpenForDirectUpdate(Stream stream);

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		void Dispose();
	}
}
