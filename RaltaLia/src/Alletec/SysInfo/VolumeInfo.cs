using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Alletec.SysInfo
{
	/// <summary>
	/// Kind of a volume; the values follow System.IO.DriveType.
	/// </summary>
	internal enum VolumeTypes
	{
		Unknown,
		Invalid,
		Removable,
		Fixed,
		Remote,
		CDROM,
		RAMDisk
	}

	/// <summary>
	/// Type and label of the volume mounted at a path. On Linux the type comes from the file
	/// system in /proc/mounts and the label is the name of the /dev/disk/by-label link that points
	/// to the volume's device.
	/// </summary>
	internal class VolumeInfo
	{
		[DllImport("libc")]
		private static extern int readlink(string path, byte[] buffer, int size);

		private VolumeTypes volumeType;
		private string label = "";

		public VolumeInfo(Uri volUri)
		{
			if (Environment.OSVersion.Platform != PlatformID.Unix)
			{
				DriveInfo drive = new DriveInfo(volUri.LocalPath);
				volumeType = (VolumeTypes)(int)drive.DriveType;
				label = drive.VolumeLabel;
				return;
			}
			// The mount point is written in /proc/mounts without a trailing slash, spaces as \040.
			string root = volUri.LocalPath.TrimEnd('/').PadRight(1, '/');
			string device = null;
			foreach (string line in File.ReadAllLines("/proc/mounts"))
			{
				string[] fields = line.Split(' ');
				if (fields.Length > 2 && fields[1].Replace("\\040", " ") == root)
				{
					device = fields[0];
					volumeType = TypeOf(device, fields[2]);
				}
			}
			if (device == null)
				throw new InvalidVolumeException(volUri);
			if (!Directory.Exists("/dev/disk/by-label"))
				return;
			foreach (string link in Directory.GetFiles("/dev/disk/by-label"))
			{
				byte[] target = new byte[4096];
				int length = readlink(link, target, target.Length);
				if (length > 0 && Path.GetFileName(Encoding.UTF8.GetString(target, 0, length)) == Path.GetFileName(device))
					label = Regex.Replace(Path.GetFileName(link), @"\\x([0-9a-fA-F]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
			}
		}

		private static VolumeTypes TypeOf(string device, string fileSystem)
		{
			switch (fileSystem)
			{
				case "iso9660":
				case "udf":
					return VolumeTypes.CDROM;
				case "tmpfs":
				case "ramfs":
					return VolumeTypes.RAMDisk;
				case "nfs":
				case "nfs4":
				case "cifs":
				case "smb3":
				case "fuse.sshfs":
					return VolumeTypes.Remote;
			}
			return device.StartsWith("/dev/") ? VolumeTypes.Fixed : VolumeTypes.Unknown;
		}

		public VolumeTypes VolumeType
		{
			get { return volumeType; }
		}

		public string Label
		{
			get { return label; }
		}
	}
}
