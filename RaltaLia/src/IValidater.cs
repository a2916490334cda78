namespace RaltaLia
{
	/// <summary>
	/// Check run on each new value of an LVSetting. An invalid value is refused by throwing an
	/// LVValidaterException with its translated message.
	/// </summary>
	internal interface IValidater
	{
		bool Validate(object val);
	}
}
