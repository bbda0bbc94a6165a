/*
 * Tests the static StorageManager's record stores, which are files in a temporary folder named by
 * JAVAX_RMS_DIR. Before each test the constructor sets the store limits and empties the stores.
 * After it, Dispose hands the folder to Stores.CloseAndDelete. The tests cover values read back
 * after close, writes held until flush, reset with and without login data, blocked protected
 * storage, evicting cache objects when the store is full, device parameters parsed from the
 * bundled resource, and the delayed icon cache. ReadIndexNames reads a store's index record
 * straight from its file, so a test can see what has really been written.
 */
using System;
using System.IO;
using com.yahoo.go.util;
using javax.microedition.rms;
using Xunit;

namespace RallaLinNet.Tests
{
    // The record stores are files in JAVAX_RMS_DIR; StorageManager is static, so these tests run
    // one after another on one folder.
    [Collection("RallaLin storage")]
    public class StorageTests : IDisposable
    {
        /// <summary>
        /// Static, so every test instance in the class uses the same folder; the Guid keeps it
        /// apart from other runs and from StartPathTests' folder.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-rms-" + Guid.NewGuid().ToString("N"));

        public StorageTests()
        {
            // Set before reset, so the stores are opened in Dir.
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            // Matching the 2 x 100 bytes noted in the full-store test, these values give 4 x 512
            // KiB; that test puts them back in its finally block.
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            // As ResetKeepsLoginDataOnlyWhenAsked shows, these flags drop protected and data
            // objects, so each test starts empty even though the folder is shared.
            StorageManager.reset(true, true, false);
        }

        public void Dispose()
        {
            Stores.CloseAndDelete(Dir);
        }

        [Fact]
        public void ValuesSurviveCloseAndComeBackFromTheRecordStore()
        {
            var table = new javaNet.util.Hashtable();
            table.put("count", new javaNet.lang.Integer(3));
            var list = new javaNet.util.Vector();
            list.addElement("a");
            list.addElement(new object[] { new javaNet.lang.Long(5L), new byte[] { 1, 2 } });

            // RmsManager is the application's way in (it counts each access per thread name)
            RmsManager.storeProtectedObject(RmsManager.PN_YID, "someone");
            // Flag 0 holds the write back until a flush, while STORE_NOW on the next line writes
            // at once; the asserts after close cover both.
            StorageManager.storeDataObject_NE("cfg", new object[] { "x", javaNet.lang.Boolean.TRUE, table }, 0);
            StorageManager.storeDataObject_NE("list", list, StorageManager.STORE_NOW);
            // A cache object with priority 2, kept apart from data objects.
            StorageManager.storeCacheObject_NE("icon", new byte[] { 9, 8, 7 }, 2);
            StorageManager.storeDataObject_NE("texts", new object[][] { new object[] { "t" } }, 0);
            StorageManager.close();

            // The store "RallaLinData" is kept as that name plus ".rms" in Dir.
            Assert.True(File.Exists(Path.Combine(Dir, "RallaLinData.rms")));
            // StorageManager.YID_KEY and RmsManager.PN_YID read the same protected slot.
            Assert.Equal("someone", StorageManager.getProtectedObject_NE(StorageManager.YID_KEY));
            Assert.Equal("someone", RmsManager.getProtectedObject(RmsManager.PN_YID));
            var cfg = (object[])StorageManager.getDataObject_NE("cfg");
            Assert.Equal("x", cfg[0]);
            Assert.True(((javaNet.lang.Boolean)cfg[1]).booleanValue());
            Assert.Equal(3, ((javaNet.lang.Integer)((javaNet.util.Hashtable)cfg[2]).get("count")).intValue());
            var back = (javaNet.util.Vector)StorageManager.getDataObject_NE("list");
            Assert.Equal("a", back.elementAt(0));
            Assert.Equal(5L, ((javaNet.lang.Long)((object[])back.elementAt(1))[0]).longValue());
            Assert.Equal(new byte[] { 9, 8, 7 }, (byte[])StorageManager.getCacheObject_NE("icon"));
            Assert.Equal("t", ((object[][])StorageManager.getDataObject_NE("texts"))[0][0]);
        }

        [Fact]
        public void WaitingWritesReachTheStoreOnlyWhenFlushed()
        {
            StorageManager.storeDataObject_NE("later", "v", 0);
            // A held write is already readable from memory.
            Assert.Equal("v", StorageManager.getDataObject_NE("later"));
            // Until the flush, the index on file lists no names, so ReadIndexNames gives null.
            Assert.Null(ReadIndexNames("RallaLinData"));
            StorageManager.flush();
            Assert.Contains("later", ReadIndexNames("RallaLinData"));
        }

        [Fact]
        public void ResetKeepsLoginDataOnlyWhenAsked()
        {
            StorageManager.storeProtectedObject(StorageManager.TOKEN_KEY, "tok");
            StorageManager.storeProtectedObject(21, javaNet.lang.Boolean.TRUE);
            StorageManager.storeDataObject("d", "data", StorageManager.STORE_NOW);

            // With these flags the token survives, protected key 21 is dropped and data objects
            // stay.
            StorageManager.reset(true, false, true);
            Assert.Equal("tok", StorageManager.getProtectedObject(StorageManager.TOKEN_KEY));
            Assert.Null(StorageManager.getProtectedObject(21));
            Assert.Equal("data", StorageManager.getDataObject("d"));

            StorageManager.reset(true, true, false);
            Assert.Null(StorageManager.getProtectedObject(StorageManager.TOKEN_KEY));
            Assert.Null(StorageManager.getDataObject("d"));
        }

        [Fact]
        public void BlockedProtectedStorageReadsAsMissing()
        {
            StorageManager.storeProtectedObject(17, "3.0.12");
            // Blocking hides protected values without deleting them; the read after unblocking
            // gets "3.0.12" back.
            StorageManager.setBlockProtectedStorage(true);
            try
            {
                Assert.Null(StorageManager.getProtectedObject_NE(17));
            }
            finally
            {
                StorageManager.setBlockProtectedStorage(false);
            }
            Assert.Equal("3.0.12", StorageManager.getProtectedObject_NE(17));
        }

        [Fact]
        public void FullStoreDropsCacheByPriorityAndRefusesData()
        {
            // room for 2 x 100 bytes
            StorageManager.setInitValues(100000, 3, 0, 2, 100, false, false, false, false, false);
            try
            {
                // 60 + 60 bytes fit in the 200 bytes of room.
                Assert.True(StorageManager.storeCacheObject_NE("low", new byte[60], 1));
                Assert.True(StorageManager.storeCacheObject_NE("high", new byte[60], 2));
                // a priority-1 object may only push out priority-1 objects: not enough room
                Assert.False(StorageManager.storeCacheObject_NE("more", new byte[140], 1));
                Assert.True(StorageManager.hasCacheObject("low"));
                // data pushes out any cache object
                Assert.True(StorageManager.storeDataObject_NE("cfg", new byte[150], 0));
                Assert.False(StorageManager.hasCacheObject("low"));
                Assert.False(StorageManager.hasCacheObject("high"));
                // With 150 bytes held, 200 more cannot fit. The throwing version raises
                // RecordStoreFullException, while the _NE version returns false.
                Assert.Throws<RecordStoreFullException>(() => StorageManager.storeDataObject("big", new byte[200], 0));
                Assert.False(StorageManager.storeDataObject_NE("big", new byte[200], 0));
                // A StringBuilder is not one of the stored types seen above, and storing it ends
                // in RecordStoreException.
                Assert.Throws<RecordStoreException>(() => StorageManager.storeDataObject("odd", new System.Text.StringBuilder(), 0));
            }
            finally
            {
                StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            }
        }

        [Fact]
        public void DeviceParametersComeFromTheJarFileThroughTheStore()
        {
            // AppCfgMgr.copyPhoneParamJarDataToRMS: /DeviceParams.dat (the resource name
            // ResourceReader makes of it for RallaLin.Main's "RallaLinNet.res"), one field a line
            var text = new System.Text.StringBuilder();
            // The jar path /DeviceParams.dat as a manifest resource name.
            var file = new StreamReader(typeof(StorageManager).Assembly.GetManifestResourceStream("RallaLinNet.res.DeviceParams.dat"));
            // Joins the resource's lines into one text, with the parser's field separator after
            // each line.
            for (string line; (line = file.ReadLine()) != null; )
                text.Append(line).Append(com.yahoo.go.app.ConfigDataParserConstants.OUTPUT_FIELD_SEPARATOR);
            com.yahoo.go.app.AppCfgMgr.checkValuesAnInitRMS(text.ToString());
            com.yahoo.go.app.AppCfgMgr.saveInitialData(com.yahoo.go.app.AppCfgMgr.T_APPCFG_DEVICEPARAM, "", text.ToString());

            // the record store settings RallaLin.setStorageInitValues parses
            Assert.Equal("3", com.yahoo.go.app.AppCfgMgr.getInitialDataValue(15));
            // 1048576 is 1024 x 1024.
            Assert.Equal("1048576", com.yahoo.go.app.AppCfgMgr.getInitialDataValue(20));
            Assert.Equal("1", com.yahoo.go.app.AppCfgMgr.getInitialDataValue(24));
            Assert.Equal(-6, PhoneConstants.Softkey_1);
            Assert.True(PhoneConstants.HasPointerDevice);
            Assert.Equal("null", PhoneConstants.OverrideJPGWildcard);

            // a new text is read again; comments, unknown names and bad numbers are passed over
            StorageManager.storeDataObject_NE("y.go.cfg.devparam", "# c\nSoftkey_1=-21\nSupportsGPS=true\nNoSuchName=1\nTimeCorrection=x\nPIM_Changable_Fields=1, 2\n", 20);
            // Storing a new text under the device parameter key makes PhoneConstants read it
            // again.
            Assert.True(PhoneConstants.dataIsAvailable());
            Assert.Equal(-21, PhoneConstants.Softkey_1);
            Assert.False(PhoneConstants.SupportsGPS);
            // "1, 2" is read as a list of ints, despite the space after the comma.
            Assert.Equal(new[] { 1, 2 }, PhoneConstants.PIM_Changable_Fields);
        }

        [Fact]
        public void DelayedIconsAreServedFromMemoryThenStored()
        {
            // The bytes stay in memory and are not yet a data object in the store.
            DelayedStoreCache.instance().putIntoCache("ico", new byte[] { 4 });
            Assert.False(StorageManager.hasDataObject("ico"));
            Assert.Equal(new byte[] { 4 }, (byte[])DelayedStoreCache.instance().getFromCache("ico"));
            // After startStoring the entry leaves the memory cache and can be read from the store.
            DelayedStoreCache.instance().startStoring();
            Assert.False(DelayedStoreCache.instance().containsObject("ico"));
            Assert.Equal(new byte[] { 4 }, (byte[])StorageManager.getDataObject_NE("ico"));
        }

        // The names in the index record (record 1) of a store as it is in its file, or null when
        // the index holds none.
        static string[] ReadIndexNames(string store)
        {
            // Opened without creating, so the store must already exist.
            RecordStore rs = RecordStore.openRecordStore(store, false);
            try
            {
                // Record 1 is laid out as an Int32 count, then for each entry a string
                // (length-prefixed by BinaryReader) followed by three Int32 and a byte.
                var r = new BinaryReader(new MemoryStream(rs.getRecord(1)));
                int count = r.ReadInt32();
                if (count == 0)
                    return null;
                var names = new string[count];
                for (int i = 0; i < count; i++)
                {
                    names[i] = r.ReadString();
                    // Only the names are needed, so the other fields of each entry are read and
                    // dropped.
                    r.ReadInt32(); r.ReadInt32(); r.ReadInt32(); r.ReadByte();
                }
                return names;
            }
            finally
            {
                // Closed in finally so the store is not left open after a failed read.
                rs.closeRecordStore();
            }
        }
    }
}
