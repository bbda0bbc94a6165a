/*
 * Abstract contract for a connection to one file or directory. It covers size, existence and
 * attribute queries, listing, creating, renaming and deleting, and opening input or output
 * streams.
 */
using System;
using javaNet.io;
using javaNet.util;
using JavaXNet10.ConvertUtils;

namespace javax.microedition.io.file
{
    public abstract class FileConnection : StreamConnection
    {
        public abstract long availableSize();
        public abstract bool canRead();
        public abstract bool canWrite();
        public abstract void create();
        public abstract void delete();
        public abstract long directorySize(bool includeSubDirs);
        public abstract bool exists();
        public abstract long fileSize();
        public abstract String getName();
        public abstract String getPath();
        public abstract String getURL();
        public abstract bool isDirectory();
        public abstract bool isHidden();
        public abstract bool isOpen();
        public abstract long lastModified();
        /// <summary>
        /// The second overload takes a name filter and a flag for hidden entries.
        /// </summary>
        public abstract Enumeration list();
        public abstract Enumeration list(String filter, bool includeHidden);
        public abstract void mkdir();
        public abstract DataInputStream openDataInputStream();
        public abstract DataOutputStream openDataOutputStream();
        public abstract InputStream openInputStream();
        public abstract OutputStream openOutputStream();
        /// <summary>
        /// Opens output starting byteOffset bytes into the file.
        /// </summary>
        public abstract OutputStream openOutputStream(long byteOffset);
        public abstract void rename(String newName);
        public abstract void setFileConnection(String fileName);
        public abstract void setHidden(bool hidden);
        public abstract void setReadable(bool readable);
        public abstract void setWritable(bool writable);
        public abstract long totalSize();
        public abstract void truncate(long byteOffset);
        public abstract long usedSize();
        public abstract void close();
    }
}
