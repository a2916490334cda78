/*
 * Defines three application exceptions for volume errors: one for a path whose volume information
 * could not be read, whose message quotes that path, one for a volume of the wrong type and one
 * for a volume that cannot be accessed.
 */
using System;

namespace Alletec.SysInfo
{
	internal class InvalidVolumeException : ApplicationException
	{
		/// <summary>
		/// The message reads VolUri.LocalPath while it is built, so a null VolUri throws before the
		/// exception exists.
		/// </summary>
		public InvalidVolumeException (Uri VolUri) : base("Volume information could not be retreived for the path '" + VolUri.LocalPath + "'. Verify that the path is valid and ends in a trailing backslash, and try again.") {}
	}

	internal class InvalidVolumeTypeException : ApplicationException
	{
		public InvalidVolumeTypeException()
			: base("This action cannot be performed because of the volume is of the wrong type.")
		{}
	}

	internal class VolumeAccessException : ApplicationException
	{
		public VolumeAccessException()
			: base("The volume could not be accessed and may be offline.")
		{}
	}
}
