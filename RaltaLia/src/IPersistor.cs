namespace RaltaLia
{
	/// <summary>
	/// A store that settings are saved to and loaded back from.
	/// </summary>
	internal interface IPersistor
	{
		void Save(LVSettings settings);
		void Load(LVSettings settings);
	}
}
