using System;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing.Design;

namespace Obout.Ajax.UI.Poll
{
    /// <summary>
    /// Specifies the style for the Poll results panel.
    /// </summary>
    public class PollResultStyle : Style
    {
        [NonSerialized]
        private Poll _owner;

        public PollResultStyle(Poll owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the number of votes for each answer should be displayed in the result.
        /// </summary>
        [Category("Results Style")]
        [DefaultValue(false)]
        [Description("Gets or sets a value indicating whether the number of votes for each answer should be displayed in the result.")]
        [Bindable(true)]
        public bool DisplayVotes
        {
            get
            {
                return GetPropertyValue<bool>("DisplayVotes", false);
            }
            set
            {
                if (value != DisplayVotes)
                {
                    _owner.NotifyStructuralChanges(PollMode.Results);
                }

                SetPropertyValue<bool>("DisplayVotes", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the percentage for each answer should be displayed in the result.
        /// </summary>
        [
        Category("Results Style"),
        DefaultValue(true),
        Description("Gets or sets a value indicating whether the percentage for each answer should be displayed in the result."),
        Bindable(true)
        ]
        public bool DisplayPercentages
        {
            get
            {
                return GetPropertyValue<bool>("DisplayPercentages", true);
            }
            set
            {
                if (value != DisplayPercentages)
                {
                    _owner.NotifyStructuralChanges(PollMode.Results);
                }

                SetPropertyValue<bool>("DisplayPercentages", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the result should be filled with empty space.
        /// </summary>
        [
        Category("Results Style"),
        DefaultValue(true),
        Description("Gets or sets a value indicating whether the result should be filled with empty space."),
        Bindable(true)
        ]
        public bool FillWithEmptySpace
        {
            get
            {
                return GetPropertyValue<bool>("FillWithEmptySpace", true);
            }
            set
            {
                if (value != FillWithEmptySpace)
                {
                    _owner.NotifyStructuralChanges(PollMode.Results);
                }                

                SetPropertyValue<bool>("FillWithEmptySpace", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the height of the horizontal lines.
        /// </summary>
        [
        Category("Results Style"),
        DefaultValue(typeof(Unit), "0px"),
        Description("Gets or sets a value indicating the height of the horizontal lines."),
        Bindable(true)
        ]
        public Unit HorizontalLinesHeight
        {
            get
            {
                return GetPropertyValue<Unit>("HorizontalLinesHeight", Unit.Pixel(0));
            }
            set
            {
                if (value != HorizontalLinesHeight)
                {
                    _owner.NotifyStructuralChanges(PollMode.Results);
                }

                SetPropertyValue<Unit>("HorizontalLinesHeight", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the type of results to display.
        /// </summary>
        [
        Category("Results Style"),
        DefaultValue(PollResultType.HorizontalLines),
        Description("Gets or sets a value indicating the type of results to display."),
        Bindable(true)
        ]
        public PollResultType ResultType
        {
            get
            {
                return GetPropertyValue<PollResultType>("ResultType", PollResultType.HorizontalLines);
            }
            set
            {
                if (value != ResultType)
                {
                    _owner.NotifyStructuralChanges(PollMode.Results);
                }

                SetPropertyValue<PollResultType>("ResultType", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the text alignment for the results text.
        /// </summary>
        [
        Category("Results Style"),
        DefaultValue(TextAlign.Right),
        Description("Gets or sets a value indicating the text alignment for the results text."),
        Bindable(true)
        ]
        public TextAlign TextAlign
        {
            get
            {
                return GetPropertyValue<TextAlign>("TextAlign", TextAlign.Right);
            }
            set
            {
                if (value != TextAlign)
                {
                    _owner.NotifyStructuralChanges(PollMode.Results);
                }

                SetPropertyValue<TextAlign>("TextAlign", value);
            }
        }

        /// <summary>
        /// Common method used by all properties of this type, to get the respective value from ViewState.
        /// </summary>
        protected T GetPropertyValue<T>(string propertyName, T nullValue)
        {
            if (ViewState[propertyName] == null)
                return nullValue;
            return (T)ViewState[propertyName];
        }

        /// <summary>
        /// Common method used by all properties of this type, to set the respective value in ViewState.
        /// </summary>
        protected void SetPropertyValue<T>(string propertyName, T value)
        {
            ViewState[propertyName] = value;
        }
    }
}
