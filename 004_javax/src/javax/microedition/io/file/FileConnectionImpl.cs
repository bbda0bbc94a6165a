/*
 * Implements FileConnection over System.IO; the constructor decides once whether the path names a
 * directory or a file and holds the matching FileSystemInfo. All four stream openers share one
 * FileStream in _fs. A missing stream is opened, one lacking the needed access is closed and
 * reopened, and otherwise it is rewound to the start, so streams from one connection share a
 * position. close releases that stream, and isOpen reports whether one is held. Several size and
 * attribute methods return fixed values instead of querying the file system.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JavaXNet10.ConvertUtils;
using javaNet.io;
using javaNet.util;

namespace javax.microedition.io.file
{
    public class FileConnectionImpl : FileConnection
    {
        private int _mode;
        /// <summary>
        /// The single FileStream shared by every stream opened here; null when none is open.
        /// </summary>
        private FileStream _fs;

        private FileSystemInfo _fsi = null;
        private bool _bIsDirectory = false;
        /// <summary>
        /// URL prefix that getPath and getURL put back in front of system paths.
        /// </summary>
        private String _prefix = "file:///";

        public FileConnectionImpl(String uri, int mode)
        {
            if ((uri == null) || (uri.Length == 0)) throw new ArgumentException();

            // The path is taken from the root, its slashes become the system's separator ("\" on
            // the device), and "dir/sub/" is treated as the directory "\dir\sub\".
            uri = Path.DirectorySeparatorChar + uri.Replace('/', Path.DirectorySeparatorChar);

            // Decided once from the trailing separator: "docs/" is a directory and "docs/a.txt" a
            // file. Neither needs to exist yet.
            _bIsDirectory = (uri[uri.Length - 1] == Path.DirectorySeparatorChar);
            if (_bIsDirectory)
                _fsi = new DirectoryInfo(uri);
            else
                _fsi = new FileInfo(uri);
            _mode = mode;
        }

        public override long availableSize()
        {
            // A fixed 10 * 1000 * 1000 = 10,000,000, not read from the device.
            return 10 * 1000 * 1000;
        }

        public override bool canRead()
        {
            return true;
        }

        public override bool canWrite()
        {
            return true;
        }

        public override void create()
        {
            // For a file, FileInfo.Create makes or empties the file and its stream is kept in _fs.
            // isOpen then turns true, and the next opener rewinds that stream instead of
            // reopening.
            if (_bIsDirectory)
            {
                ((DirectoryInfo)_fsi).Create();
            }
            else
            {
                _fs = ((FileInfo)_fsi).Create();
            }
        }

        public override void delete()
        {
            // Closes the held stream first, so this connection does not keep the file open while
            // deleting it.
            if (_fs != null)
                _fs.Close();
            _fsi.Delete();
        }

        public override long directorySize(bool includeSubDirs)
        {
            throw new Exception("directorySize Not Implemented");
        }

        public override bool exists()
        {
            // Refresh is needed because FileSystemInfo caches Exists from its first read.
            _fsi.Refresh();
            return _fsi.Exists;
        }

        public override long fileSize()
        {
            // Directories have no length; the IOException rules them out before the FileInfo cast.
            if (_bIsDirectory)
                throw new IOException();
            _fsi.Refresh();
            return ((FileInfo)_fsi).Length;
        }

        public override String getName()
        {
            return _fsi.Name;
        }

        public override String getPath()
        {
            // A directory's path is its full system path without the prefix; a file's path is the
            // prefix plus its parent directory.
            if (_bIsDirectory)
                return _fsi.FullName;
            else
                return _prefix + ((FileInfo)_fsi).Directory;
        }

        public override String getURL()
        {
            return _prefix + _fsi.FullName;
        }

        public override bool isDirectory()
        {
            return _bIsDirectory;
        }

        public override bool isHidden()
        {
            return false;
        }

        public override bool isOpen()
        {
            return (_fs != null);
        }

        public override long lastModified()
        {
            return DateTimeTools.convertToUnixTime(_fsi.LastWriteTime);
        }

        public override Enumeration list()
        {
            // Directories come first, each with a trailing "/", then files: a directory holding
            // sub and a.txt lists "sub/", "a.txt". A file connection gets null.
            if (_bIsDirectory)
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                System.Collections.IEnumerator ie = ((DirectoryInfo)_fsi).GetDirectories().GetEnumerator();
                while (ie.MoveNext())
                {
                    list.Add(((DirectoryInfo)ie.Current).Name + "/");
                }
                ie = ((DirectoryInfo)_fsi).GetFiles().GetEnumerator();
                while (ie.MoveNext())
                {
                    list.Add(((FileInfo)ie.Current).Name);
                }

                return new EnumeratorFromArrayList(list);
            }
            return null;
        }

        public override Enumeration list(String filter, bool includeHidden)
        {
            if (_bIsDirectory)
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                // filter is the System.IO search pattern for both lookups, for example "*.txt";
                // includeHidden is not used.
                System.Collections.IEnumerator ie = ((DirectoryInfo)_fsi).GetDirectories(filter).GetEnumerator();
                while (ie.MoveNext())
                {
                    list.Add(((DirectoryInfo)ie.Current).Name + "/");
                }
                ie = ((DirectoryInfo)_fsi).GetFiles(filter).GetEnumerator();
                while (ie.MoveNext())
                {
                    list.Add(((FileInfo)ie.Current).Name);
                }

                return new EnumeratorFromArrayList(list);
            }
            return null;
        }

        public override void mkdir()
        {
            // Only a connection whose path ended in a separator can make a directory.
            if (!_bIsDirectory)
                throw new IOException();
            ((DirectoryInfo)_fsi).Create();
        }

        public override DataInputStream openDataInputStream()
        {
            if (_bIsDirectory)
                throw new IOException();
            if (_fs == null)
            {
                // FileMode.Open requires the file to exist; FileInfo.Open with only a mode opens
                // it for both reading and writing.
                _fs = ((FileInfo)_fsi).Open(FileMode.Open);
            }
            else if (_fs.CanRead == false)
            {
                close();
                _fs = ((FileInfo)_fsi).Open(FileMode.Open);
            }
            else
            {
                // A stream already held is rewound, so each opener starts at byte 0 and also moves
                // the position under any stream returned earlier.
                _fs.Seek(0, SeekOrigin.Begin);
            }
            return new DataInputStream(new InputStreamWrapper(_fs));
        }

        public override DataOutputStream openDataOutputStream()
        {
            if (_bIsDirectory)
                throw new IOException();
            if (_fs == null)
            {
                // OpenOrCreate makes the file when it is missing and keeps any existing content.
                _fs = ((FileInfo)_fsi).Open(FileMode.OpenOrCreate);
            }
            else if (_fs.CanWrite == false)
            {
                close();
                _fs = ((FileInfo)_fsi).Open(FileMode.OpenOrCreate);
            }
            else
            {
                _fs.Seek(0, SeekOrigin.Begin);
            }
            return new DataOutputStream(new OutputStreamWrapper(_fs));
        }

        public override InputStream openInputStream()
        {
            if (_bIsDirectory)
                throw new IOException();
            if (_fs == null)
            {
                _fs = ((FileInfo)_fsi).Open(FileMode.Open);
            }
            else if (_fs.CanRead == false)
            {
                close();
                _fs = ((FileInfo)_fsi).Open(FileMode.Open);
            }
            else
            {
                _fs.Seek(0, SeekOrigin.Begin);
            }
            return new InputStreamWrapper(_fs);
        }

        public override OutputStream openOutputStream()
        {
            if (_bIsDirectory)
                throw new IOException();
            if (_fs == null)
            {
                _fs = ((FileInfo)_fsi).Open(FileMode.OpenOrCreate);
            }
            else if (_fs.CanWrite == false)
            {
                close();
                _fs = ((FileInfo)_fsi).Open(FileMode.OpenOrCreate);
            }
            else
            {
                _fs.Seek(0, SeekOrigin.Begin);
            }
            return new OutputStreamWrapper(_fs);
        }

        public override OutputStream openOutputStream(long byteOffset)
        {
            if (_bIsDirectory)
                throw new IOException();
            // Calls openOutputStream to get _fs into a writable state, then seeks to byteOffset;
            // the wrapper that call returned is dropped.
            openOutputStream();
            _fs.Seek(byteOffset, SeekOrigin.Begin);
            return new OutputStreamWrapper(_fs);
        }

        public override void rename(String newName)
        {
            if (_bIsDirectory)
                throw new IOException();
            String directoryName = Path.GetDirectoryName(_fsi.FullName);
            // The new name is placed in the file's current directory, so "b.txt" moves
            // "\docs\a.txt" to "\docs\b.txt".
            File.Move(_fsi.FullName, Path.Combine(directoryName, newName));
        }

        public override void setFileConnection(String fileName)
        {
        }

        public override void setHidden(bool hidden)
        {
        }

        public override void setReadable(bool readable)
        {
        }

        public override void setWritable(bool writable)
        {
        }

        public override long totalSize()
        {
            return 0;
        }

        public override void truncate(long byteOffset)
        {

        }

        public override long usedSize()
        {
            return 0;
        }

        public override void close()
        {
            // Clearing _fs makes isOpen false and makes the next opener open a fresh stream.
            if (_fs != null)
            {
                _fs.Close();
                _fs = null;
            }
        }
    }
}
