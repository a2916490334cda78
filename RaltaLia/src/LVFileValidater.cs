/*
 * Checks that a value naming a file path refers to an existing file: null fails, and a missing
 * file throws an LVValidaterException with a localized message.
 */
using System;
using System.IO;
using System.Reflection;
using RaltaLia;
using RaltaLia.Localization;
using System.Runtime.InteropServices;

namespace RaltaLia
{
	/// <summary>
	/// ParameterValidater used for validating file paths stored in strings.
	/// </summary>
	internal class LVFileValidater: IValidater
	{
		[ComVisible(true)]
		public bool Validate(object val)
		{
			bool result = false;

			if(val != null)
			{
				if(val.ToString() != "")
				{
					if(!File.Exists((string) val))
					{
						throw new LVValidaterException(String.Format(LVLanguage.GetText("LKEY_16", Assembly.GetExecutingAssembly()), (string) val));
					}
					else
						result = true;
				}
				else
				{
					// An empty string passes without touching the file system.
					result = true;
				}
			}
			return result;
		}
	}
}
