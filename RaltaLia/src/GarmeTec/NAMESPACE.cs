namespace RaltaLia.GarmeTec
{
	/// <summary>
	/// Marks the program's namespace, under which LVLanguage finds its translations.
	/// </summary>
	internal class NAMESPACE
	{
	}
}
