// Stand-in for the device-side Interop.dll's record stores (the native side of 004_javax's
// CEDBInterop): stubs/native/javax_rms.c forwards each call here. As on the device, every call
// names the store it acts on. A store is one file, "<escaped name>.rms", in the folder the setting
// JAVAX_RMS_DIR names (else JavaXNet10/rms under the user's application data folder), read when
// the store is opened and written again after every change. The results are CEDBInterop's codes.
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace WinCE.Native
{
	public static class RecordStores
	{
		const int Done = 0, InvalidRecordId = 1, NotFound = 4, NotOpen = 5;

		class Store
		{
			internal string File;
			internal int NextId = 1;
			internal SortedList Records = new SortedList();
		}

		// The open stores by name; also the lock of every call.
		static Hashtable _open = new Hashtable();

		static string FileOf(string name)
		{
			string dir = Environment.GetEnvironmentVariable("JAVAX_RMS_DIR");
			if (dir == null || dir.Length == 0)
				dir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JavaXNet10"), "rms");
			return Path.Combine(dir, Uri.EscapeDataString(name) + ".rms");
		}

		// File layout: next record id, record count, then id, length and bytes of each record.
		static void Load(Store s)
		{
			using (BinaryReader r = new BinaryReader(File.OpenRead(s.File)))
			{
				s.NextId = r.ReadInt32();
				int count = r.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					int id = r.ReadInt32();
					s.Records[id] = r.ReadBytes(r.ReadInt32());
				}
			}
		}

		static void Save(Store s)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(s.File));
			string tmp = s.File + ".tmp";
			using (BinaryWriter w = new BinaryWriter(File.Create(tmp)))
			{
				w.Write(s.NextId);
				w.Write(s.Records.Count);
				foreach (DictionaryEntry e in s.Records)
				{
					byte[] data = (byte[])e.Value;
					w.Write((int)e.Key);
					w.Write(data.Length);
					w.Write(data);
				}
			}
			if (File.Exists(s.File))
				File.Delete(s.File);
			File.Move(tmp, s.File);
		}

		static byte[] Copy(IntPtr data, int numBytes)
		{
			byte[] b = new byte[numBytes];
			if (numBytes > 0)
				Marshal.Copy(data, b, 0, numBytes);
			return b;
		}

		// The open store of that name, or null.
		static Store Find(IntPtr name)
		{
			return (Store)_open[Marshal.PtrToStringAnsi(name)];
		}

		public static int Open(IntPtr name, int create)
		{
			string n = Marshal.PtrToStringAnsi(name);
			lock (_open)
			{
				if (_open.ContainsKey(n))
					return Done;
				Store s = new Store();
				s.File = FileOf(n);
				if (File.Exists(s.File))
					Load(s);
				else if (create != 0)
					Save(s);
				else
					return NotFound;
				_open[n] = s;
				return Done;
			}
		}

		public static int Close(IntPtr name)
		{
			string n = Marshal.PtrToStringAnsi(name);
			lock (_open)
			{
				if (!_open.ContainsKey(n))
					return NotOpen;
				_open.Remove(n);
				return Done;
			}
		}

		// An open store is kept.
		public static void DeleteStore(IntPtr name)
		{
			string n = Marshal.PtrToStringAnsi(name);
			lock (_open)
			{
				if (!_open.ContainsKey(n))
					File.Delete(FileOf(n));
			}
		}

		// Ids start at 1 and are never used twice in a store.
		public static int Add(IntPtr name, IntPtr data, int numBytes, IntPtr newId)
		{
			lock (_open)
			{
				Store s = Find(name);
				if (s == null)
					return NotOpen;
				int id = s.NextId++;
				s.Records[id] = Copy(data, numBytes);
				Save(s);
				Marshal.WriteInt32(newId, id);
				return Done;
			}
		}

		public static int Set(IntPtr name, int id, IntPtr data, int numBytes)
		{
			lock (_open)
			{
				Store s = Find(name);
				if (s == null)
					return NotOpen;
				if (!s.Records.ContainsKey(id))
					return InvalidRecordId;
				s.Records[id] = Copy(data, numBytes);
				Save(s);
				return Done;
			}
		}

		public static int Delete(IntPtr name, int id)
		{
			lock (_open)
			{
				Store s = Find(name);
				if (s == null)
					return NotOpen;
				if (!s.Records.ContainsKey(id))
					return InvalidRecordId;
				s.Records.Remove(id);
				Save(s);
				return Done;
			}
		}

		public static int Size(IntPtr name, int id, IntPtr size)
		{
			lock (_open)
			{
				Store s = Find(name);
				if (s == null)
					return NotOpen;
				if (!s.Records.ContainsKey(id))
					return InvalidRecordId;
				Marshal.WriteInt32(size, ((byte[])s.Records[id]).Length);
				return Done;
			}
		}

		// Copies at most count bytes of the record into buf.
		public static int Get(IntPtr name, int id, IntPtr buf, int count)
		{
			lock (_open)
			{
				Store s = Find(name);
				if (s == null)
					return NotOpen;
				if (!s.Records.ContainsKey(id))
					return InvalidRecordId;
				byte[] data = (byte[])s.Records[id];
				Marshal.Copy(data, 0, buf, Math.Min(count, data.Length));
				return Done;
			}
		}
	}
}
