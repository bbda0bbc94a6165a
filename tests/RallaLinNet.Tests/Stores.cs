using System.IO;
using com.yahoo.go.app.protocol;
using com.yahoo.go.util;

namespace RallaLinNet.Tests
{
    // The background worker flushes the record stores after each job and on its idle passes, so a
    // test's stores are closed and their folder deleted only once the workers have stopped, as the
    // program stops them (the next job starts them again).
    static class Stores
    {
        public static void CloseAndDelete(string dir)
        {
            WorkerThread.s_stopWorkerThreads = true;
            WorkerThread.stopWorkers();
            WorkerThread.s_stopWorkerThreads = false;
            StorageManager.close();
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }
    }
}
