/*
 * Shows one poll answer as a list item and one answer's result as a list item, and defines the
 * argument objects for poll events. PollAnswer works in one of two layouts. In the built-in layout
 * it holds a radio button or check box plus a hidden field. In the template layout it holds a
 * single container filled from the owner's answer template. Its Selected, Text and Value members
 * read and write through those child controls, so children must be created before Value is used.
 * PollResult builds the answer text, a bar and a count string from the owning poll's ResultStyle.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.ComponentModel;
using System.Reflection;

namespace Obout.Ajax.UI.Poll
{
    public class PollAnswer : Obout.Ajax.UI.HtmlControls.OboutLi
    {
        /// <summary>
        /// Must be set before children are created or Selected is read, because every member
        /// consults the owner's AnswerTemplate and VotingMode.
        /// </summary>
        internal Poll _owner;

        public bool Selected
        {
            get
            {
                // The built-in layout keeps the choice in the Checked state of the first child,
                // which is either a radio button or a check box depending on the voting mode.
                if (_owner.AnswerTemplate == null)
                {
                    if (this.Controls[0] is RadioButton)
                        return (this.Controls[0] as RadioButton).Checked;
                    else
                        return (this.Controls[0] as CheckBox).Checked;
                }
                else
                {
                    // The owner's handler runs first and the result is then read from
                    // Item.Selected, so that handler is where a template's selection has to be
                    // copied into the item.
                    _owner.OnGetSelectedItem(this);
                    return this.Item.Selected;
                }

            }
            set
            {

                if (_owner.AnswerTemplate == null)
                {
                    if (this.Controls[0] is RadioButton)
                        (this.Controls[0] as RadioButton).Checked = value;
                    else
                        (this.Controls[0] as CheckBox).Checked = value;
                }
                else
                {
                    this.Item.Selected = value;
                    _owner.OnSetSelectedItem(this);
                }

            }


        }

        internal string Text
        {
            get
            {
                // Text is kept in view state, so it survives a postback even before children
                // exist; an unset value reads as an empty string.
                object o = this.ViewState["Text"];
                if (o != null)
                    return o.ToString();
                else
                    return "";
            }
            set
            {
                ViewState["Text"] = value;
                // Before CreateChildControls runs, only view state changes; afterwards the caption
                // of the first child is updated as well.
                if (this.Controls.Count > 0)
                {
                    if (this.Controls[0] is RadioButton)
                        (this.Controls[0] as RadioButton).Text = value;
                    else
                        (this.Controls[0] as CheckBox).Text = value;

                }
            }
        }

        internal string Value
        {
            get
            {
                // The value lives only in the hidden field at index 1, so this works only in the
                // built-in layout and only after children were created.
                return (this.Controls[1] as HiddenField).Value;
            }
            set
            {
                (this.Controls[1] as HiddenField).Value = value;
            }
        }

        /// <summary>
        /// Supplies the text, value and selection that are copied into the children, so it must be
        /// assigned before CreateChildControls.
        /// </summary>
        public PollItem Item
        {
            get;
            set;
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            if (_owner.AnswerTemplate == null)
            {
                if (_owner.VotingMode == PollVotingMode.SingleAnswer)
                {
                    string assemblyName = "Obout.Interface.OboutRadioButton, obout_Interface";
                    // The radio button type is looked up by its assembly-qualified name; if it
                    // cannot be loaded, the standard RadioButton is used instead.
                    Type oRadioButtonType = Type.GetType(assemblyName);
                    if (oRadioButtonType == null) oRadioButtonType = typeof(RadioButton);

                    var RadioButton = Activator.CreateInstance(oRadioButtonType) as RadioButton;
                    this.Controls.Add(RadioButton);
                    // A group name built from the owner's ID makes all answers of one poll
                    // mutually exclusive; an owner "Poll1" gives the group "Poll1_AnswersGroup".
                    RadioButton.GroupName = _owner.ID + "_AnswersGroup";
                    RadioButton.ID = this.ID + "_Rbtn";
                    // FolderStyle is set by reflection because the concrete type is known only at
                    // run time.
                    if (!String.IsNullOrEmpty(_owner.InterfaceStyleFolder) && oRadioButtonType.GetProperty("FolderStyle", typeof(string)) != null)
                        oRadioButtonType.GetProperty("FolderStyle", typeof(string)).SetValue(RadioButton, _owner.InterfaceStyleFolder + "/OboutRadioButton", null);
                }
                else
                {
                    string assemblyName = "Obout.Interface.OboutCheckBox, obout_Interface";
                    Type oCheckBoxType = Type.GetType(assemblyName);
                    // Multiple-answer mode has no fallback type: if the check box type cannot be
                    // loaded, an exception is thrown.
                    if (oCheckBoxType == null) throw new Exception("Obout.Ajax.UI.Poll: obout_Interface.dll is missed");

                    var CheckBox = Activator.CreateInstance(oCheckBoxType) as CheckBox;
                    this.Controls.Add(CheckBox);
                    CheckBox.ID = this.ID + "_Chk";
                    if (!String.IsNullOrEmpty(_owner.InterfaceStyleFolder))
                        oCheckBoxType.GetProperty("FolderStyle", typeof(string)).SetValue(CheckBox, _owner.InterfaceStyleFolder + "/OboutCheckBox", null);
                }

                // The hidden field is added second, which is the index that Value reads.
                HiddenField Value = new HiddenField();
                this.Controls.Add(Value);
                Value.ID = this.ID + "_Hdn";

                // This runs after both children exist, so the Text, Value and Selected setters
                // reach the controls and not only view state.
                Text = this.Item.Text;
                this.Value = this.Item.Value;
                this.Selected = this.Item.Selected;
            }
            else
            {
                // The template is instantiated into a container that wraps Item, and DataBind
                // resolves the template's binding expressions against that item.
                PollAnswerTemplateContainer container = new PollAnswerTemplateContainer(this.Item);
                this.Controls.Add(container);
                _owner.AnswerTemplate.InstantiateIn(container);
                this.DataBind();
            }
        }


        internal void EnsureChildControlsCreated()
        {
            this.EnsureChildControls();
        }

        public override Control FindControl(string id)
        {
            // In template mode the lookup starts inside the container at index 0, so IDs declared
            // in the template are found directly.
            if (_owner.AnswerTemplate == null)
                return base.FindControl(id);
            else
                return this.Controls[0].FindControl(id);

        }

    }


    /// <summary>
    /// Renders one answer's result as an li element with three blocks: the answer text, a bar
    /// container, and a text block with the count or percentage.
    /// </summary>
    [global::System.ComponentModel.ToolboxItem(false)]
    public class PollResult : System.Web.UI.WebControls.WebControl
    {
        private object _dataItem;
        private Poll _owner;
        
        protected override System.Web.UI.HtmlTextWriterTag TagKey
        {
            get { return System.Web.UI.HtmlTextWriterTag.Li; }
        }

        public object DataItem
        {
            get
            {
                return _dataItem;
            }
            set { _dataItem = value; }
        }

        public PollItem Item
        {
            get;
            set;
        }

        /// <summary>
        /// The owner supplies ResultStyle, which drives every layout choice below.
        /// </summary>
        public PollResult(Poll owner)
        {
            _owner = owner;
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            Obout.Ajax.UI.HtmlControls.OboutDiv percentages = new Obout.Ajax.UI.HtmlControls.OboutDiv();
            this.Controls.Add(percentages);
            percentages.CssClass = "ob_pRAC";
            System.Web.UI.WebControls.Literal lblanswer;

            lblanswer = new Literal();
            percentages.Controls.Add(lblanswer);
            lblanswer.Text = this.Item.Text;

            Obout.Ajax.UI.HtmlControls.OboutDiv votes = new Obout.Ajax.UI.HtmlControls.OboutDiv();

            // For any result type other than HorizontalLines the bar container is still built but
            // hidden, so TextOnly output shows only the text blocks.
            if (_owner.ResultStyle.ResultType != PollResultType.HorizontalLines)
            {
                votes.Visible = false;
            }
            else
            {
                // The italic vote note appears only for horizontal lines when both percentages and
                // votes are shown; 12 votes gives " (12 votes)" next to the answer.
                if (_owner.ResultStyle.DisplayPercentages && _owner.ResultStyle.DisplayVotes)
                {
                    Literal lblvotes = new Literal();
                    percentages.Controls.Add(lblvotes);
                    lblvotes.Text = " <i>(" + this.Item.Votes + " votes)</i>";
                }
            }


            //result li container

            this.Controls.Add(votes);
            votes.CssClass = "ob_pRMRC";

            Obout.Ajax.UI.HtmlControls.OboutDiv mydiv = new Obout.Ajax.UI.HtmlControls.OboutDiv();
            votes.Controls.Add(mydiv);
            mydiv.CssClass = "ob_pRRC";
            // Zero pixels counts as "no height", so the bar keeps its CSS height in that case.
            if (_owner.ResultStyle.HorizontalLinesHeight != Unit.Pixel(0))
            {
                mydiv.Height = _owner.ResultStyle.HorizontalLinesHeight;
            }

            Obout.Ajax.UI.HtmlControls.OboutDiv mydiv2 = new Obout.Ajax.UI.HtmlControls.OboutDiv();
            mydiv.Controls.Add(mydiv2);
            mydiv2.CssClass = "ob_pRRCF";

            // With FillWithEmptySpace, at Percentage 40 the outer track is 100% wide and the inner
            // fill is 40%. Otherwise the outer div itself is 40% wide with a full-width fill, and
            // zero votes add ob_pRRC_Z.
            if (_owner.ResultStyle.FillWithEmptySpace)
            {
                mydiv.Width = Unit.Percentage(100);
                mydiv2.Width = Unit.Percentage(this.Item.Percentage);
            }
            else
            {
                mydiv.Width = Unit.Percentage(this.Item.Percentage);
                mydiv2.Width = Unit.Percentage(100);
                votes.CssClass += " ob_pRMRC_M";

                if (this.Item.Votes == 0)
                {
                    mydiv.CssClass += " ob_pRRC_Z";
                }
            }


            // The count text block starts as a direct child of the result item and may be moved
            // into the bar container below.
            Obout.Ajax.UI.HtmlControls.OboutDiv mydiv1 = new Obout.Ajax.UI.HtmlControls.OboutDiv();
            this.Controls.Add(mydiv1);

            if (_owner.ResultStyle.ResultType == PollResultType.HorizontalLines)
            {
                if (_owner.ResultStyle.HorizontalLinesHeight != Unit.Pixel(0))
                {
                    // Matching line-height to the bar height gives the count text the same height
                    // as the bar.
                    mydiv1.Style["line-height"] = _owner.ResultStyle.HorizontalLinesHeight.ToString();
                }
            }

            Literal lblCount = new Literal();
            mydiv1.Controls.Add(lblCount);
            string resultText = string.Empty;

            if (_owner.ResultStyle.ResultType == PollResultType.HorizontalLines)
            {
                mydiv1.CssClass = "ob_pRTC";
                if (!_owner.ResultStyle.FillWithEmptySpace)
                {
                    if (_owner.ResultStyle.TextAlign == TextAlign.Right)
                    {
                        mydiv1.CssClass += " ob_pRTC_R";
                    }
                    else
                    {
                        mydiv1.CssClass += " ob_pRTC_L";
                        // Left-aligned text is moved into the bar container and offset by the
                        // percentage; 40 gives left:40%, so the text sits where the bar ends.
                        mydiv1.Style["left"] = Unit.Percentage(this.Item.Percentage).ToString();
                        votes.Controls.Add(mydiv1);
                    }
                }
            }
            else if (_owner.ResultStyle.ResultType == PollResultType.TextOnly)
            {
                mydiv1.CssClass = "ob_pRTC_TO";
            }

            // The vote number is printed only when percentages are off. For 12 votes at 40%, votes
            // only gives "12", and percentages alone or together with votes give "40%".
            if (_owner.ResultStyle.DisplayVotes && !_owner.ResultStyle.DisplayPercentages)
            {
                resultText += this.Item.Votes;
            }
            if (_owner.ResultStyle.DisplayPercentages)
                resultText = resultText + this.Item.Percentage + "%";

            lblCount.Text = resultText;
        }

        internal void EnsureChildControlsCreated()
        {
           
            this.EnsureChildControls();
        }
    }



    /// <summary>
    /// Carries either one item or a list of items to a poll event handler.
    /// </summary>
    public class PollItemEventArgs : EventArgs
    {

        bool _handled;

        public PollItemEventArgs(PollItem _item)
        {
            // Handled starts as true with either constructor, so a handler must clear it to report
            // the event as unhandled.
            _handled = true;
            this.Item = _item;
        }
        public PollItemEventArgs(List<PollItem> _items)
        {
            _handled = true;
            this.Items = _items;
        }

        public PollItem Item
        {
            get;
            set;
        }

        public List<PollItem> Items
        {
            get;
            set;
        }

        /// <summary>
        /// Flag to say the event has been handled
        /// </summary>
        public bool Handled
        {

            get { return _handled; }
            set { _handled = value; }
        }
    }

    /// <summary>
    /// Carries the initial voting decision given to the constructor; handlers may overwrite
    /// AllowVoting.
    /// </summary>
    public class PollSecurityCheckingEventArgs : EventArgs
    {
        bool _allowVoting;

        public PollSecurityCheckingEventArgs(bool allowVoting)
        {
            _allowVoting = allowVoting;
        }

        public bool AllowVoting
        {

            get { return _allowVoting; }
            set { _allowVoting = value; }
        }
    }

}
