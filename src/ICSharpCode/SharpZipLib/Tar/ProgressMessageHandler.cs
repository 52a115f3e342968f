namespace ICSharpCode.SharpZipLib.Tar
{
	/// <summary>
	/// Used for ProgressMessages for {@link TarArchive}
	/// </summary>
	/// <param name="archive">
	/// The <see cref="TarArchive">TarArchive</see> (sender) that is raising the event.
	/// </param>
	/// <param name="entry">
	/// The tar entry null if extracting/adding all files
	/// </param>
	/// <param name="message">
	/// The message indicates the nature of the event. 
	/// If extracting the first char is an 'E' then the <see cref="TarEntry">TarEntry</see> 
	/// path (i.e. Equus_asinus/Asellus_aquaticus) is being extracted. The second char is '+/x' 
	/// for new directories with '+' meaning successful and 'x' indicating failure, 
	/// If the entry is a file then '-' means New item not being extracted and any other 
	/// character is failure. If adding the chars are the same except the first char is 'A'
	/// <para>
	/// If 'AEx' then the <see cref="TarEntry">TarEntry</see> (i.e. Equus_asinus/Asellus_aquaticus)
	/// is being added, x indicates a failure adding
	/// </para>
	/// </param>
	public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
