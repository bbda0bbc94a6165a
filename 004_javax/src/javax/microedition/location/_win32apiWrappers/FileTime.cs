namespace javax.microedition.location._win32apiWrappers
{
    //
    // Times are in 100's of nanoseconds.
    // Maintained in GMT format
    //
    /**
     * typedef struct _FILETIME {
     * DWORD dwLowDateTime;
     * DWORD dwHighDateTime;
     * } FILETIME;
     */
    internal struct FileTime
    {
        #region Members

        private int dwLowDateTime;
        private int dwHighDateTime;

        #endregion Members
    }
}
