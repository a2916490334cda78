namespace WeifenLuo.WinFormsUI.Docking.Win32
{
	/// <summary>
	/// The index - 
	/// important if you want to retrieve and position windows correctly
	/// </summary>
	internal enum GetWindowLongIndex
	{
		/// <summary>
		/// These are the standard Win32 GWL_ index values and must stay unchanged.
		/// </summary>
		GWL_STYLE = (-16),
		GWL_EXSTYLE = (-20)
    }
}
