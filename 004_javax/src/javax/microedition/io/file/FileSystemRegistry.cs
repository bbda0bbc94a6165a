/*
 * listRoots returns null, so no roots are ever enumerated.
 */
using javaNet.util;

namespace javax.microedition.io.file
{
    public class FileSystemRegistry
    {
        public static Enumeration listRoots()
        {
            return null;
        }
    }
}
