/*
 * The frame size of a Flash movie, read from its header: "FWS" (plain) or "CWS" (zlib-compressed
 * after the 8-byte header), then a RECT of 5-bit field width and four signed fields in twips.
 */
using System.IO;
using System.IO.Compression;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    internal class SwfInfo
    {
        public SwfInfo(string file)
        {
            using (FileStream fs = File.OpenRead(file))
            {
                byte[] header = new byte[8];
                if (fs.Read(header, 0, 8) != 8 || header[1] != 'W' || header[2] != 'S' || (header[0] != 'F' && header[0] != 'C'))
                    throw new InvalidDataException("Not a Flash movie: " + file);
                Stream body = fs;
                if (header[0] == 'C')
                {
                    fs.ReadByte(); // zlib header
                    fs.ReadByte();
                    body = new DeflateStream(fs, CompressionMode.Decompress);
                }
                byte[] rect = new byte[17];
                int read = 0, n;
                while (read < rect.Length && (n = body.Read(rect, read, rect.Length - read)) > 0)
                    read += n;
                int bits = rect[0] >> 3, pos = 5;
                int[] values = new int[4];
                for (int i = 0; i < 4; i++)
                    for (int b = 0; b < bits; b++, pos++)
                        values[i] = (values[i] << 1) | ((rect[pos / 8] >> (7 - pos % 8)) & 1);
                Width = (values[1] - values[0]) / 20;
                Height = (values[3] - values[2]) / 20;
            }
        }

        public int Width { get; private set; }

        public int Height { get; private set; }
    }
}
