using System.IO;

namespace BlissCommandSet
{
    /// <summary>
    /// An open file for the file commands. The byte commands use the stream directly, the line
    /// commands its reader or writer. The writer flushes after each line, so lines and bytes
    /// written in turn land in the file in call order.
    /// </summary>
    public class TStream
    {
        internal FileStream fileStream;

        /// <summary>
        /// Null when the file was opened without read access.
        /// </summary>
        internal StreamReader sr;

        /// <summary>
        /// Null when the file was opened without write access.
        /// </summary>
        internal StreamWriter sw;

        internal bool eof = false;

        public TStream(string filename, FileMode mode, FileAccess access)
        {
            fileStream = new FileStream(filename, mode, access);

            if (fileStream.CanRead)
            {
                sr = new StreamReader(fileStream);
            }

            if (fileStream.CanWrite)
            {
                sw = new StreamWriter(fileStream);
                sw.AutoFlush = true;
            }
        }

        public void Close()
        {
            if (sw != null)
            {
                sw.Flush();
            }

            fileStream.Close();
        }
    }
}
