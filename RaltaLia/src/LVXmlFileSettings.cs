namespace RaltaLia.Util
{
	/// <summary>
	/// Settings kept in an XML file. Secret values, such as the settings password, are stored in
	/// encrypted form only.
	/// </summary>
	internal class LVXmlFileSettings
	{
		/// <summary>
		/// The stored form of a secret value: the Base64 MD5 hash of its text, so that two entries
		/// are compared without the clear value being kept anywhere.
		/// </summary>
		public static string EncryptValue(string value)
		{
			return new SymmCrypto().HashBase64(value);
		}
	}
}
