<%-- Stand-in for the site's sign-in service, not the real one: no password. SignIn.aspx?UserCode=N puts user N of
     App_Data/FT.db into the session through FT.SessionManager, then opens the market watch page. --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        FT.SessionManager.GetLoggedinUser = new FT.TradingBL.User(Convert.ToInt32(Request.QueryString["UserCode"]));
        Response.Redirect("~/Tablet/MarketWatchTablet.aspx");
    }
</script>
