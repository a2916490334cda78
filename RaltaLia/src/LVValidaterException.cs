using System;

namespace RaltaLia
{
	/// <summary>
	/// Thrown by a validater that refuses a value; the message is already translated.
	/// </summary>
	internal class LVValidaterException : ApplicationException
	{
		public LVValidaterException(string message) : base(message)
		{
		}
	}
}
