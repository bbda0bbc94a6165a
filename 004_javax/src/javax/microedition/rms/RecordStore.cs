using System;
using System.Collections;

namespace javax.microedition.rms
{
    /// <summary>
    /// MIDP record store: numbered byte records kept under a name by the device's record-store
    /// calls (CEDBInterop), whose result codes become the rms exceptions. Opening a name already
    /// open gives the same instance and counts the opening; closeRecordStore undoes one opening,
    /// and the last one closes the store.
    /// </summary>
    public class RecordStore
    {
        private static Hashtable _openStores = new Hashtable();

        private string _name;
        private int _openCount = 0;

        private RecordStore(string name)
        {
            _name = name;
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
                    CEDBInterop.ProcessResultCode(CEDBInterop.openRecordStore(recordStoreName, createIfNecessary ? 1 : 0));
                    rs = new RecordStore(recordStoreName);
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
                {
                    _openStores.Remove(_name);
                    CEDBInterop.ProcessResultCode(CEDBInterop.closeRecordStore(_name));
                }
            }
        }

        /// <summary>
        /// Removes the store; it must not be open. The native call reports nothing, so the store
        /// is opened first to tell a missing one.
        /// </summary>
        public static void deleteRecordStore(string recordStoreName)
        {
            lock (_openStores)
            {
                if (_openStores.ContainsKey(recordStoreName))
                    throw new RecordStoreException("record store is open: " + recordStoreName);
                CEDBInterop.ProcessResultCode(CEDBInterop.openRecordStore(recordStoreName, 0));
                CEDBInterop.closeRecordStore(recordStoreName);
                CEDBInterop.deleteRecordStore(recordStoreName);
            }
        }

        /// <summary>
        /// Stores a copy of numBytes bytes of data from offset as a new record and returns its id.
        /// </summary>
        public int addRecord(byte[] data, int offset, int numBytes)
        {
            checkOpen();
            int id = 0;
            CEDBInterop.ProcessResultCode(CEDBInterop.addRecord(_name, data, offset, numBytes, ref id));
            return id;
        }

        public void setRecord(int recordId, byte[] newData, int offset, int numBytes)
        {
            lock (this)
            {
                checkOpen();
                CEDBInterop.ProcessResultCode(CEDBInterop.setRecord(_name, recordId, newData, offset, numBytes));
            }
        }

        /// <summary>
        /// A copy of the record; null when it holds no data.
        /// </summary>
        public byte[] getRecord(int recordId)
        {
            lock (this)
            {
                checkOpen();
                int size = 0;
                CEDBInterop.ProcessResultCode(CEDBInterop.getRecordSize(_name, recordId, ref size));
                if (size == 0)
                    return null;
                byte[] data = new byte[size];
                CEDBInterop.ProcessResultCode(CEDBInterop.getRecord(_name, recordId, data, size));
                return data;
            }
        }

        public void deleteRecord(int recordId)
        {
            checkOpen();
            CEDBInterop.ProcessResultCode(CEDBInterop.deleteRecord(_name, recordId));
        }

        private void checkOpen()
        {
            if (_openCount <= 0)
                throw new RecordStoreNotOpenException(_name);
        }
    }
}
