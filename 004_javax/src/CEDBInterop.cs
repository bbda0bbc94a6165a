/*
 * Declares the native record-store calls exported by Interop.dll and turns their integer status
 * codes into the javax.microedition.rms exceptions. Each call names its store by string. New ids,
 * counts and sizes come back through ref parameters, and the int return is a status code.
 * ProcessResultCode maps codes 1 to 5 to exceptions and lets every other value pass.
 */
using System.Runtime.InteropServices;
using System.Text;
using javax.microedition.rms;
using javaNet.io;

/// <summary>
/// Wrapper for CEDB Libray.
/// </summary>
class CEDBInterop
{
    /// <summary>
    /// ProcessResultCode compares these numbers directly against the native return codes, so
    /// changing one changes which exception that code raises.
    /// </summary>
    public enum EnExceptionType
    {
        InvalidRecordIDException = 1,
        RecordStoreException = 2,
        RecordStoreFullException = 3,
        RecordStoreNotFoundException = 4,
        RecordStoreNotOpenException = 5
    }

    #region== Native imports

    [DllImport("Interop.dll")]
    public static extern int openRecordStore(string recordStoreName, int createIfNecessary);

    [DllImport("Interop.dll")]
    public static extern int closeRecordStore(string recordStoreName);

    /// <summary>
    /// The record's bytes are data[offset .. offset + numBytes). The new record's id comes back in
    /// nNewID, separate from the returned status code.
    /// </summary>
    [DllImport("Interop.dll")]
    public static extern int addRecord(string recordStoreName, byte[] data, int offset, int numBytes, ref int nNewID);

    [DllImport("Interop.dll")]
    public static extern int deleteRecord(string recordStoreName, int recordId);

    [DllImport("Interop.dll")]
    public static extern void deleteRecordStore(string recordStoreName);

    [DllImport("Interop.dll")]
    public static extern int getNumRecords(string recordStoreName, ref int nNumRec);

    [DllImport("Interop.dll")]
    public static extern int getRecordSize(string recordStoreName, int recordId, ref int nSize);

    [DllImport("Interop.dll")]
    public static extern int getRecord(string recordStoreName, int recordId, byte[] buf, int dwCount);

    [DllImport("Interop.dll")]
    public static extern int setRecord(string recordStoreName, int nID, byte[] data, int offset, int numBytes);

    /// <summary>
    /// The native side writes the store names into the caller's StringBuilder, and len passes that
    /// builder's capacity.
    /// </summary>
    [DllImport("Interop.dll")]
    public static extern int getAllRecordStores(StringBuilder recordStores, int len);

    #endregion

    /// <summary>
    /// Process the result code returned by the underlying components.
    /// </summary>
    /// <param name="res"></param>
    public static void ProcessResultCode(int res)
    {
        switch (res)
        {
            case (int)EnExceptionType.InvalidRecordIDException:
                throw new InvalidRecordIDException();

            case (int)EnExceptionType.RecordStoreException:
                throw new RecordStoreException();

            case (int)EnExceptionType.RecordStoreFullException:
                throw new RecordStoreFullException();

            case (int)EnExceptionType.RecordStoreNotFoundException:
                throw new RecordStoreNotFoundException();

            case (int)EnExceptionType.RecordStoreNotOpenException:
                throw new RecordStoreNotOpenException();

            // Any other value, zero included, returns without throwing, so a caller can pass every
            // status through it.
            default:
                break;
        }
    }
}
