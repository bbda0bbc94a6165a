using System;
using System.Collections;
using System.IO;

namespace javax.microedition.rms
{
    /// <summary>
    /// MIDP record store: numbered byte records kept under a name. Every store is one file,
    /// "&lt;escaped name&gt;.rms", in the folder named by the environment variable JAVAX_RMS_DIR, or
    /// else in JavaXNet10/rms under the user's application data folder; each change is written
    /// through. Opening a name already open gives the same instance and counts the opening;
    /// closeRecordStore undoes one opening, and the last one closes the store.
    /// </summary>
    public class RecordStore
    {
        private static Hashtable _openStores = new Hashtable();

        private string _name;
        private string _file;
        private int _openCount = 0;
        private int _nextRecordId = 1;
        private SortedList _records = new SortedList();

        private RecordStore(string name, string file)
        {
            _name = name;
            _file = file;
        }

        private static string FileOf(string recordStoreName)
        {
            string dir = Environment.GetEnvironmentVariable("JAVAX_RMS_DIR");
            if (dir == null || dir.Length == 0)
                dir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JavaXNet10"), "rms");
            return Path.Combine(dir, Uri.EscapeDataString(recordStoreName) + ".rms");
        }

        /// <summary>
        /// Opens the store of that name, making it when createIfNecessary is set; a missing store
        /// otherwise throws RecordStoreNotFoundException. Names are 1 to 32 characters.
        /// </summary>
        public static RecordStore openRecordStore(string recordStoreName, bool createIfNecessary)
        {
            if (recordStoreName == null || recordStoreName.Length == 0 || recordStoreName.Length > 32)
                throw new javaNet.lang.IllegalArgumentException("record store name must be 1 to 32 characters");
            lock (_openStores)
            {
                RecordStore rs = (RecordStore)_openStores[recordStoreName];
                if (rs == null)
                {
                    string file = FileOf(recordStoreName);
                    rs = new RecordStore(recordStoreName, file);
                    if (File.Exists(file))
                        rs.load();
                    else if (createIfNecessary)
                        rs.save();
                    else
                        throw new RecordStoreNotFoundException(recordStoreName);
                    _openStores[recordStoreName] = rs;
                }
                rs._openCount++;
                return rs;
            }
        }

        public void closeRecordStore()
        {
            lock (_openStores)
            {
                checkOpen();
                _openCount--;
                if (_openCount == 0)
                    _openStores.Remove(_name);
            }
        }

        /// <summary>
        /// Removes the store; it must not be open.
        /// </summary>
        public static void deleteRecordStore(string recordStoreName)
        {
            lock (_openStores)
            {
                if (_openStores.ContainsKey(recordStoreName))
                    throw new RecordStoreException("record store is open: " + recordStoreName);
                string file = FileOf(recordStoreName);
                if (!File.Exists(file))
                    throw new RecordStoreNotFoundException(recordStoreName);
                File.Delete(file);
            }
        }

        /// <summary>
        /// Stores a copy of numBytes bytes of data from offset as a new record and returns its id.
        /// Ids start at 1 and are never used twice in a store.
        /// </summary>
        public int addRecord(byte[] data, int offset, int numBytes)
        {
            lock (this)
            {
                checkOpen();
                int id = _nextRecordId++;
                _records[id] = copy(data, offset, numBytes);
                save();
                return id;
            }
        }

        public void setRecord(int recordId, byte[] newData, int offset, int numBytes)
        {
            lock (this)
            {
                checkRecord(recordId);
                _records[recordId] = copy(newData, offset, numBytes);
                save();
            }
        }

        /// <summary>
        /// A copy of the record; null when it holds no data.
        /// </summary>
        public byte[] getRecord(int recordId)
        {
            lock (this)
            {
                checkRecord(recordId);
                byte[] data = (byte[])_records[recordId];
                return data.Length == 0 ? null : (byte[])data.Clone();
            }
        }

        public void deleteRecord(int recordId)
        {
            lock (this)
            {
                checkRecord(recordId);
                _records.Remove(recordId);
                save();
            }
        }

        private void checkOpen()
        {
            if (_openCount <= 0)
                throw new RecordStoreNotOpenException(_name);
        }

        private void checkRecord(int recordId)
        {
            checkOpen();
            if (!_records.ContainsKey(recordId))
                throw new InvalidRecordIDException(recordId.ToString());
        }

        private static byte[] copy(byte[] data, int offset, int numBytes)
        {
            byte[] b = new byte[numBytes];
            if (numBytes > 0)
                Array.Copy(data, offset, b, 0, numBytes);
            return b;
        }

        /// <summary>
        /// File layout: next record id, record count, then id, length and bytes of each record.
        /// </summary>
        private void load()
        {
            using (BinaryReader r = new BinaryReader(File.OpenRead(_file)))
            {
                _nextRecordId = r.ReadInt32();
                int count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    int id = r.ReadInt32();
                    _records[id] = r.ReadBytes(r.ReadInt32());
                }
            }
        }

        private void save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            string tmp = _file + ".tmp";
            using (BinaryWriter w = new BinaryWriter(File.Create(tmp)))
            {
                w.Write(_nextRecordId);
                w.Write(_records.Count);
                foreach (DictionaryEntry e in _records)
                {
                    byte[] data = (byte[])e.Value;
                    w.Write((int)e.Key);
                    w.Write(data.Length);
                    w.Write(data);
                }
            }
            if (File.Exists(_file))
                File.Delete(_file);
            File.Move(tmp, _file);
        }
    }
}
