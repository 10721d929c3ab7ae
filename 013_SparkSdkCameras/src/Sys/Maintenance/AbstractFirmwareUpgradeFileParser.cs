using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Spark.Sdk.Cameras.Sys.Maintenance
{
    /// <summary>
    /// Opens a firmware upgrade file and reads its header; each camera family parses its own header format.
    /// </summary>
    public abstract class AbstractFirmwareUpgradeFileParser : IFirmwareUpgradeFileParser
    {
        protected FileStream stream;

        public string Filename { get; private set; }

        public virtual void Open(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename)) throw new ArgumentNullException("filename");

            Close();
            stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
            Filename = filename;
        }

        public virtual void Close()
        {
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
        }

        public abstract FirmwareInfo Parse();

        public void Dispose()
        {
            Close();
        }

        protected void EnsureStreamIsOpened()
        {
            if (stream == null) throw new InvalidOperationException("No firmware upgrade file is opened.");
        }

        /// <summary>
        /// Reads size bytes from offset; throws EndOfStreamException (an IOException) when the file is shorter.
        /// </summary>
        protected byte[] ReadFileHeader(long offset, int size)
        {
            EnsureStreamIsOpened();

            byte[] buffer = new byte[size];
            stream.Seek(offset, SeekOrigin.Begin);
            int read = 0;
            while (read < size)
            {
                int n = stream.Read(buffer, read, size - read);
                if (n == 0) throw new EndOfStreamException(string.Format("File {0} holds less than {1} bytes from offset {2}.", stream.Name, size, offset));
                read += n;
            }
            return buffer;
        }

        /// <summary>
        /// Reads the structure T (laid out as it is marshalled) from offset.
        /// </summary>
        protected T ReadFileHeader<T>(long offset) where T : struct
        {
            byte[] buffer = ReadFileHeader(offset, Marshal.SizeOf(typeof(T)));
            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
