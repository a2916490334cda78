using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
/// <summary>
/// A Generic Cryptography wrapper for Symetric Key Algorithms
/// </summary>
namespace RaltaLia {
	/// <summary>
	/// This class implements Symetric Key Cryptography in .NET
	/// </summary>
	/// <remarks>
	/// This class can be used with the following classes derived from
	/// System.Security.Cryptography.SymmetricAlgorithm:
	/// * RijndaelManaged - An AES Encryption Algorithm
	/// * RC2CryptoServiceProvider - RC2 Encryption Algorithm
	/// * DESCryptoServiceProvider - DES Encryption Algorithm
	/// * TripleDESCryptoServiceProvider - Triple DES Encryption Algorithm
	/// </remarks>
	/// <example>
	/// The following code sample shows a very basic way of using this class:
	///		// Create a new instance of the SymmCrypto class
	///		// Use the crypto provider that comes with the .NET Framework
	///		SymmCrypto MyCrypto = new SymmCrypto(SymmCrypto.SymmProvEnum.Rijndael);
	///		
	///		// Encrypt some data
	///		string Encrypted = MyCrypto.Encrypt("Here is some data to encrypt!");
	///		
	///		// Show that Encrypted string is different from unencrypted string
	///		MessageBox.Show( Encrypted );
	///		
	///		// Decrypt the string and show the result
	///		MessageBox.Show( MyCrypto.Decrypt(Encrypted));
	/// </example>
	[Obsolete("Veuillez maintenant utiliser la classe SymmCrypto dans le projet RaltaLia.Util")]
	class SymmCrypto
	{
		/// <summary>
		/// Stores an instance of the crypto provider chossen at creation time
		/// </summary>
		private SymmetricAlgorithm mobjCryptoService;
        
		/// <summary>
		/// Stores the key to be used for encryption or description, you must set this!
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public string Key;
        /// <summary>
		/// Stores the Vector to be used for encryption or description, you must set this!
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string Vector;
		
		/// <summary>
		/// Initialises a new instance using the Rijndael provider by default
		/// </summary>
		public SymmCrypto()
		{
			// Initialise to the Rijndael Provider.
			mobjCryptoService = new RijndaelManaged();
		}
        public SymmCrypto(string TheKey, string TheVector)
        {
            // Initialise to the Rijndael Provider.
            mobjCryptoService = new RijndaelManaged();
            // Key and Vector are read on each call, so they may be reassigned later.
            Key = TheKey;
            Vector = TheVector;
        }
		/// <summary>
		/// Initialises a new instance using the specified crypto provider
		/// </summary>
		/// <param name="NetSelected">
		/// Specifies the provider to use:
		/// * Rijndael - An AES Encryption Algorithm
		/// * RC2 - RC2 Encryption Algorithm
		/// * DES - DES Encryption Algorithm
		/// * TripleDES - Triple DES Encryption Algorithm
		/// </param>
        [System.Runtime.InteropServices.ComVisible(true)]
        public enum SymmProvEnum { [System.Runtime.InteropServices.ComVisible(true)] Rijndael, [System.Runtime.InteropServices.ComVisible(true)] RC2, [System.Runtime.InteropServices.ComVisible(true)] TripleDES, [System.Runtime.InteropServices.ComVisible(true)] DES }
		/// <summary>
		/// Key and Vector stay null here, and until Key is assigned, Encrypt and Decrypt return an
		/// empty string.
		/// </summary>
		public SymmCrypto(SymmProvEnum NetSelected)
		{
			// Determines which Cryptography Class
			// was sepecified when this instance was created
			switch(NetSelected)
			{
				case SymmProvEnum.DES:
				mobjCryptoService = new DESCryptoServiceProvider();
				break;
				case SymmProvEnum.RC2:
				mobjCryptoService = new RC2CryptoServiceProvider();
				break;
				case SymmProvEnum.Rijndael:
				mobjCryptoService = new RijndaelManaged();
				break;
				case SymmProvEnum.TripleDES:
				mobjCryptoService = new TripleDESCryptoServiceProvider();
				break;
                // A value outside the four cases leaves no provider, so Encrypt or Decrypt with a
                // Key set will throw.
                default: break;
			}
		}

        /// <summary>
        /// Initialises a new instance using the specified crypto provider
        /// </summary>
        /// <param name="ServiceProvider"></param>
        /// <param name="key">
        /// Initializing key for the Encryptor and Decryptor
        /// </param>
        /// <param name="vector">
        /// Initializing Vector for the Encryptor and Decryptor
        ///</param>
        public SymmCrypto(SymmProvEnum NetSelected, string TheKey, string TheVector)
        {
            // Determines which Cryptography Class
            // was sepecified when this instance was created
            switch (NetSelected)
            {
                case SymmProvEnum.DES:
                    mobjCryptoService = new DESCryptoServiceProvider();
                    break;
                case SymmProvEnum.RC2:
                    mobjCryptoService = new RC2CryptoServiceProvider();
                    break;
                case SymmProvEnum.Rijndael:
                    mobjCryptoService = new RijndaelManaged();
                    break;
                case SymmProvEnum.TripleDES:
                    mobjCryptoService = new TripleDESCryptoServiceProvider();
                    break;
            }

            // Stored as given; sizing to the chosen provider happens on every call through
            // GetLegalKey and GetLegalIV.
            Key = TheKey;
            Vector = TheVector;
        }

		/// <summary>
		/// Initialises a new instance using the specified crypto provider
		/// </summary>
		/// <param name="ServiceProvider"></param>
		public SymmCrypto(SymmetricAlgorithm ServiceProvider)
		{
			// Just use whichever provider is specified.
			mobjCryptoService = ServiceProvider;
		}

        /// <summary>
        /// Turns the Key string into key bytes using only the first legal size range. It starts at
        /// MinSize and steps by SkipSize until the range covers the key's bit length or reaches
        /// MaxSize, then cuts or space-pads the string to that many characters.
        /// </summary>
        private byte[] GetLegalKey(string Key)
        {
            // Make sure that the key used is the correct size
            if (mobjCryptoService.LegalKeySizes.Length > 0)
            {
                // With a 128 to 256 bit range stepping by 64, a 10-character key (80 bits) stays
                // at 128 and is padded to 16 characters. A 20-character key (160 bits) steps to
                // 192 and is padded to 24, and a 40-character key stops at 256 and is cut to 32.
                int moreSize = mobjCryptoService.LegalKeySizes[0].MinSize;
                // A SkipSize of zero means a single fixed size, so the loop never runs and MinSize
                // is used.
                while (Key.Length * 8 > moreSize &&
                mobjCryptoService.LegalKeySizes[0].SkipSize > 0 &&
                moreSize < mobjCryptoService.LegalKeySizes[0].MaxSize)
                {
                    moreSize += mobjCryptoService.LegalKeySizes[0].SkipSize;
                }
                if (Key.Length > moreSize / 8)
                {
                    return ASCIIEncoding.ASCII.GetBytes(Key.Substring(0, moreSize / 8));
                }
                else
                {
                    // ASCII gives one byte per character and replaces non-ASCII characters with
                    // '?', so the byte count always equals moreSize / 8.
                    return ASCIIEncoding.ASCII.GetBytes(Key.PadRight(moreSize / 8, ' '));
                }
            }
            else
                return ASCIIEncoding.ASCII.GetBytes(Key);
        }

        /// <summary>
        /// Vector must not be null. It is space-padded and then cut to exactly ivLength characters,
        /// so "abc" with a 16-byte IV becomes "abc" followed by 13 spaces.
        /// </summary>
        private byte[] GetLegalIV(string Vector, int ivLength)
        {
            return ASCIIEncoding.ASCII.GetBytes(Vector.PadRight(ivLength, ' ').Substring(0, ivLength));
        }

		/// <summary>
		/// Encrypts a string using the supplied key. Returns a Base64 encrypted string.
		/// </summary>
		/// <param name="Source">The string to encrypt.</param>
		/// <returns>A Base64 encrypted string.</returns>
        [System.Runtime.InteropServices.ComVisible(true)]
		public string Encrypt(string Source)
		{
			byte[] bytIn;
			byte[] bytOut;
            MemoryStream msInput;
            CryptoStream csCryptoStream;

            // A null or empty Source or Key returns an empty string without encrypting. Decrypt
            // does the same, so an empty string round-trips.
            if (Source == null || Key == null || Source.Length == 0 || Key.Length == 0)
            {
                return ("");
            }
            // Convert the string to a byte array
            bytIn = System.Text.Encoding.UTF8.GetBytes(Source);
            
            // then we need to turn the byte array into an encrypted
			// stream.
			msInput = new MemoryStream();
            // make sure that Key and IV are the right size
            mobjCryptoService.Key = GetLegalKey(Key);
            // The current IV is read here only for its length, which is the provider's block size
            // in bytes.
            mobjCryptoService.IV = GetLegalIV(Vector, mobjCryptoService.IV.Length);
            // Key and IV must be assigned before CreateEncryptor, which takes them at this point.
            csCryptoStream = new CryptoStream(msInput, mobjCryptoService.CreateEncryptor(), CryptoStreamMode.Write);

			// Write the full length of the buffer to the crytpostream
			csCryptoStream.Write(bytIn, 0, bytIn.Length);

			// Tell the stream we're finished.
			csCryptoStream.FlushFinalBlock();

			// Convert the contents of the buffer to base64.
			bytOut = msInput.GetBuffer();
            // GetBuffer returns the whole internal buffer, which can be longer than the data
            // written, so only Length bytes are encoded.
            return (Convert.ToBase64String(bytOut, 0, (int)msInput.Length));
        }

        // <summary>
        // Decrypts a given Base64 encrypted string and returns its MD5 hash as a Base64 string.
        // </summary>
        // <param name="Source">The string to decrypt.</param>
        // <returns>The Base64 MD5 hash of the decrypted string.</returns>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string DecryptToHashBase64(string Source)
        {
            MD5CryptoServiceProvider objMD5;
            string toHash;

            objMD5 = new MD5CryptoServiceProvider();
            // An empty Source or a missing Key makes Decrypt return an empty string, which is then
            // hashed instead of raising an error.
            toHash = this.Decrypt(Source);

            // The decrypted text is hashed as ASCII bytes rather than the UTF-8 used in Encrypt,
            // so non-ASCII characters become '?' before hashing.
            return (Convert.ToBase64String(objMD5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(toHash))));
        }

        // <summary>
        // Decrypts a given Base64 encrypted string and returns its MD5 hash as an ASCII string.
        // </summary>
        // <param name="Source">The string to decrypt.</param>
        // <returns>The MD5 hash of the decrypted string.</returns>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string DecryptToHash(string Source)
        {
            MD5CryptoServiceProvider objMD5;
            string toHash;

            objMD5 = new MD5CryptoServiceProvider();
            toHash = this.Decrypt(Source);

            // Each of the 16 MD5 bytes decodes to one character, and bytes above 0x7F become '?'.
            // The Base64 variants keep every byte.
            return (ASCIIEncoding.ASCII.GetString(objMD5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(toHash))));
        }

        // <summary>
        // Returns the MD5 hash of a string as an ASCII string.
        // </summary>
        // <param name="Source">The string to hash.</param>
        // <returns>The MD5 hash.</returns>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string Hash(string Source)
        {
            MD5CryptoServiceProvider objMD5;

            objMD5 = new MD5CryptoServiceProvider();

            // Unlike the Decrypt variants, a null Source throws here.
            return (ASCIIEncoding.ASCII.GetString(objMD5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(Source))));
        }

        // <summary>
        // Returns the MD5 hash of a string as a Base64 string.
        // </summary>
        // <param name="Source">The string to hash.</param>
        // <returns>The Base64 MD5 hash.</returns>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string HashBase64(string Source)
        {
            MD5CryptoServiceProvider objMD5;

            objMD5 = new MD5CryptoServiceProvider();

            return (Convert.ToBase64String(objMD5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(Source))));
        }
                
		/// <summary>
		/// Decrypts a given Base64 encrypted string. Returns a string.
		/// </summary>
		/// <param name="Source">The string to decrypt.</param>
		/// <returns>A string, decrypted.</returns>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string Decrypt(string Source)
        {
            byte[] bytIn;
            MemoryStream msInput;
            CryptoStream csCryptoStream;
            StreamReader srCryptoStreamReader;

            if (Source == null || Key == null || Source.Length == 0 || Key.Length == 0)
            {
                return ("");
            }

            // We need to turn the input into a stream
            bytIn = System.Convert.FromBase64String(Source);
            msInput = new MemoryStream(bytIn, 0, bytIn.Length);

            // make sure that Key and IV are the right size
            mobjCryptoService.Key = GetLegalKey(Key);
            // Key and IV are derived exactly as in Encrypt. Any change to GetLegalKey or
            // GetLegalIV must keep both sides identical, or earlier ciphertext will not decrypt.
            mobjCryptoService.IV = GetLegalIV(Vector, mobjCryptoService.IV.Length);

            // Create an output stream for the decrypted string
            csCryptoStream = new CryptoStream(msInput, mobjCryptoService.CreateDecryptor(), CryptoStreamMode.Read);

            // Get a reader, that will return the decrypted string
            srCryptoStreamReader = new StreamReader(csCryptoStream);

            // Decryption runs lazily during this read, so a wrong key, a wrong IV or corrupted
            // input throws here rather than when the stream is built. The reader's default UTF-8
            // matches the encoding used in Encrypt.
            return (srCryptoStreamReader.ReadToEnd());
        }
	}
}
