namespace RaltaLia
{
	/// <summary>
	/// How a module gets its data: Connect uses the modules found on the computer, StandAlone
	/// runs without them, and Simulation makes the receivers use the module simulator.
	/// </summary>
	internal enum ModuleConnectionMode
	{
		Connect,
		StandAlone,
		Simulation
	}
}
