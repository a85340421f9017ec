/*
 * The poll control. In Answers mode it lists its items as PollAnswer rows (a radio button or a check
 * box each, or the AnswerTemplate) above a vote button; in Results mode it lists them as PollResult
 * rows, each with its votes and its share of all votes. A vote is refused when no answer is picked,
 * or when the security check says the voter has voted (a cookie or a session entry, as
 * SecurityMethod says; SecurityChecking may overrule it, and decides alone for Custom). Else Voting
 * is raised (a handler clears Handled to cancel the vote), each picked item gets one vote, the
 * shares are recomputed, Voted is raised, the voter is remembered and the results are shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obout.Ajax.UI.HtmlControls;

namespace Obout.Ajax.UI.Poll
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class Poll : WebControl, INamingContainer
    {
        private PollItemCollection _items;
        private PollResultStyle _resultStyle;
        private PollAnswerStyle _answerStyle;
        private readonly List<PollAnswer> _answers = new List<PollAnswer>();

        public Poll()
            : base(HtmlTextWriterTag.Div)
        {
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public PollItemCollection Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new PollItemCollection();
                    if (IsTrackingViewState)
                        ((IStateManager)_items).TrackViewState();
                }
                return _items;
            }
        }

        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(PollAnswerTemplateContainer))]
        public ITemplate AnswerTemplate { get; set; }

        [DefaultValue(PollMode.Answers), Category("Behavior")]
        public PollMode Mode
        {
            get { return (PollMode)(ViewState["Mode"] ?? PollMode.Answers); }
            set
            {
                ViewState["Mode"] = value;
                ChildControlsCreated = false;
            }
        }

        [DefaultValue(PollVotingMode.SingleAnswer), Category("Behavior")]
        public PollVotingMode VotingMode
        {
            get { return (PollVotingMode)(ViewState["VotingMode"] ?? PollVotingMode.SingleAnswer); }
            set
            {
                ViewState["VotingMode"] = value;
                NotifyStructuralChanges(PollMode.Answers);
            }
        }

        [DefaultValue(PollSecurityMethod.Cookies), Category("Behavior")]
        public PollSecurityMethod SecurityMethod
        {
            get { return (PollSecurityMethod)(ViewState["SecurityMethod"] ?? PollSecurityMethod.Cookies); }
            set { ViewState["SecurityMethod"] = value; }
        }

        /// <summary>
        /// Folder of the radio button and check box styles (its OboutRadioButton and OboutCheckBox subfolders).
        /// </summary>
        [DefaultValue(""), Category("Appearance")]
        public string InterfaceStyleFolder
        {
            get { return (string)ViewState["InterfaceStyleFolder"] ?? string.Empty; }
            set
            {
                ViewState["InterfaceStyleFolder"] = value;
                NotifyStructuralChanges(PollMode.Answers);
            }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true), Category("Appearance")]
        public PollResultStyle ResultStyle
        {
            get
            {
                if (_resultStyle == null)
                {
                    _resultStyle = new PollResultStyle(this);
                    if (IsTrackingViewState)
                        ((IStateManager)_resultStyle).TrackViewState();
                }
                return _resultStyle;
            }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true), Category("Appearance")]
        public PollAnswerStyle AnswerStyle
        {
            get
            {
                if (_answerStyle == null)
                {
                    _answerStyle = new PollAnswerStyle();
                    if (IsTrackingViewState)
                        ((IStateManager)_answerStyle).TrackViewState();
                }
                return _answerStyle;
            }
        }

        #region Events

        private static readonly object EventVoting = new object();
        private static readonly object EventVoted = new object();
        private static readonly object EventGetSelectedItem = new object();
        private static readonly object EventSetSelectedItem = new object();
        private static readonly object EventSecurityChecking = new object();

        /// <summary>
        /// Raised before a vote is counted, with the picked items; clearing Handled cancels the vote.
        /// </summary>
        public event PollVotingEventHandler Voting
        {
            add { Events.AddHandler(EventVoting, value); }
            remove { Events.RemoveHandler(EventVoting, value); }
        }

        /// <summary>
        /// Raised after a vote is counted, with the picked items.
        /// </summary>
        public event PollVotedEventHandler Voted
        {
            add { Events.AddHandler(EventVoted, value); }
            remove { Events.RemoveHandler(EventVoted, value); }
        }

        /// <summary>
        /// With an AnswerTemplate: copy the template's selection into e.Answer.Item.Selected.
        /// </summary>
        public event PollGetSelectedItemEventHandler GetSelectedItem
        {
            add { Events.AddHandler(EventGetSelectedItem, value); }
            remove { Events.RemoveHandler(EventGetSelectedItem, value); }
        }

        /// <summary>
        /// With an AnswerTemplate: show e.Answer.Item.Selected in the template.
        /// </summary>
        public event PollSetSelectedItemEventHandler SetSelectedItem
        {
            add { Events.AddHandler(EventSetSelectedItem, value); }
            remove { Events.RemoveHandler(EventSetSelectedItem, value); }
        }

        /// <summary>
        /// Raised before a vote with the security method's decision, which the handler may change.
        /// </summary>
        public event PollSecurityCheckingEventHandler SecurityChecking
        {
            add { Events.AddHandler(EventSecurityChecking, value); }
            remove { Events.RemoveHandler(EventSecurityChecking, value); }
        }

        protected virtual void OnVoting(PollItemEventArgs e)
        {
            PollVotingEventHandler handler = (PollVotingEventHandler)Events[EventVoting];
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnVoted(PollItemEventArgs e)
        {
            PollVotedEventHandler handler = (PollVotedEventHandler)Events[EventVoted];
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnSecurityChecking(PollSecurityCheckingEventArgs e)
        {
            PollSecurityCheckingEventHandler handler = (PollSecurityCheckingEventHandler)Events[EventSecurityChecking];
            if (handler != null)
                handler(this, e);
        }

        internal void OnGetSelectedItem(PollAnswer answer)
        {
            PollGetSelectedItemEventHandler handler = (PollGetSelectedItemEventHandler)Events[EventGetSelectedItem];
            if (handler != null)
                handler(this, new PollAnswerEventArgs(answer));
        }

        internal void OnSetSelectedItem(PollAnswer answer)
        {
            PollSetSelectedItemEventHandler handler = (PollSetSelectedItemEventHandler)Events[EventSetSelectedItem];
            if (handler != null)
                handler(this, new PollAnswerEventArgs(answer));
        }

        #endregion

        /// <summary>
        /// A setting that shapes the given mode changed: the children are rebuilt when that mode shows.
        /// </summary>
        internal void NotifyStructuralChanges(PollMode mode)
        {
            if (Mode == mode)
                ChildControlsCreated = false;
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            _answers.Clear();
            OboutUl list = new OboutUl();
            Controls.Add(list);

            if (Mode == PollMode.Answers)
            {
                list.ApplyStyle(AnswerStyle);
                if (list.CssClass.Length == 0)
                    list.CssClass = "ob_pA";
                for (int i = 0; i < Items.Count; i++)
                {
                    PollAnswer answer = new PollAnswer();
                    answer._owner = this;
                    answer.Item = Items[i];
                    answer.ID = "Answer" + i;
                    list.Controls.Add(answer);
                    answer.EnsureChildControlsCreated();
                    _answers.Add(answer);
                }
                Button vote = new Button();
                vote.ID = "Vote";
                vote.Text = "Vote";
                vote.Click += delegate { Vote(); };
                Controls.Add(vote);
            }
            else
            {
                list.ApplyStyle(ResultStyle);
                if (list.CssClass.Length == 0)
                    list.CssClass = "ob_pR";
                UpdatePercentages();
                for (int i = 0; i < Items.Count; i++)
                {
                    PollResult result = new PollResult(this);
                    result.Item = Items[i];
                    list.Controls.Add(result);
                    result.EnsureChildControlsCreated();
                }
            }
        }

        /// <summary>
        /// Each item's share of all votes, in percent with two decimals.
        /// </summary>
        private void UpdatePercentages()
        {
            int total = 0;
            foreach (PollItem item in Items)
                total += item.Votes;
            foreach (PollItem item in Items)
                item.Percentage = total == 0 ? 0 : Math.Round(100.0 * item.Votes / total, 2);
        }

        private void Vote()
        {
            List<PollItem> picked = new List<PollItem>();
            foreach (PollAnswer answer in _answers)
                if (answer.Selected)
                    picked.Add(answer.Item);
            if (picked.Count == 0)
                return;

            if (!AllowVoting())
            {
                Mode = PollMode.Results;
                return;
            }

            PollItemEventArgs voting = new PollItemEventArgs(picked);
            OnVoting(voting);
            if (!voting.Handled)
                return;

            foreach (PollItem item in picked)
                item.Votes++;
            UpdatePercentages();
            OnVoted(new PollItemEventArgs(picked));
            RememberVoter();
            Mode = PollMode.Results;
        }

        // the name of the voter's cookie or session entry
        private string VoterKey
        {
            get { return "ob_poll_" + ClientID; }
        }

        private bool AllowVoting()
        {
            bool allow = true;
            if (SecurityMethod == PollSecurityMethod.Cookies)
                allow = Page.Request.Cookies[VoterKey] == null;
            else if (SecurityMethod == PollSecurityMethod.Session)
                allow = Page.Session[VoterKey] == null;

            PollSecurityCheckingEventArgs e = new PollSecurityCheckingEventArgs(allow);
            OnSecurityChecking(e);
            return e.AllowVoting;
        }

        private void RememberVoter()
        {
            if (SecurityMethod == PollSecurityMethod.Cookies)
            {
                HttpCookie cookie = new HttpCookie(VoterKey, "1");
                cookie.Expires = DateTime.Now.AddYears(1);
                Page.Response.Cookies.Add(cookie);
            }
            else if (SecurityMethod == PollSecurityMethod.Session)
                Page.Session[VoterKey] = true;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ScriptObjectBuilder.RegisterCss(this, Page.ClientScript.GetWebResourceUrl(typeof(Poll), "Obout.Ajax.UI.Poll.Poll.css"));
        }

        #region View state

        protected override void TrackViewState()
        {
            base.TrackViewState();
            if (_items != null)
                ((IStateManager)_items).TrackViewState();
            if (_resultStyle != null)
                ((IStateManager)_resultStyle).TrackViewState();
            if (_answerStyle != null)
                ((IStateManager)_answerStyle).TrackViewState();
        }

        protected override object SaveViewState()
        {
            // every item in full: LoadViewState rebuilds the list from the saved items alone
            if (_items != null)
                _items.SetDirty();
            return new object[]
            {
                base.SaveViewState(),
                _items == null ? null : ((IStateManager)_items).SaveViewState(),
                _resultStyle == null ? null : ((IStateManager)_resultStyle).SaveViewState(),
                _answerStyle == null ? null : ((IStateManager)_answerStyle).SaveViewState()
            };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] state = (object[])savedState;
            if (state == null)
                return;
            base.LoadViewState(state[0]);
            if (state[1] != null)
            {
                Items.Clear();
                ((IStateManager)Items).LoadViewState(state[1]);
            }
            if (state[2] != null)
                ((IStateManager)ResultStyle).LoadViewState(state[2]);
            if (state[3] != null)
                ((IStateManager)AnswerStyle).LoadViewState(state[3]);
        }

        #endregion
    }
}
