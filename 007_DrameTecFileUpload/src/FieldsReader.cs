using System.Collections;
using System.Web.UI;
using System.Xml;

namespace DrameTec.FileUpload
{
    /// <summary>
    /// The control's localization file: &lt;fields&gt;&lt;field name="uploaded"&gt;Hochgeladen&lt;/field&gt;...&lt;/fields&gt;,
    /// at a page-relative URL. Without a file (or in design mode) every text is its default.
    /// </summary>
    internal class FieldsReader
    {
        private Hashtable fields = new Hashtable();

        public FieldsReader(Page page, string localizationFile, bool design)
        {
            if (design || localizationFile == null || localizationFile.Length == 0)
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            document.Load(page.MapPath(localizationFile));
            foreach (XmlElement field in document.DocumentElement.SelectNodes("field"))
            {
                fields[field.GetAttribute("name")] = field.InnerText;
            }
        }

        public string Get(string name, string defaultText)
        {
            string text = fields[name] as string;
            return text != null ? text : defaultText;
        }
    }
}
