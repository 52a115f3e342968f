using System;

namespace Encryption
{
    /// <summary>
    /// Guards the program's hidden token. Decoding it is not supported.
    /// </summary>
    public class SecurityController
    {
        public string Decrypt(string cipherText, string key)
        {
            throw new NotSupportedException("Decrypt is not supported.");
        }
    }
}
