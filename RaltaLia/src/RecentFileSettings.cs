using System;

namespace RaltaLia
{
	/// <summary>
	/// The recently used file list kept as settings: Size slots that each hold a path, or "" when
	/// empty.
	/// </summary>
	internal class RecentFileSettings : LVSettings
	{
		/// <summary>
		/// Names the slots in the saved file, so the list holds at most this many files.
		/// </summary>
		internal enum Slot { File1, File2, File3, File4, File5, File6, File7, File8, File9, File10, File11, File12, File13, File14, File15, File16 }

		private int mSize;

		public RecentFileSettings(int size)
		{
			mSize = Math.Min(size, Enum.GetValues(typeof(Slot)).Length);
			for (int i = 0; i < mSize; i++)
			{
				LVSetting setting = new LVSetting("", i, typeof(string));
				setting.Tag = typeof(Slot);
				Add(setting);
			}
		}

		/// <summary>
		/// Number of slots.
		/// </summary>
		public int Size
		{
			get { return mSize; }
		}

		/// <summary>
		/// Number of slots holding a path.
		/// </summary>
		public int Count
		{
			get
			{
				int count = 0;
				for (int i = 0; i < mSize; i++)
					if ((string)this[i].Value != "")
						count++;
				return count;
			}
		}

		public void Load(IPersistor persistor)
		{
			persistor.Load(this);
		}

		public void Save(IPersistor persistor)
		{
			persistor.Save(this);
		}
	}
}
