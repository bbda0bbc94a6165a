/*
 * Writes timestamped lines to one log file at a time, with every step guarded by a lock on the
 * MyLog type. log opens a default file, named with the current milliseconds, on first use.
 * openLog(path) deletes any existing file at that path, and closeLog releases the file so that a
 * later call opens a new one.
 */
using System;
using javaNet.lang;
using System.IO;

public class MyLog
{
    static TextWriter logFS = null;
	
    public static void openLog(){
        if( logFS == null ){
            openLog(".\\myLog ("+javaNet.lang.System.currentTimeMillis()+").txt");
        }
    }

	public static void openLog(string logPath)
	{
        lock(typeof(MyLog)){
    		if( logFS != null )
	    		return;

    		if( File.Exists( logPath ) )
	    		File.Delete( logPath );

		    logFS = TextWriter.Synchronized(File.CreateText( logPath ));
        }
	}

	public static void closeLog()
	{
        lock(typeof(MyLog)){
            // Log file is already closed
    		if( logFS == null )
	    		return;

		    logFS.Close();
		    logFS = null;
        }
	}

	public static void log( string str )
	{
        lock(typeof(MyLog)){
            openLog();            
    		// Null or empty messages are dropped without writing.
    		if( logFS == null || str == null || str.Length <= 0 )
	    		return;
    		string s = DateTime.Now.ToLongTimeString() + ": ";
            s+=str + "\n\r";
            logFS.WriteLine(s);
            // Flushing after each line keeps the file current if the process ends abruptly.
            logFS.Flush();
        }
	}
}
