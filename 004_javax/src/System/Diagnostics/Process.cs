/*
 * Exposes one shared Process whose memory queries return fixed values and whose gc does nothing.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace System.Diagnostics
{
    public class Process
    {
        /// <summary>
        /// Created once, so every GetCurrentProcess call returns this same instance.
        /// </summary>
        private static Process _process = new Process();

        public static Process GetCurrentProcess()
        {
            return _process;
        }

        public int freeMemory()
        {
            return 1000000;
        }

        public int totalMemory()
        {
            return 10000000;
        }

        public void gc()
        {
        }
    }
}
