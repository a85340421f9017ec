/*
 * Reads an FLV file's width and height as doubles, first from the named "onMetaData" block and
 * otherwise by scanning tags for the first one marked 9. GetFlvMetaInfo drives both passes through
 * the private helpers, which read fixed-length big-endian fields at the current stream position.
 * When the codec nibble is 2, BitReader unpacks the bit-packed size fields. Most read errors are
 * swallowed, so the result falls back to 0x0 instead of failing, and FlvMetaInfo carries the pair
 * back to the caller.
 */
using System;
using System.IO;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// Static helpers only, and GetFlvMetaInfo is the single entry point for other code.
    /// </summary>
    public class FlvMetaDataReader
    {
        /// <summary>
        /// Throws only when the file does not exist, and every later exception ends parsing early
        /// and returns whatever width and height were found so far.
        /// </summary>
        internal static FlvMetaInfo GetFlvMetaInfo(string path)
        {
            if (!File.Exists(path))
            {
                throw new Exception(String.Format("File '{0}' doesn't exist for FlvMetaDataReader.GetFlvMetaInfo(path)", path));
            }

            double width = 0;
            double height = 0;
            // Closed in the finally block below on every path, including a swallowed exception.
            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);

            try
            {
                byte[] buffer = new byte[10];

                // Check for the onMetaData header
                fileStream.Seek(27, SeekOrigin.Begin);
                // Exactly 10 bytes at offset 27 must read as "onMetaData" for the named-field pass
                // to run.
                int bytesRead = fileStream.Read(buffer, 0, 10);
                string firstString = ByteArrayToString(buffer);

                if (firstString == "onMetaData")
                {
                    // The offset of 1 skips one byte and then reads a 4-byte big-endian entry
                    // count.
                    uint nitems = GetNextUint32(fileStream, 1, 4);

                    for (uint i = 0; i < nitems; i++)
                    {
                        // Each entry is a 2-byte big-endian name length, the name, a 1-byte type,
                        // and then a value whose size depends on that type.
                        ushort len = GetNextUint16(fileStream, 0, 2);

                        if (len == 0)
                        {
                            break;
                        }

                        byte[] nameb = new byte[len];
                        fileStream.Read(nameb, 0, len);
                        string name = ByteArrayToString(nameb);
                        byte[] typeb = new byte[1];
                        fileStream.Read(typeb, 0, 1);

                        // A dimension is taken only when its type byte is 0, which marks an 8-byte
                        // big-endian double.
                        if (name == "width" && typeb[0] == 0)
                        {
                            width = GetNextDouble(fileStream, 0, 8);
                            // The loop keeps going until both dimensions are positive, and
                            // whichever arrives second ends it.
                            if (!(height > 0)) continue;
                            break;
                        }
                        else if (name == "height" && typeb[0] == 0)
                        {
                            height = GetNextDouble(fileStream, 0, 8);
                            if (!(width > 0)) continue;
                            break;
                        }
                        else
                        {
                            // Skips the value of a field it does not need: type 0 skips 8 bytes,
                            // type 2 reads a 2-byte length and skips that many bytes, and every
                            // other type skips 1 byte.
                            if (typeb[0] == 0)
                            {
                                fileStream.Seek(8, SeekOrigin.Current);
                            }
                            else if (typeb[0] == 2)
                            {
                                ushort strLen = GetNextUint16(fileStream, 0, 2);
                                fileStream.Seek(strLen, SeekOrigin.Current);
                            }
                            else
                            {
                                fileStream.Seek(1, SeekOrigin.Current);
                            }
                        }
                    } // end for
                }

                // No header detected, proceed with bytecode analysis
                if (width == 0 && height == 0)
                {
                    // This runs only when the metadata pass found neither dimension, and it walks
                    // tag by tag from byte 13.
                    fileStream.Seek(13, SeekOrigin.Begin);
                    byte[] byteCodeIdentifierByteArray = new byte[1];

                    try
                    {
                        while (true)
                        {
                            // Read 1 byte stating the message type
                            bytesRead = fileStream.Read(byteCodeIdentifierByteArray, 0, 1);

                            if (bytesRead <= 0) break;

                            byte identifier = byteCodeIdentifierByteArray[0];
                            bool nextRound = true;

                            // Skip ByteCode message lengths and indentifiers we don't need
                            // Code for AudioData = 8
                            // Code for Vidoe Data = 9

                            if (identifier == 0x9)
                            {
                                // Skip 10 bytes
                                fileStream.Seek(10, SeekOrigin.Current);

                                // Get the Width and Height from the metadata
                                byte[] heightWidth = new byte[1];
                                fileStream.Read(heightWidth, 0, 1);

                                width = 0;
                                height = 0;

                                // Only the low 4 bits of this byte are compared, and when they are
                                // not 2 the size stays 0x0 while the scan still stops at this tag.
                                byte codecIdentifier = (byte)(heightWidth[0] & 0xf);

                                // The 9 bytes give 72 bits, and the most ever read is 30 + 3 + 16
                                // + 16 = 65, so BitReader never runs past its buffer here.
                                if (codecIdentifier == 2)
                                {
                                    byte[] screenVideo = new byte[9];
                                    fileStream.Read(screenVideo, 0, 9);
                                    BitReader br = new BitReader(screenVideo);
                                    // These 30 bits are read and discarded only to reach the 3-bit
                                    // size code.
                                    br.ReadUB(17);
                                    br.ReadUB(5);
                                    br.ReadUB(8);

                                    // Codes 0 and 1 read explicit 8-bit or 16-bit sizes, codes 2
                                    // to 6 map to fixed pairs, and any other code leaves 0x0.
                                    uint blockSize = br.ReadUB(3);
                                    switch (blockSize)
                                    {
                                        case 0x0:
                                            width = Convert.ToDouble(br.ReadUB(8));
                                            height = Convert.ToDouble(br.ReadUB(8));
                                            break;
                                        case 0x1:
                                            width = Convert.ToDouble(br.ReadUB(16));
                                            height = Convert.ToDouble(br.ReadUB(16));
                                            break;
                                        case 0x2:
                                            width = 352;
                                            height = 288;
                                            break;
                                        case 0x3:
                                            width = 176;
                                            height = 144;
                                            break;
                                        case 0x4:
                                            width = 128;
                                            height = 96;
                                            break;
                                        case 0x5:
                                            width = 320;
                                            height = 240;
                                            break;
                                        case 0x6:
                                            width = 160;
                                            height = 120;
                                            break;
                                    }
                                }

                                // The scan ends at the first tag with identifier 9, whether or not
                                // a size was found.
                                nextRound = false;
                                break;
                            }
                            
                            if (!nextRound) break;
                            
                            // Then 3 bytes for the Length of the message
                            byte[] lengthArray = new byte[4];
                            // The 3 length bytes fill slots 1 to 3 while slot 0 stays 0, so the
                            // big-endian read yields a 24-bit value, and bytes 00 01 2C give 300.
                            bytesRead = fileStream.Read(lengthArray, 1, 3);
                            uint length = FlvMetaDataReader.ByteArrayToUint32(lengthArray, true);

                            // Seek forwards the length of the message plus 11
                            // 3 bytes at the end of each message stating the length
                            // 4 bytes just before the byte stating the message type stating the length
                            // 4 bytes at the start of the next message stating the length
                            fileStream.Seek(length + 11, SeekOrigin.Current);
                        } // end while
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            finally
            {
                fileStream.Close();
            }

            // When nothing was found the result is 0x0, which GetWidthHeight turns into empty
            // strings.
            return new FlvMetaInfo(width, height);
        }


        /// <summary>
        /// Each of these three helpers seeks forward by offset from the current position, reads
        /// length bytes, and decodes them as big-endian.
        /// </summary>
        private static double GetNextDouble(FileStream fileStream, int offset, int length)
        {
            fileStream.Seek(offset, SeekOrigin.Current);
            byte[] nextByteArray = new byte[length];
            fileStream.Read(nextByteArray, 0, length);
            return FlvMetaDataReader.ByteArrayToDouble(nextByteArray, true);
        }

        private static uint GetNextUint32(FileStream fileStream, int offset, int length)
        {
            fileStream.Seek(offset, SeekOrigin.Current);
            byte[] nextByteArray = new byte[length];
            fileStream.Read(nextByteArray, 0, length);
            return FlvMetaDataReader.ByteArrayToUint32(nextByteArray, true);
        }

        private static ushort GetNextUint16(FileStream fileStream, int offset, int length)
        {
            fileStream.Seek(offset, SeekOrigin.Current);
            byte[] nextByteArray = new byte[length];
            fileStream.Read(nextByteArray, 0, length);
            return FlvMetaDataReader.ByteArrayToUint16(nextByteArray, true);
        }

        /// <summary>
        /// Turns each byte directly into the char with the same code value, so the "onMetaData"
        /// check and field names compare as single-byte text.
        /// </summary>
        private static string ByteArrayToString(byte[] bytes)
        {
            string value = String.Empty;

            foreach (byte b in bytes)
            {
                value += Convert.ToChar(b).ToString();
            }

            return value;
        }

        /// <summary>
        /// Each converter checks the exact byte count and reverses the caller's array in place
        /// before passing it to BitConverter, which reads in machine byte order.
        /// </summary>
        private static double ByteArrayToDouble(byte[] bytes, bool readInReverse)
        {
            if (bytes.Length != 8)
            {
                throw new Exception("bytes must be exactly 8 in Length");
            }

            if (readInReverse)
            {
                Array.Reverse(bytes);
            }

            return BitConverter.ToDouble(bytes, 0);
        }

        private static uint ByteArrayToUint32(byte[] bytes, bool readInReverse)
        {
            if (bytes.Length != 4)
            {
                throw new Exception("bytes must be exactly 4 in Length");
            }

            if (readInReverse)
            {
                Array.Reverse(bytes);
            }

            return BitConverter.ToUInt32(bytes, 0);
        }

        private static ushort ByteArrayToUint16(byte[] bytes, bool readInReverse)
        {
            if (bytes.Length != 2)
            {
                throw new Exception("bytes must be exactly 2 in Length");
            }

            if (readInReverse)
            {
                Array.Reverse(bytes);
            }

            return BitConverter.ToUInt16(bytes, 0);
        }
    }


    /// <summary>
    /// Reads an array bit by bit with the most significant bit of each byte first, and throws an
    /// ApplicationException once the bytes run out.
    /// </summary>
    class BitReader
    {
        private uint[] bitValues;
        /// <summary>
        /// Starts at -1 so the first ReadByte moves to index 0.
        /// </summary>
        private int byteIndex = -1;
        private byte[] bytes;
        /// <summary>
        /// A value of 8 means the current byte is used up, which makes the first ReadBit load a
        /// byte.
        /// </summary>
        private byte bitPosition = 8;
        private byte currentByte;

        public BitReader(byte[] orgbytes)
        {
            // Lookup table where bitValues[i] = 1 << i, so ReadUB can take at most 32 bits.
            bitValues = new uint[32];

            for (byte i = 0; i < 32; i++)
            {
                bitValues[i] = ((uint)1) << i;
            }

            this.bytes = orgbytes;
            this.byteIndex = -1;
            this.bitPosition = (byte)8;
        }

        public byte ReadByte()
        {
            this.byteIndex++;
            if (this.byteIndex >= this.bytes.Length)
            {
                throw new System.ApplicationException("Attempted to read past end of stream");
            }
            this.bitPosition = (byte)8;
            return this.bytes[this.byteIndex];
        }

        public bool ReadBit()
        {
            if (bitPosition > 7)
            {
                currentByte = this.ReadByte();
                bitPosition = 0;
            }

            // Bit position 0 tests bitValues[7], which is 0x80, so bits come out from the most
            // significant end first.
            bool retVal = (currentByte & bitValues[7 - bitPosition]) == 0 ? false : true;
            this.bitPosition++;
            return retVal;
        }

        public uint ReadUB(int nBits)
        {
            uint returnValue = 0;
            if (nBits > 0)
            {
                // Fills the bits from the high end down, so ReadUB(3) on the bits 1, 0, 1 returns
                // 5.
                for (int i = nBits - 1; i > -1; i--)
                {
                    if (this.ReadBit())
                    {
                        returnValue = returnValue | this.bitValues[i];
                    }
                }
            }

            return returnValue;
        }
    }

    /// <summary>
    /// Immutable width and height pair with a value of 0 when unknown, created only inside this
    /// assembly.
    /// </summary>
    class FlvMetaInfo
    {
        private double _width = 0;
        private double _height = 0;

        public double Width
        {
            get
            {
                return _width;
            }
        }

        public double Height
        {
            get
            {
                return _height;
            }
        }

        internal FlvMetaInfo(double width, double height)
        {
            _width = width;
            _height = height;
        }
    }
}
