namespace RaltaLia
{
	/// <summary>
	/// A module that the application initializes once it is created and its connection mode set.
	/// </summary>
	internal interface IInitializable
	{
		void Initialize();
	}
}
