/*
 * Gives the file uploader its own localization reader type, which adds no members and passes the
 * page straight to the base LocalizationReader constructor.
 */
using System.Web;
using System.Web.Security;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;

namespace Obout.Ajax.UI.FileUploader
{
    public class FileUploaderLocalizationReader:LocalizationReader
    {
        public FileUploaderLocalizationReader(System.Web.UI.Page page):base(page)
        {
           
        }
    }
}
