/*
 * Holds the images a folder tree uses: one URL for ordinary folders, one for root folders, and a
 * list of LeafImage entries that map file extensions to images. Every member is an inner markup
 * property that notifies its parent when it changes, and both URLs default to empty strings.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.ObjectModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    [TypeConverter(typeof(OboutInnerPropertyConverter))]
    [PersistChildren(false), ParseChildren(true)]
    public class TreeFeatures
    {
        #region folder image url
        private string _FolderImageUrl = "";
		[Category("Appearance")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Description("Image URL for the folders (not root)")]
        public string FolderImageUrl
        {
            get
            {
                return _FolderImageUrl;
            }
            set
            {
                _FolderImageUrl = value;
            }
        }
        #endregion
        #region root folder image url
        private string _RootImageUrl = "";
        [DefaultValue("")]
        [Description("Image URL for the root folders")]
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        public string RootImageUrl
        {
            get
            {
                return _RootImageUrl;
            }
            set
            {
                _RootImageUrl = value;
            }
        }
        #endregion

        // leaf images
        private Collection<LeafImage> _LeafImages;
        /// <summary>
        /// Read-only and created on first access, so callers never get null and markup parsing or
        /// the designer fills the same instance instead of replacing it; the type converter governs
        /// how the list is written as text.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Collection of LeafImage instances.")]
        [Bindable(true)]
        [TypeConverter(typeof(LeafImagesCollectionTypeConverter))]
        public Collection<LeafImage> LeafImages
        {
            get
            {
                if (_LeafImages == null)
                {
                    _LeafImages = new Collection<LeafImage>();
                }
                return _LeafImages;
            }
        }
    }
}
