using System.Threading;
using Xunit;

namespace RallaLinNet.Tests
{
    public class CoreTests
    {
        [Fact]
        public void JavaThreadsAndShiftsBehaveAsInJava()
        {
            // >>> on a negative number fills with zeros
            Assert.Equal(0x7FFFFFFC, SupportClass.URShift(-8, 1));

            // inside run(), Current() is the ThreadClass that runs it, named as given
            SupportClass.ThreadClass seen = null;
            SupportClass.ThreadClass thread = null;
            thread = new SupportClass.ThreadClass(new ThreadStart(() => seen = SupportClass.ThreadClass.Current()), "worker");
            thread.Start();
            thread.Join();
            Assert.Same(thread, seen);
            Assert.Equal("worker", seen.Name);
            // a thread not started as a ThreadClass gets one wrapping it, and a name as in Java
            // (DataTracking keys its statistics by it)
            string name = null;
            Thread plain = new Thread(() => name = SupportClass.ThreadClass.Current().Name);
            plain.Start();
            plain.Join();
            Assert.Equal("Thread-" + plain.ManagedThreadId, name);
            Assert.Same(Thread.CurrentThread, SupportClass.ThreadClass.Current().Instance);
        }

        [Fact]
        public void TheFirstStartStringsComeFromTheJarFile()
        {
            // RallaLin.startApp -> loadFTUStrings: the splash texts before the server sends any
            var data = new System.IO.MemoryStream();
            typeof(com.yahoo.go.skinui.Str).Assembly.GetManifestResourceStream("RallaLinNet.res.en_US_ftu.wbxml").CopyTo(data);
            string[] saved = com.yahoo.go.skinui.Str.t;
            com.yahoo.go.skinui.Str.t = null;
            try
            {
                Assert.True(com.yahoo.go.skinui.Str.readFTUStrings(new javaNet.io.ByteArrayInputStream(data.ToArray())));
                Assert.Equal("Exit", com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.CMD_EXIT]);
                Assert.Equal("Could not connect to the server.", com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.SPLASHCREEN_FTU_ONLINE_CONNECTION_ERROR]);
                Assert.Equal("Options", com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.CMD_OPTIONS3_SHORT]);
            }
            finally
            {
                com.yahoo.go.skinui.Str.t = saved;
            }
        }
    }
}
