<%@ Page Title="Poll" Language="C#" MasterPageFile="~/Site1.Master" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.Poll" TagPrefix="obout" %>
<script runat="server">
    // every voter's votes, kept by the application; they start from the declared votes
    int[] Votes(Poll poll)
    {
        lock (Application)
        {
            int[] votes = (int[])Application[poll.ID];
            if (votes == null)
            {
                votes = new int[poll.Items.Count];
                for (int i = 0; i < votes.Length; i++) votes[i] = poll.Items[i].Votes;
                Application[poll.ID] = votes;
            }
            return votes;
        }
    }

    // every request shows the current votes; the poll counts a vote on them
    protected void Page_Load(object sender, EventArgs e)
    {
        foreach (Poll poll in new[] { LanguagePoll, FruitPoll })
        {
            int[] votes = Votes(poll);
            for (int i = 0; i < votes.Length; i++) poll.Items[i].Votes = votes[i];
        }
    }

    protected void Poll_Voting(object sender, PollItemEventArgs e)
    {
        Log.Text += "Voting; ";
        // "Not sure" is no answer here
        if (e.Items.Exists(item => item.Value == "none"))
            e.Handled = false;
    }

    protected void Poll_Voted(object sender, PollItemEventArgs e)
    {
        Poll poll = (Poll)sender;
        int[] votes = Votes(poll);
        lock (Application)
            for (int i = 0; i < votes.Length; i++) votes[i] = poll.Items[i].Votes;
        Log.Text += "Voted; ";
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Poll</h2>
    <p>Which language do you use most? (one answer; one vote per browser, by cookie)</p>
    <obout:Poll ID="LanguagePoll" runat="server" OnVoting="Poll_Voting" OnVoted="Poll_Voted">
        <Items>
            <obout:PollItem Text="C#" Votes="3" />
            <obout:PollItem Text="VB.NET" Votes="1" />
            <obout:PollItem Text="Not sure" Value="none" />
        </Items>
        <ResultStyle DisplayVotes="true" />
    </obout:Poll>
    <p>Which fruits do you like? (several answers; one vote per session)</p>
    <obout:Poll ID="FruitPoll" runat="server" VotingMode="MultipleAnswers" SecurityMethod="Session"
        OnVoting="Poll_Voting" OnVoted="Poll_Voted">
        <Items>
            <obout:PollItem Text="Apples" />
            <obout:PollItem Text="Pears" />
            <obout:PollItem Text="Plums" />
        </Items>
        <ResultStyle DisplayVotes="true" FillWithEmptySpace="false" TextAlign="Left" />
    </obout:Poll>
    <div>Events: <asp:Label ID="Log" runat="server" EnableViewState="false" /></div>
</asp:Content>
