using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obout.Interface;
using Obout.Ajax.UI.HtmlControls;

namespace Obout.ListBox
{
    [ToolboxItem(false)]
    public class ListBoxItem : OboutLi
    {
        #region Private members

        private object _dataItem;

        /// <summary>
        /// The Literal that displays the Text of the item
        /// </summary>
        private Literal _textContainer;

        /// <summary>
        /// The Literal that displays the Value of the item
        /// </summary>
        private Literal _valueContainer;

        /// <summary>
        /// The image to be displayed before the text
        /// </summary>
        private Image _image;

        /// <summary>
        /// Current ListBox
        /// </summary>
        internal ListBox _owner;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ListBoxItem class
        /// </summary>
        public ListBoxItem()
            : base()
        {

        }

        /// <summary>
        /// Initializes a new instance of the ListBoxItem class, using the specified text and value.
        /// </summary>
        /// <param name="text">The text of the item</param>
        public ListBoxItem(string text)
            : base()
        {
            this.Text = text;
            this.Value = text;
        }

        /// <summary>
        /// Initializes a new instance of the ListBoxItem class, using the specified text and value.
        /// </summary>
        /// <param name="text">The text of the item</param>
        /// <param name="value">The value of the item</param>
        public ListBoxItem(string text, string value)
            : base()
        {
            this.Text = text;
            this.Value = value;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets/sets the data item
        /// </summary>
        public object DataItem
        {
            get
            {
                return this._dataItem;
            }
            set
            {
                this._dataItem = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the url for the image to be displayed
        /// for the item.
        /// </summary>
        [Description("Gets or sets a value indicating the url for the image to be displayed for the item.")]
        [DefaultValue("")]
        [Bindable(true)]
        public string ImageUrl
        {
            get
            {
                object o = this.ViewState["ImageUrl"];
                if (o != null)
                    return (string)o;

                return "";
            }
            set
            {
                this.ViewState["ImageUrl"] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the text of the item.
        /// </summary>
        [DefaultValue("")]
        [Bindable(true)]
        [Description("Gets or sets a value indicating the text of the item.")]
        public string Text
        {
            get
            {
                object o = this.ViewState["Text"];
                if (o != null)
                    return (string)o;

                return "";

            }
            set
            {
                this.ViewState["Text"] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the value of the item.
        /// </summary>
        [DefaultValue("")]
        [Description("Gets or sets a value indicating the value of the item.")]
        [Bindable(true)]
        public string Value
        {
            get
            {
                object o = this.ViewState["Value"];
                if (o != null)
                    return (string)o;

                return this.Text;
            }
            set
            {
                this.ViewState["Value"] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the current item is selected
        /// </summary>
        [DefaultValue(false)]
        [Description("Gets or sets a value indicating whether the current item is selected.")]
        [Bindable(true)]
        public bool Selected
        {
            get
            {
                object o = this.ViewState["Selected"];
                if (o != null)
                    return (bool)o;

                return false;

            }
            set
            {
                this.ViewState["Selected"] = value;
            }
        }

        #endregion

        /// <summary>
        /// Creates the hierarchy for a ListBoxItem
        /// </summary>
        internal void CreateControlHierarchy()
        {
            #region Create the hierarchy

            this._textContainer = new Literal();

            if (this.Enabled == false)
                CssClass = "id";

            if (_owner.ItemTemplate == null)
            {
                OboutB wrapper = new OboutB();
                Controls.Add(wrapper);

                if (string.IsNullOrEmpty(this.ImageUrl) == false)
                {
                    this._image = new Image();
                    wrapper.Controls.Add(_image);
                }

                wrapper.Controls.Add(this._textContainer);
            }
            else
            {
                OboutSpan wrapper = new OboutSpan();
                Controls.Add(wrapper);

                wrapper.Controls.Add(this._textContainer);

                ListBoxItemTemlateContainer c = new ListBoxItemTemlateContainer(this);
                Controls.Add(c);

                _owner.ItemTemplate.InstantiateIn(c);

            }

            OboutI i = new OboutI();
            Controls.Add(i);

            this._valueContainer = new Literal();
            i.Controls.Add(this._valueContainer);

            #endregion
        }

        /// <summary>
        /// Binds the control hierarchy
        /// </summary>
        internal void BindControlHierarchy()
        {
            // you need to set manually the text
            this._textContainer.Text = OboutEncoder.HtmlEncode(this.Text);
            this._valueContainer.Text = OboutEncoder.HtmlEncode(this.Value);

            if (string.IsNullOrEmpty(this.ImageUrl) == false)
            {
                if (this._image == null)
                {
                    this._image = new Image();
                    this.Controls[0].Controls.AddAt(0, _image);
                }

                this._image.ImageUrl = this.ImageUrl;
            }

            DataBind();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            OboutHtmlTextWriter w = new OboutHtmlTextWriter(writer.InnerWriter, "");

            base.Render(w);
        }

        protected internal virtual void RenderToWriter(HtmlTextWriter writer)
        {
            if (Controls.Count == 0)
                CreateControlHierarchy();
            BindControlHierarchy();

            OboutHtmlTextWriter w = new OboutHtmlTextWriter(writer.InnerWriter, "");

            base.Render(w);
        }

        public override Control FindControl(string id)
        {
            if (this._owner == null || this._owner.ItemTemplate == null)
            {
                return base.FindControl(id);
            }
            else
            {
                return Controls[1].FindControl(id);
            }
        }
    }
}
