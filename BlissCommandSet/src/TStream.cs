using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BlissCommandSet
{
    /// <summary>
    /// An open file for the file commands. The byte commands use the stream directly, the line
    /// commands its reader or writer. The writer flushes after each line and the reader never
    /// reads past the line it returns, so lines and bytes, written or read in turn, keep call order.
    /// </summary>
    public class TStream
    {
        internal FileStream fileStream;

        /// <summary>
        /// Null when the file was opened without read access.
        /// </summary>
        internal LineReader sr;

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
                sr = new LineReader(fileStream);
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

        /// <summary>
        /// Reads UTF-8 lines a byte at a time, ending at "\n" or "\r\n"; null at end of file.
        /// </summary>
        internal class LineReader
        {
            private Stream stream;

            public LineReader(Stream stream)
            {
                this.stream = stream;
            }

            public string ReadLine()
            {
                List<byte> line = new List<byte>();
                int thisByte = stream.ReadByte();
                if (thisByte == -1)
                {
                    return null;
                }

                while (thisByte != -1 && thisByte != '\n')
                {
                    line.Add((byte)thisByte);
                    thisByte = stream.ReadByte();
                }

                if (line.Count > 0 && line[line.Count - 1] == '\r')
                {
                    line.RemoveAt(line.Count - 1);
                }

                return Encoding.UTF8.GetString(line.ToArray());
            }
        }
    }
}
