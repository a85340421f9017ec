/*
 * Renders a block of markup into the full page or, during a callback on a page implementing IAJAX,
 * into a script response that the client function ob_post_updatePanel places into a target
 * element. Server code calls Update or UpdateIn during the request to mark the panel for refresh,
 * and BeforePanelUpdate handlers may veto it. Render later reads the needs_update and
 * update_canceled flags together with RenderMethod and chooses between full markup, a hidden
 * placeholder, an empty callback update or no output at all. The panel owns a content panel and a
 * loading panel, each created lazily with an ID built from the panel's ID plus a suffix. A
 * TypeConverter alongside turns dictionaries or collections into a CallbackCollection and back
 * into arrays, dictionaries or lists.
 */
using System;using System.Collections;using System.Xml;using System.Data;using System.Reflection;using System.ComponentModel;using System.IO;using System.Globalization;using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
namespace DrameTec
{
  /// <summary>
  /// Converts between plain collections and CallbackCollection, keeping keys when the source is a
  /// dictionary.
  /// </summary>
  internal class CallbackCollectionConverter : TypeConverter
  {
    // Returns whether this converter can convert the object to the specified type,
    // using the specified context.
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      // Any ICollection qualifies, dictionaries included; a null source type falls through to the
      // base answer.
      if (sourceType != null && typeof(ICollection).IsAssignableFrom(sourceType))

        return true;

      return base.CanConvertFrom(context, sourceType);

    }



    // Returns whether this converter can convert an object of one type to the type
    // of this converter, using the specified context.


    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {

      // Interfaces are matched by simple name through GetInterface, and arrays are accepted
      // explicitly.
      if (destinationType.GetInterface("IList") != null
                  || destinationType.GetInterface("ICollection") != null
                  || destinationType.GetInterface("IDictionary") != null
                  || destinationType.IsArray)

        return true;

      return base.CanConvertTo(context, destinationType);
    }


    // Converts the given value object to the type of this converter, using the specified context and culture information.

    public override object ConvertFrom(ITypeDescriptorContext context,
    CultureInfo culture, object value)
    {
      // Dictionaries must be tested before the general ICollection branch because every
      // IDictionary is also an ICollection; the constructor flag is true for keyed input and false
      // for plain lists.
      if (value is IDictionary)
      {
        CallbackCollection collection = new CallbackCollection(true);

        IDictionaryEnumerator enumerator =
          ((IDictionary)value).GetEnumerator();

        enumerator.Reset();
        while (enumerator.MoveNext())
        {
          collection.Add(enumerator.Key, enumerator.Value);
        }

        return collection;
      }
      else if (value is ICollection)
      {
        CallbackCollection collection = new CallbackCollection(false);

        IEnumerator enumerator =
          ((ICollection)value).GetEnumerator();
        enumerator.Reset();
        while (enumerator.MoveNext())
        {
          // Plain items are stored with a null key, so only their enumeration order identifies
          // them.
          collection.Add(null, enumerator.Current);
        }

        return collection;
      }

      // Any other value goes to the base converter, which throws NotSupportedException for types
      // it cannot handle.
      return base.ConvertFrom(context, culture, value);
    }


    // Converts the given value object to the specified type, using the specified context and culture information.
    public override object ConvertTo(
    ITypeDescriptorContext context,
    CultureInfo culture,
    object value,
    Type destinationType)
    {
      // The array length comes from Count, and keyed entries are unwrapped to their values; for
      // example, entries a=1 and b=2 converted to int[] give [1, 2].
      if (destinationType.IsArray)
      {
        Array array =
          Array.CreateInstance(destinationType.GetElementType(),
          ((CallbackCollection)value).Count);

        IEnumerator enumerator =
          ((CallbackCollection)value).GetEnumerator();
        enumerator.Reset();
        int index = 0;
        while (enumerator.MoveNext())
        {
          try
          {
            array.SetValue(enumerator.Current is DictionaryEntry ?
            ((DictionaryEntry)enumerator.Current).Value : enumerator.Current, index);
            index++;
          }
          catch (Exception ex)
          {
            // The message names the key in quotes for keyed entries, or else the index, as in
            // "Cannot convert item at index 'a' to Int32."; index is only incremented after a
            // successful SetValue, so it equals the failing position.
            throw new InvalidCastException(
              "Cannot convert item at index " +
              (enumerator.Current is DictionaryEntry ?
              "'" + ((DictionaryEntry)enumerator.Current).Key + "'"
              : index.ToString()) +
              " to " + destinationType.GetElementType().Name + ".", ex);
          }
        }

        return array;
      }
      else if (destinationType == typeof(IDictionary) || destinationType.GetInterface("IDictionary") != null)
      {
        // A parameterless constructor is used when the destination type has one; interfaces have
        // none, so a request for IDictionary itself yields a Hashtable.
        object instance =
          destinationType.GetConstructor(Type.EmptyTypes) != null ?
          destinationType.GetConstructor(Type.EmptyTypes).Invoke(null)
          : new Hashtable();

        // This cast requires CallbackCollection's enumerator to be an IDictionaryEnumerator,
        // otherwise it throws InvalidCastException.
        IDictionaryEnumerator enumerator =
          (IDictionaryEnumerator)((CallbackCollection)value).GetEnumerator();
        enumerator.Reset();
        while (enumerator.MoveNext())
        {
          ((IDictionary)instance).Add(enumerator.Key, enumerator.Value);
        }

        return instance;
      }
      else if (destinationType.GetInterface("IList") != null)
      {
        // Unlike the array branch, items are added exactly as enumerated, without unwrapping
        // DictionaryEntry values.
        object instance =
          destinationType.GetConstructor(Type.EmptyTypes) != null ?
          destinationType.GetConstructor(Type.EmptyTypes).Invoke(null)
          : new ArrayList();


        IEnumerator enumerator =
          ((CallbackCollection)value).GetEnumerator();
        enumerator.Reset();
        while (enumerator.MoveNext())
        {
          ((IList)instance).Add(enumerator.Current);
        }

        return instance;
      }
      else if (destinationType.GetInterface("ICollection") != null)
      {
        // For any other ICollection destination an ArrayList is returned, whatever constructor the
        // destination type offers.
        ICollection instance = new ArrayList();

        IEnumerator enumerator =
          ((CallbackCollection)value).GetEnumerator();
        enumerator.Reset();
        while (enumerator.MoveNext())
        {
          ((ArrayList)instance).Add(enumerator.Current);
        }

        return instance;
      }


      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
  /// <summary>
  /// ParseChildren(true) makes inner markup elements bind to properties such as Content and Loading
  /// rather than becoming child controls.
  /// </summary>
  [
   ToolboxBitmap(typeof(CallbackPanel), "icon_2.bmp"),
   ParseChildren(true),
   PersistChildren(false)]
  public class CallbackPanel : Control
  {
    /// <summary>
    /// Backing delegates for the two events; Update, UpdateIn and Render invoke them directly.
    /// </summary>
    private OnPanelUpdate panelUpdate;
    private OnBeforePanelUpdate beforePanelUpdate;
    public event OnPanelUpdate PanelUpdate
    {
      add
      {
        panelUpdate += value;
      }
      remove
      {
        panelUpdate -= value;
      }
    }

    public event OnBeforePanelUpdate BeforePanelUpdate
    {
      add
      {
        beforePanelUpdate += value;
      }
      remove
      {
        beforePanelUpdate -= value;
      }
    }

    /// <summary>
    /// ID of the client element that receives the callback update; set from ClientID at
    /// construction and replaced by Update or UpdateIn.
    /// </summary>
    private string update_in = "";
    /// <summary>
    /// Set only by Update or UpdateIn; during a callback the panel renders only when this is true.
    /// </summary>
    private bool needs_update = false;
    /// <summary>
    /// Set when a BeforePanelUpdate handler returns false, which makes Render send an empty update
    /// instead of content.
    /// </summary>
    private bool update_canceled = false;
    private bool showLoading = true;
    private CallbackPanelRenderMethod renderMethod = CallbackPanelRenderMethod.Always;
    /// <summary>
    /// Read by the content and loading panels to decide whether to fall back to plain Panel
    /// rendering.
    /// </summary>
    internal bool DesignMode = false;

    public CallbackPanel()
    {
      update_in = this.ClientID;

      if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
        DesignMode = true;
      else
        DesignMode = false;
    }

    #region Properties

    [Description("When should this panel be rendered."),
    DefaultValue(CallbackPanelRenderMethod.Always),
    ]
    public CallbackPanelRenderMethod RenderMethod
    {
      get
      {
        return renderMethod;
      }
      set
      {
        renderMethod = value;
      }
    }

    [Description("If to show or not the loading panel after callback on button postback."),
DefaultValue(true),
]
    public bool ShowLoading
    {
      get
      {
        return showLoading;
      }
      set
      {
        showLoading = value;
      }
    }
    #endregion

    /// <summary>
    /// Converts a failed cast of Page to IAJAX into a general exception with a message; a null Page
    /// is returned as null.
    /// </summary>
    private IAJAX GetContainerPage()
    {
      // IAJAX
      // AJAXPage

      IAJAX ajaxPage = null;
      try
      {
        ajaxPage = (IAJAX)Page;
      }
      catch (InvalidCastException)
      {
        throw new Exception("Your page need to inherit from DrameTec.alriLia class.");
      }
      if (ajaxPage == null)
        ajaxPage = (IAJAX)Page;

      return ajaxPage;
    }

    private bool ShouldRender()
    {

      IAJAX ajaxPage = GetContainerPage();

      // Full page loads render only for Always and OnExplicitRequestAndPageLoad; on callbacks,
      // explicit-request panels are skipped when all panels are being updated, and any panel is
      // skipped unless Update or UpdateIn ran. For example, OnExplicitRequest on a callback with
      // IsUpdateAllPanels false and needs_update true returns true.
      if (!ajaxPage.IsCallback && RenderMethod != CallbackPanelRenderMethod.Always && RenderMethod != CallbackPanelRenderMethod.OnExplicitRequestAndPageLoad)
        return false;
      else
      {
        if (ajaxPage.IsCallback && (RenderMethod == CallbackPanelRenderMethod.OnExplicitRequest || RenderMethod == CallbackPanelRenderMethod.OnExplicitRequestAndPageLoad)
          && ajaxPage.IsUpdateAllPanels)
          return false;

        if (ajaxPage.IsCallback && !needs_update)
          return false;

        return true;

      }
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
    }

    #region Content [control]

    [
     Description("The content of this CallbackPanel."),
     Browsable(false),
     DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
     NotifyParentProperty(true),
     PersistenceMode(PersistenceMode.InnerProperty),
    ]
    public CallbackPanelContent Content
    {
      get
      {
        // Reading the property creates the content panel and adds it to Controls once, so later
        // reads return the same instance.
        if (_content == null)
        {
          _content = new CallbackPanelContent(this);
          Controls.Add(_content);
        }

        return _content;
      }
    }

    private CallbackPanelContent _content;
    #endregion

    #region Loading [control]

    private CallbackPanelLoading _loading;
    [
    Description("The content of this CallbackPanel while the panel is updating."),
    Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    NotifyParentProperty(true),
    PersistenceMode(PersistenceMode.InnerProperty),
    ]
    public CallbackPanelLoading Loading
    {
      get
      {
        // Created and added to Controls on first read, in the same way as Content.
        if (_loading == null)
        {
          _loading = new DrameTec.CallbackPanelLoading(this);
          Controls.Add(_loading);
        }
        return _loading;
      }
    }
    #endregion

    /// <summary>
    /// Kept in ViewState and written as the wrapper's onunload attribute; an unset value reads as
    /// an empty string.
    /// </summary>
    public string ClientOnUnload
    {
      get
      {
        if (ViewState["ClientOnUnload"] == null)
          return "";
        else
          return ViewState["ClientOnUnload"].ToString();
      }
      set
      {
        ViewState["ClientOnUnload"] = value;
      }

    }

    /// <summary>
    /// the control should be rendered like this
    /// </summary>
    private void RenderEmptyControl(HtmlTextWriter writer)
    {
      // Builds the hidden placeholder in a separate writer and then emits it together with the
      // client registration script.
      System.IO.StringWriter s = new System.IO.StringWriter();
      HtmlTextWriter w = new HtmlTextWriter(s);


      w.Write("<div id=\"" + this.ID + "\"" + (RenderMethod == CallbackPanelRenderMethod.OnExplicitRequest ? " RenderWithAll=\"false\"" : "") + ">");

      // The display:none entry stays in Content's style, so a default loading panel created next
      // copies it as well.
      Content.Style.Add("display", "none");
      Content.RenderEmpty(w);

      // to avoid error on page load
      if (_loading == null)
      {
        // Without a declared loading panel, a default one is created whose style keys are copied
        // from Content, lowercased and trimmed.
        _loading = new DrameTec.CallbackPanelLoading_Default(this);
        Controls.Add(_loading);

        foreach (object obj in Content.Style.Keys)
        {
          _loading.Style[obj.ToString().ToLower().Trim()] = Content.Style[obj.ToString()];
        }
      }

      Loading.RenderControl(w);

      w.Write("</div>");

      w.Flush();

      writer.Write(s.ToString());
      writer.Write("<script language=\"javascript\">ob_post.RegisterPanel(\"" + this.ID + "\");</script>");

    }

    /// <summary>
    /// Walks the tree depth first, registering each child's UniqueID, ID and ClientID after its
    /// descendants; the parent's IDs are registered once per child.
    /// </summary>
    private void RegisterForEventValidation(Control ctrl)
    {
      foreach (Control child in ctrl.Controls)
      {
        RegisterForEventValidation(child);
        Page.ClientScript.RegisterForEventValidation(child.UniqueID);
        Page.ClientScript.RegisterForEventValidation(child.ID);
        Page.ClientScript.RegisterForEventValidation(child.ClientID);
        Page.ClientScript.RegisterForEventValidation(ctrl.UniqueID);
        Page.ClientScript.RegisterForEventValidation(ctrl.ID);
        Page.ClientScript.RegisterForEventValidation(ctrl.ClientID);
      }
    }

    /// <summary>
    /// this can be rendered as innerContent or like a full control
    /// </summary>
    /// <param name="writer"></param>
    protected override void Render(HtmlTextWriter writer)
    {
      RegisterForEventValidation(this);
      if (DesignMode)
      {
        base.Render(writer);
        return;
      }

      // An ID is required because the wrapper div, the child IDs and the RegisterPanel script are
      // all built from it.
      if (string.IsNullOrEmpty(ID) && !DesignMode)
        throw new Exception("The ID cannot be null.");

      if (!(Page is alriLia))
        throw new Exception("CallbackPanel can only be placed inside an Obout AJAX page. Make sure your page inherits alriLia.");

      IAJAX ajaxPage = GetContainerPage();

      // On a full page load with any method other than Always or OnExplicitRequestAndPageLoad only
      // the placeholder is written, and ShouldRender then returns false for the same case, so
      // Render stops there.
      if (RenderMethod != CallbackPanelRenderMethod.OnExplicitRequestAndPageLoad)
        if (!ajaxPage.IsCallback && RenderMethod != CallbackPanelRenderMethod.Always)
        {
          RenderEmptyControl(writer);
        }

      if (!ShouldRender())
        return;

      // A vetoed update still answers the callback, with an empty pair and false flags to
      // ob_post_updatePanel.
      if (update_canceled)
      {
        // send an empty update

        ScriptResponse scriptReponse = ajaxPage.GetNewScriptResponse(false);


        scriptReponse.WriteResponse(new object[] { "", "" });

        scriptReponse.WriteScript("ob_post_updatePanel(response.content,\"" + update_in + "\",false,false,req_id)");

      }
      else
      {
        System.IO.StringWriter stringWriter = new System.IO.StringWriter();
        HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter);
        if (!ajaxPage.IsCallback)
        {

          // The wrapper div is written only on full page loads; a callback sends only the
          // content's inner markup.
          htmlWriter.Write("<div " + (RenderMethod == CallbackPanelRenderMethod.OnExplicitRequestAndPageLoad ? " RenderWithAll=\"false\"" : "") + (" id=\"" + this.ID + "\" ShowLoading=\"" + (this.ShowLoading ? "true" : "false") + "\"" + (this.ClientOnUnload.Length > 0 ? " onunload=\"" + this.ClientOnUnload + "\"" : "") + ">"));

        }


        Content.RenderControl(htmlWriter);


        // to avoid error when page is just loaded.
        if (!ajaxPage.IsCallback)
        {
          // Same default loading panel creation as in RenderEmptyControl, needed because the
          // wrapper always includes a loading element.
          if (_loading == null)
          {
            _loading = new DrameTec.CallbackPanelLoading_Default(this);
            Controls.Add(_loading);

            foreach (object obj in Content.Style.Keys)
            {
              _loading.Style[obj.ToString().ToLower().Trim()] = Content.Style[obj.ToString()];
            }
          }


          Loading.RenderControl(htmlWriter);

          htmlWriter.Write("</div>");
        }

        htmlWriter.Flush();

        string response = stringWriter.ToString();
        if (ajaxPage.IsCallback)
        {
          // Line breaks and tabs are stripped before parsing; for example "<p>\r\n\tHi</p>"
          // becomes "<p>Hi</p>".
          response = response.Replace("\r\n", "").Replace("\t", "").Replace("\r", "").Replace("\n", "");

          object collection = ajaxPage.parseForElements(response, true, true);


          ScriptResponse scriptReponse = ajaxPage.GetNewScriptResponse(false);

          scriptReponse.WriteResponse(collection);

          // The client inserts the parsed content into the element named by update_in.
          scriptReponse.WriteScript("ob_post_updatePanel(response.content,\"" + update_in + "\",true,true,req_id)");

          // PanelUpdate fires only after a callback response has been written.
          if (needs_update)
          {
            if (panelUpdate != null)
              panelUpdate(this.ID, this.update_in);
          }

        }
        else
        {
          // On a full page load the markup goes straight to the page, followed by the client
          // registration script.
          writer.Write(response);
          writer.Write("<script language=\"javascript\">ob_post.RegisterPanel(\"" + this.ID + "\");</script>");
        }

      }
    }



    #region Module Version Info

    /// <summary>
    /// Version of the component. To be used for support.
    /// </summary>
    [Browsable(false)]
    public string ComponentVersion
    {
      get
      {
        // The version comes from the hosting alriLia page; on any other page an HTML fallback text
        // is returned.
        if (Page is DrameTec.alriLia)
        {
          DrameTec.alriLia page = (DrameTec.alriLia)Page;
          return page.ComponentVersion;
        }
        else
        {
          return "<br />(Not inside an OboutPage)";
        }
      }
    }
    #endregion

    /// <summary>
    /// Targets the panel's own ID; needs_update is set even when a handler vetoes, so Render still
    /// sends the empty update, and it only takes effect when called before Render.
    /// </summary>
    public void Update()
    {
      update_in = this.ID;
      if (beforePanelUpdate != null)
      {
        if (!beforePanelUpdate(this.ID, this.update_in))
          update_canceled = true;
      }

      needs_update = true;

    }
    /// <summary>
    /// Same as Update, except that the content is delivered into the element given by containerID.
    /// </summary>
    public void UpdateIn(string containerID)
    {
      update_in = containerID;

      if (beforePanelUpdate != null)
      {
        if (!beforePanelUpdate(this.ID, this.update_in))
          update_canceled = true;
      }
      needs_update = true;

    }
  }

  /// <summary>
  /// Holds the panel's inner markup and renders it with or without a wrapper div, depending on
  /// whether the request is a callback.
  /// </summary>
  public class CallbackPanelContent : System.Web.UI.WebControls.Panel
  {
    private CallbackPanel container;
    public CallbackPanelContent(CallbackPanel container)
    {
      if (container == null)
        throw new Exception("Control cannot be placed inside a null CallbackPanel.");
      this.container = container;
    }

    protected override void Render(HtmlTextWriter writer)
    {
      if (container.DesignMode)
      {
        base.Render(writer);
        return;
      }

      if (!(container.Page is alriLia))
        throw new Exception("CallbackPanel can only be placed inside an Obout AJAX page. Make sure your page inherits alriLia.");

      IAJAX ajaxPage = GetContainerPage();

      // The ID is rebuilt at each render; for example, a container with ID Panel1 gives
      // Panel1_Content, and an empty ID falls back to ClientID.
      this.ID = ((container.ID != null && !container.ID.Equals(string.Empty)) ? container.ID : container.ClientID) + "_Content";

      // Callbacks get only the inner contents; WebControl keeps Style in Attributes.CssStyle, so
      // Attributes.Render also writes the style entries.
      if (ajaxPage.IsCallback)
        this.RenderContents(writer);
      else
      {
        writer.Write("<div ");
        this.Attributes.Add("id", this.ID);
        this.Attributes.Render(writer);
        writer.Write(">");
        base.RenderContents(writer);
        writer.Write("</div>");
      }
    }

    /// <summary>
    /// A failed cast is swallowed here, unlike in CallbackPanel, so the second cast is what raises
    /// it.
    /// </summary>
    private IAJAX GetContainerPage()
    {

      IAJAX ajaxPage = null;
      try
      {
        ajaxPage = (IAJAX)container.Page;
      }
      catch (InvalidCastException)
      {
      }
      if (ajaxPage == null)
        ajaxPage = (IAJAX)container.Page;

      return ajaxPage;
    }

    /// <summary>
    /// Writes an empty div carrying the content ID and attributes, such as the display:none set by
    /// the placeholder.
    /// </summary>
    internal void RenderEmpty(HtmlTextWriter writer)
    {
      if (container.DesignMode)
      {
        base.Render(writer);
        return;
      }
      if (!(container.Page is alriLia) && !container.DesignMode)
        throw new Exception("CallbackPanelLoading can only be placed inside a CallbackPanel.");

      this.ID = ((container.ID != null && !container.ID.Equals(string.Empty)) ? container.ID : container.ClientID) + "_Content";

      writer.Write("<div ");
      this.Attributes.Add("id", this.ID);
      this.Attributes.Render(writer);
      writer.Write(">");
      writer.Write("</div>");


    }

  }

  /// <summary>
  /// Holds markup for the updating state, always emitted hidden on full page loads and omitted from
  /// callbacks.
  /// </summary>
  public class CallbackPanelLoading : System.Web.UI.WebControls.Panel
  {
    private CallbackPanel container;

    public CallbackPanelLoading(CallbackPanel container)
    {

      if (container == null)
        throw new Exception("Control cannot be placed inside a null CallbackPanel.");
      this.container = container;
    }

    protected override void Render(HtmlTextWriter writer)
    {
      if (container.DesignMode)
      {
        base.Render(writer);
        return;
      }
      if (!(container.Page is alriLia))
        throw new Exception("CallbackPanel can only be placed inside an Obout AJAX page. Make sure your page inherits alriLia.");

      IAJAX ajaxPage = GetContainerPage();

      // The display:none entry is added before rendering, so the element always starts hidden.
      this.Style.Add("display", "none");

      this.ID = ((container.ID != null && !container.ID.Equals(string.Empty)) ? container.ID : container.ClientID) + "_Loading";
      // During callbacks nothing is written, because the loading element already exists in the
      // page.
      if (!ajaxPage.IsCallback)
      {
        writer.Write("<div ");
        this.Attributes.Add("id", this.ID);
        this.Attributes.Render(writer);
        writer.Write(">");
        base.RenderContents(writer);
        writer.Write("</div>");
      }

    }

    private IAJAX GetContainerPage()
    {

      IAJAX ajaxPage = null;
      try
      {
        ajaxPage = (IAJAX)container.Page;
      }
      catch (InvalidCastException)
      {
      }
      if (ajaxPage == null)
        ajaxPage = (IAJAX)container.Page;

      return ajaxPage;
    }
  }

  /// <summary>
  /// Fallback loading panel created at render time when no Loading markup was declared.
  /// </summary>
  internal class CallbackPanelLoading_Default : CallbackPanelLoading
  {
    private CallbackPanel container;

    public CallbackPanelLoading_Default(CallbackPanel container)
      : base(container)
    {
      this.container = container;

    }

    protected override void Render(HtmlTextWriter writer)
    {
      this.ID = ((container.ID != null && !container.ID.Equals(string.Empty)) ? container.ID : container.ClientID) + "_Loading";

      // These styles override values copied from the content panel, so the element is always
      // hidden, unpadded and clipped.
      this.Style["overflow"] = "hidden";
      this.Style["padding"] = "0px";
      this.Style["display"] = "none";

      // The table is stretched to 100% only in dimensions where a width or height style was copied
      // in with a non-empty value.
      this.Controls.Add(new LiteralControl("<table cellpadding=0 cellspacing=0 style=\"font: 10px Verdana;\"" + (this.Style["width"] != null && this.Style["width"].Length > 0 ? " width=\"100%\"" : "") + (this.Style["height"] != null && this.Style["height"].Length > 0 ? " height=\"100%\"" : "") + "><tr><td align=\"center\">Loading...</td></tr></table>"));

      writer.Write("<div ");
      this.Attributes.Add("id", this.ID);
      this.Attributes.Render(writer);
      writer.Write(">");
      base.RenderContents(writer);
      writer.Write("</div>");



    }
  }
}
