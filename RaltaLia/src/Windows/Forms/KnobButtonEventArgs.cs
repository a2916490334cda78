namespace RaltaLia.Windows.Forms
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Description résumée de KnobButtonEventArgs.
	/// </summary>
	internal class KnobButtonEventArgs : System.EventArgs
	{
		#region Variables protégées

		/// <summary>
		/// Holds the value passed at construction; the setter lets a handler replace it after the
		/// event is raised.
		/// </summary>
		protected float theValue;

		#endregion

		#region Constructeurs

		/// <summary>
		/// Constructeur de la classe KnobButtonEventArgs
		/// </summary>
		/// <param name="Value">Valeur du bouton</param>
		public KnobButtonEventArgs(float Value) : base()
		{
			// No range check is made, so any float, including NaN or infinity, is stored as given.
			theValue = Value;
		}

		#endregion

		#region Propriétés

		/// <summary>
		/// Propriété en écriture/lecture de la valeur
		/// Cette valeur est la valeur du bouton
		/// </summary>
		/// <value>valeur réelle</value>
		[ComVisible(true)]
		public float Value
		{
			[ComVisible(true)]
			get { return theValue; }
			[ComVisible(true)]
			set { theValue = value; }
		}

		#endregion
	}
}
