/*
 * Finds a named resource by walking the MIDlet resource assemblies in order, each paired with the
 * folder prefix at the same index, and wraps the first manifest stream found; returns null if none
 * match.
 */
using System;
using javaNet.io;
using javax.microedition.midlet;

public class ResourceReader
{
	public static InputStream getResourceAsStream(string name)
	{
    Profiler.Start("getResourceAsStream");

		InputStream result = null;
		
		for(int i=0; i < MIDlet.ResAssemblies.Count; i++)
    {
      if (i >= MIDlet.ResFolders.Count)
        break;

      System.Reflection.Assembly a = MIDlet.ResAssemblies[i] as System.Reflection.Assembly;
      String folder = MIDlet.ResFolders[i] as string;

      if (folder == null)
        continue;
      if (a == null)
        continue;

      folder = folder + name;
      // Manifest resource names use dots, so folder "Res/" with name "img/a.png" becomes
      // "Res.img.a.png".
      folder = folder.Replace('/','.');
      System.IO.Stream stream = a.GetManifestResourceStream(folder);
      if (stream != null)
      {
        result = new InputStreamWrapper(stream);
        break;
      }
    }

    Profiler.Stop("getResourceAsStream");
    return result;
	}
}
