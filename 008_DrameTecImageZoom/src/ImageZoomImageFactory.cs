/*
 * Serves one image per request, driven by a single Base64-encoded query parameter. Drow decodes it
 * into positional settings, loads the source into obImage from an http URL, a server file or bytes
 * in the application cache, then takes one of four routes: watermark at original size, stream the
 * file unchanged, return a previously written disk copy, or resize to JPEG and save that copy.
 * SetCachePath has to run before the disk-copy check because it fills _cachedPath, which otherwise
 * stays empty so File.Exists fails. OutputCacheResponse adds public caching headers on the
 * cache-hit and resize routes.
 */
using System;
using System.Web.Caching;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Net;
using System.Web;
using System.Collections.Generic;
using System.Web.SessionState;
using DrameTec.ImageZoom.Encryption;
using DrameTec.ImageZoom.ImageFactory;

namespace DrameTec.ImageZoom
{
	internal class ImageZoomImageFactory
	{
		#region Members and constructor

        private string _imagePath = string.Empty;
        private string _imageDir = string.Empty;
        /// <summary>
        /// Built by SetCachePath only when disk caching is on; while empty, the File.Exists check
        /// in Drow is false and the resize route runs.
        /// </summary>
        private string _cachedPath = string.Empty;
        private string _virtualPath = string.Empty;
        private string _customCacheFolder = string.Empty;
        private bool _isBig = false;
        private string[] _paramList = null;
        private string _waterMarkText = "";
        private bool _isStream = false;
        private string iImageUrl="";
        private string _cacheKey = "";

        private int _width;
        private int _height;
        private string[] _imageName;
        private bool _enableDiskCaching;

        public string IImageUrl
        {
            get { return iImageUrl; }
            set { iImageUrl = value; }
        }

        /// <summary>
        /// Working bitmap for the request; each route disposes it before ending the response.
        /// </summary>
        private System.Drawing.Bitmap obImage = null;
        private System.Web.HttpContext izhttpContext;
        public System.Web.HttpContext IzhttpContext
        {
            get { return izhttpContext; }
            set { izhttpContext = value; }
        }
		#endregion


		#region InternalFunctions

        internal void Drow()
        {
            // Without the parameter nothing can be decoded, so the request is ended at once.
            if (IzhttpContext.Request.Params["oboutizf"] == null)
            {
                IzhttpContext.Response.End();
            }
            try
            {
                _virtualPath = IzhttpContext.Request.Params["oboutizf"];
                // Settings are read by position, not by key, and only the text after the first '='
                // of each pair is kept. For example, a second pair of 100 and a third of 200 give
                // _height 100 and _width 200. Any exception here is swallowed, so fields not yet
                // reached keep their initial values.
                string stringurl = Encryption.Encryption.Base64Decode(_virtualPath);
                _paramList = stringurl.Split('&');
                string ThumbnailPath = _paramList[0].Split('=')[1];
                _virtualPath = ThumbnailPath;
                // The last segment is the file name, reused to name the disk copy.
                _imageName = ThumbnailPath.Split('/');
                if (ThumbnailPath.StartsWith("http://"))
                {
                    _imagePath = ThumbnailPath;
                }
                else
                {
                    _imagePath = IzhttpContext.Server.MapPath(ThumbnailPath);
                }

                _height = int.Parse(_paramList[1].Split('=')[1]);
                _width = int.Parse(_paramList[2].Split('=')[1]);
                _enableDiskCaching = Convert.ToBoolean(_paramList[3].Split('=')[1]);
                _isBig = Convert.ToBoolean(_paramList[4].Split('=')[1]);
                _waterMarkText = _paramList[5].Split('=')[1];
                _customCacheFolder = _paramList[6].Split('=')[1];
                _cacheKey = _paramList[7].Split('=')[1];
                _isStream = Convert.ToBoolean(_paramList[8].Split('=')[1]);
            }
            catch (Exception ex)
            {
            }

            this.IzhttpContext.Response.Clear();

            if (!string.IsNullOrEmpty(_imagePath))//if there is an image path
            {
                this.IzhttpContext.Response.ContentType = GetContentType(_imagePath);
                if (_imagePath.StartsWith("http://"))//if we have an external URL
                {
                    using (WebClient webClient = new WebClient())
                    using (Stream imageStream = webClient.OpenRead(_imagePath))
                    using (Bitmap loaded = new Bitmap(imageStream))
                    {
                        // Copying into a new Bitmap lets the source stream or file be released
                        // when the using blocks end, since a Bitmap built from a file or stream
                        // keeps it in use.
                        obImage = new Bitmap(loaded);
                    }
                }
                else//else it's on the server
                {
                    using (Bitmap loaded = new Bitmap(_imagePath))
                    {
                        obImage = new Bitmap(loaded);
                    }
                }
            }
            else //if not we search for an stream
            {
                if (_isStream)//if stream
                {
                    IzhttpContext.Response.ContentType = "image/jpeg";
                    // The bytes are expected in the application cache under _cacheKey and are
                    // removed after decoding, so each key serves a single request.
                    byte[] imageBytes = IzhttpContext.Cache[_cacheKey] as byte[];
                    if (imageBytes == null)
                        IzhttpContext.Response.End();
                    MemoryStream ms = new MemoryStream(imageBytes);
                    obImage = new Bitmap(ms);
                    IzhttpContext.Cache.Remove(_cacheKey);
                }
            }



            //if only watermark text is declared without resize
            if (!string.IsNullOrEmpty(_waterMarkText)&&_width==0)
            {
                // A width of 0 with watermark text means watermark the image at its original size.
                // For a cache-stream source _imagePath is empty, so GetImageFormat falls back to
                // JPEG.
                ImageFactory.ImageZoomWaterMark watermark = new ImageZoomWaterMark(obImage, _waterMarkText);
                watermark.AddWatermark();
                Bitmap image = watermark.Image;
                image.Save(this.IzhttpContext.Response.OutputStream, GetImageFormat(_imagePath));
                image.Dispose();
                if (obImage != null) obImage.Dispose();
                IzhttpContext.Response.End();
            }

            if (_enableDiskCaching)
            {
                // Must precede the File.Exists check below, which reads _cachedPath.
                SetCachePath();
            }            
            
            
            //if no height and width present then stream the file directly
            #region streamingfiledirectly
            if (_width <= 0 && _height <= 0)
            {
                // With no positive height or width, the file at _imagePath is sent as-is and no
                // disk copy is made.
                IzhttpContext.Response.Clear();
                IzhttpContext.Response.ContentType = GetContentType(_imagePath);
                IzhttpContext.Response.WriteFile(_imagePath);
                if (obImage != null) obImage.Dispose();
                IzhttpContext.Response.End();
            }
            #endregion

            #region cache
            // check cache first
            if (File.Exists(_cachedPath))
            {
                IzhttpContext.Response.Clear();
                // On a cache hit, Last-Modified comes from the cached file's write time.
                OutputCacheResponse(this.IzhttpContext, File.GetLastWriteTime(_cachedPath));
                IzhttpContext.Response.ContentType = "image/jpeg";
                IzhttpContext.Response.WriteFile(_cachedPath);
                if (obImage != null) obImage.Dispose();
                IzhttpContext.Response.End();
            }
            #endregion

            #region generate image
            try
            {
                // Output is always JPEG, whatever the source format.
                MemoryStream ms = null;
                if (string.IsNullOrEmpty(_waterMarkText))
                    ms = new ImageZoomResize().GetResizedImage(obImage, _width, _height, System.Drawing.Imaging.ImageFormat.Jpeg);
                else
                    ms = new ImageZoomResize().GetResizedImageWithWaterMark(obImage, _width, _height, System.Drawing.Imaging.ImageFormat.Jpeg, _waterMarkText);
                IzhttpContext.Response.ContentType = "image/jpeg";
                // The response is written before the disk copy is attempted, so a failure while
                // saving the copy is caught below after the image has already been sent.
                ms.WriteTo(IzhttpContext.Response.OutputStream);
                if (!_imagePath.StartsWith("http://"))
                {
                    // Remote sources have no local write time, so they get no caching headers.
                    OutputCacheResponse(this.IzhttpContext, File.GetLastWriteTime(_imagePath));
                }

                // CreateNew throws if the file already exists or the IZ_cache folder is absent;
                // the catch below absorbs either case.
                using (FileStream imgStream = new FileStream(this._cachedPath, FileMode.CreateNew))
                {
                    ms.WriteTo(imgStream);
               }

                ms.Dispose();
            }
            catch (Exception e)
            {
                if (e.Message != null)
                {
                    e = null;
                }
            }
            #endregion generate image

            if (obImage != null) obImage.Dispose();
            IzhttpContext.Response.End();
        }

        /// <summary>
        /// The disk copy sits in an IZ_cache subfolder of the custom folder or of the image's own
        /// virtual folder. Because of string concatenation, width 200, height 100 and name a.jpg
        /// give "IZ_cache/200100a.jpg", while the Path.Combine branch adds the integers first and
        /// gives "300a.jpg".
        /// </summary>
        private void SetCachePath()
        {
            try
            {
                if (_customCacheFolder != String.Empty)
                {
                    _imageDir = _customCacheFolder;
                }
                else
                {
                    //this is the case where _customCacheFolder is not set
                    if (_virtualPath != null)
                        _imageDir = _virtualPath.Substring(0, _virtualPath.LastIndexOf('/'));
                }

                if (_imageDir != null)
                {
                    _cachedPath = IzhttpContext.Server.MapPath(_imageDir + "/IZ_cache/" + _width + _height + _imageName[_imageName.Length - 1]);
                }
                else if (System.Web.HttpRuntime.CodegenDir != null)
                    _cachedPath = Path.Combine(System.Web.HttpRuntime.CodegenDir, _width + _height + _imageName[_imageName.Length - 1]);
            }
            catch (Exception ex)
            {
                if (ex != null)
                    ex=null;
            }
        }

		#endregion


        #region image stream

        /// <summary>
        /// Matching is case-sensitive and exact, so ".JPG" or ".jpeg" return an empty content type.
        /// </summary>
        internal static string GetContentType(string path)
        {
            string extension = Path.GetExtension(path);
            switch (extension)
            {
                case ".bmp":
                    return "Image/bmp";
                case ".gif":
                    return "Image/gif";
                case ".jpg":
                    return "Image/jpeg";
                case ".png":
                    return "Image/png";
                default:
                    return "";
            }
        }




        /// <summary>
        /// Unknown or missing extensions fall back to JPEG, matching the format the resize route
        /// writes.
        /// </summary>
        internal static ImageFormat GetImageFormat(string path)
        {
            string extension = Path.GetExtension(path);
            switch (extension)
            {
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".gif":
                    return ImageFormat.Gif;
                case ".jpg":
                    return ImageFormat.Jpeg;
                case ".png":
                    return ImageFormat.Png;
                default:
                    return ImageFormat.Jpeg;
            }
        }
        #endregion



        /// <summary>
        /// Marks the response publicly cacheable for 30 days, varied by the encoded parameter and
        /// by h and w. ValidUntilExpires makes the server output cache ignore client Cache-Control
        /// headers that would otherwise invalidate the cached entry.
        /// </summary>
        private static void OutputCacheResponse(HttpContext context, DateTime lastModified)
        {

            HttpCachePolicy policy = context.Response.Cache;


            policy.SetCacheability(HttpCacheability.Public);//Public
            policy.VaryByParams["oboutizf"] = true;
            policy.VaryByParams["h"] = true;
            policy.VaryByParams["w"] = true;
            policy.SetOmitVaryStar(true);
            policy.SetExpires(DateTime.Now + TimeSpan.FromDays(30));
            policy.SetValidUntilExpires(true);
            policy.SetLastModified(lastModified);
        }
    }
}
