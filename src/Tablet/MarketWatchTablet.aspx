<%@ Page Language="C#" AutoEventWireup="true" CodeFile="MarketWatchTablet.aspx.cs" Inherits="Tablet_MarketWatchTablet" %>
<%@ Register Src="~/UserControls/MarketWatch.ascx" TagName="MarketWatch" TagPrefix="uc" %>
<%@ Register Src="~/UserControls/PageMenu.ascx" TagName="PageMenu" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head>
    <title>Market Watch</title>
    <meta id="RefreshPeriod" runat="server" http-equiv="refresh" />
    <%= strCSS %>
    <script type="text/javascript">
        function OpenNoticeDisplay() {
            if (document.getElementById('hidAddendum').value == 'Y')
                window.open(document.getElementById('hidURL').value, document.getElementById('hidWindowName').value);
        }
    </script>
</head>
<body>
    <form id="frmMarketWatch" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <uc:PageMenu ID="PMUC" runat="server" />
        <asp:Label ID="lblErrorTxt" runat="server" CssClass="Error" />
        <div id="divAutoRefresh" runat="server">Refresh every
            <asp:HyperLink ID="Hlktsec1" runat="server" /> <asp:HyperLink ID="Hlktsec2" runat="server" />
            <asp:HyperLink ID="Hlktsec3" runat="server" /> <asp:HyperLink ID="Hlktsec4" runat="server" />
            <asp:HyperLink ID="HlkStop" runat="server" />
        </div>
        <div>
            <asp:HyperLink ID="hlkEditProf" runat="server" Text="Edit Profile" />
            <asp:HyperLink ID="hlkChangeProf" runat="server" Text="Change Profile" />
            <asp:HyperLink ID="hlkCreateProfile" runat="server" Text="Create Profile" />
            <asp:Label ID="lblContentLinkTitle" runat="server" />
        </div>
        <div id="divMktWatchNews" runat="server">
            <asp:Image ID="imgGlNews" runat="server" AlternateText="News" />
            <asp:Image ID="imgGlNewsIndUnread" runat="server" AlternateText="Unread" />
            <asp:Image ID="imgGlNewsRead" runat="server" AlternateText="Read" />
        </div>
        <asp:UpdatePanel ID="upMarketWatch" runat="server">
            <ContentTemplate>
                Last updated <asp:Label ID="lblLastUTime" runat="server" />
                <asp:Button ID="btnRefresh" runat="server" Text="Refresh" OnClick="btnRefresh_Click" />
                <uc:MarketWatch ID="MWUC" runat="server" />
                <asp:Timer ID="TimerMW" runat="server" Interval="30000" OnTick="TimerMW_Tick" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:HiddenField ID="hidMaxScrips" runat="server" />
        <asp:HiddenField ID="hidOCXFlag" runat="server" />
        <asp:HiddenField ID="hidSORAllowed" runat="server" />
        <asp:HiddenField ID="hidAlertAllowed" runat="server" />
        <asp:HiddenField ID="hidAddendum" runat="server" />
        <asp:HiddenField ID="hidURL" runat="server" />
        <asp:HiddenField ID="hidWindowName" runat="server" />
        <asp:HiddenField ID="hidProfId" runat="server" />
        <asp:HiddenField ID="hidProfName" runat="server" />
        <asp:Label ID="lblOpenNotice" runat="server" />
    </form>
</body>
</html>
