/*
 * Writes midlet.ini beside the test assembly, then reads it back through MIDlet.getAppProperty.
 * The file is deleted again even when an assertion fails.
 */
using System;
using System.IO;
using Xunit;
using javax.microedition.midlet;

namespace JavaXNet10.Tests
{
	public class MIDletTests
	{
		class PropertiesMIDlet : MIDlet
		{
			public override void pauseApp() { }
			public override void destroyApp(bool unconditional) { }
		}

		[Fact]
		public void AppPropertiesComeFromTheIniFileBesideTheProgram()
		{
			string ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "midlet.ini");
			// Traced: the "#" line, the blank line and the line without a colon are skipped. "
			// Demo App " is trimmed. The first MIDlet-Name wins over "second". A missing space
			// after the colon still parses, and an absent key gives null.
			File.WriteAllText(ini, "# comment\nMIDlet-Name: Demo App \ndefaultHost:http://127.0.0.1:8080/\n\nbroken line\nMIDlet-Name: second\n");
			try
			{
				MIDlet m = new PropertiesMIDlet();
				Assert.Equal("Demo App", m.getAppProperty("MIDlet-Name"));
				Assert.Equal("http://127.0.0.1:8080/", m.getAppProperty("defaultHost"));
				Assert.Null(m.getAppProperty("MIDlet-Version"));
			}
			finally
			{
				File.Delete(ini);
			}
		}
	}
}
