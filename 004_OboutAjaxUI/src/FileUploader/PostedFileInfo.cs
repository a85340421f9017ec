/*
 * Describes an uploaded file that already sits on disk at a known path. The internal constructor
 * records the file name and content type, opens a read-only stream on that path, and takes the
 * length from the stream. SaveAs copies from the stored path and does not use the stream, so
 * reading InputStream does not change what gets saved.
 */
using System.IO;

namespace Obout.Ajax.UI.FileUploader
{
    public class PostedFileInfo
    {

        int _ContentLength = -1;
        string _ContentType = "";
        string _FileName = "";
        Stream _InputStream;

        string _OriginalFilePath = "";
        
        public int ContentLength
        {
          get
          {
              return _ContentLength;
          }
        }

        public string ContentType
        {
            get
            {
                return _ContentType;
            }
        }

        public string FileName
        {
            get
            {
                return _FileName;
            }
        }

        public Stream InputStream
        {
            get
            {
                return _InputStream;
            }
        }


        internal PostedFileInfo(string originalPath, string fileName, string contentType)
        {
            _FileName = fileName;
            _ContentType = contentType;
            _OriginalFilePath = originalPath;
            _InputStream = new FileStream(originalPath, FileMode.Open, FileAccess.Read);

            // Stream.Length is a long, and Min keeps the int cast from wrapping. For example, a 3
            // GB file reports 2147483647 rather than a negative value.
            _ContentLength = (int) System.Math.Min(_InputStream.Length, (long)int.MaxValue);
            
        }

        public void SaveAs(string filename)
        {

            // Passing true overwrites any existing file at the destination. The copy reads the
            // original path, so it works whatever the position of InputStream is.
            System.IO.File.Copy(_OriginalFilePath, filename, true);

        }
    }
    
}
