/*
 * Tests RMS record stores kept as "name.rms" files in the folder that JAVAX_RMS_DIR names. Each
 * instance sets its own temporary folder. The "RMS folder" collection keeps these tests from
 * running in parallel with others in the same collection, since they change one process-wide
 * variable.
 */
using System;
using System.IO;
using Xunit;
using javax.microedition.rms;

namespace JavaXNet10.Tests
{
	[Collection("RMS folder")]
	public class RecordStoreTests : IDisposable
	{
		string _dir = Path.Combine(Path.GetTempPath(), "rms-" + Guid.NewGuid().ToString("N"));

		public RecordStoreTests()
		{
			Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", _dir);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", null);
			if (Directory.Exists(_dir))
				Directory.Delete(_dir, true);
		}

		[Fact]
		public void RecordsSurviveClosingTheStore()
		{
			RecordStore rs = RecordStore.openRecordStore("prefs", true);
			// Only offset 1, length 2 is stored, so the first record is {1, 2}.
			int first = rs.addRecord(new byte[] { 9, 1, 2, 9 }, 1, 2);
			int second = rs.addRecord(new byte[] { 7 }, 0, 1);
			rs.setRecord(second, new byte[] { 5, 6 }, 0, 2);
			Assert.True(File.Exists(Path.Combine(_dir, "prefs.rms")));
			rs.closeRecordStore();

			rs = RecordStore.openRecordStore("prefs", false);
			Assert.Equal(new byte[] { 1, 2 }, rs.getRecord(first));
			Assert.Equal(new byte[] { 5, 6 }, rs.getRecord(second));
			rs.deleteRecord(first);
			// After the first record is deleted, the next id is still second + 1, so ids are not
			// reused. A null array with length 0 adds an empty record.
			Assert.Equal(second + 1, rs.addRecord(null, 0, 0));
			rs.closeRecordStore();
		}

		[Fact]
		public void OneNameIsOneSharedStoreUntilTheLastClose()
		{
			// Opening the same name twice returns the same object. It stays open until every open
			// has its close: after one close b still adds, and deleting is refused. After the
			// second close, use throws RecordStoreNotOpenException and the store can be deleted.
			RecordStore a = RecordStore.openRecordStore("shared", true);
			RecordStore b = RecordStore.openRecordStore("shared", false);
			Assert.Same(a, b);
			a.closeRecordStore();
			b.addRecord(new byte[] { 1 }, 0, 1);
			Assert.Throws<RecordStoreException>(() => RecordStore.deleteRecordStore("shared"));
			b.closeRecordStore();
			Assert.Throws<RecordStoreNotOpenException>(() => b.addRecord(null, 0, 0));
			RecordStore.deleteRecordStore("shared");
			Assert.Throws<RecordStoreNotFoundException>(() => RecordStore.openRecordStore("shared", false));
		}

		[Fact]
		public void UnknownRecordIdsAndNamesAreRefused()
		{
			RecordStore rs = RecordStore.openRecordStore("ids", true);
			// A new store has no records, so ids 2 and 0 are both rejected.
			Assert.Throws<InvalidRecordIDException>(() => rs.setRecord(2, new byte[1], 0, 1));
			Assert.Throws<InvalidRecordIDException>(() => rs.getRecord(0));
			rs.closeRecordStore();
			// 33 characters is one more than the 32 that MIDP allows in a record store name.
			Assert.Throws<javaNet.lang.IllegalArgumentException>(() => RecordStore.openRecordStore(new string('x', 33), true));
		}
	}
}
