namespace ICSharpCode.SharpZipLib.Zip
{
    /// <summary>
    /// Determines whether Zip64 extensions are used when creating Zip files.
    /// </summary>
    /// <remarks>
    /// Zip64 extensions are disabled by default due to some archive unpacking tools
    /// not supporting Zip64.  This allows improved compatability.  If you are working in
    /// an environment that you know to be compatible (for example .NET Framework 2.0 or later)
    /// or uncompressed data is 0xFFFFFFFF or greater you should enable Zip64 as necessary.
    /// </remarks>
    public enum UseZip64
    {
        /// <summary>
        /// Zip64 will not be forcibly used.
        /// </summary>
        Off,

        /// <summary>
        /// Zip64 extensions will always be used regardless of need.
        /// </summary>
        On,

        /// <summary>
        /// Zip64 use is dyamic.  This means each files data size is used to
        /// determine whether Zip64 is required or not.  A temporary file may be
        /// required to store entry data when the final size is not known.
        /// To avoid this if necessary specify the size in the <see cref="ZipEntry"/>.
        /// </summary>
        Dynamic,
    }
}
