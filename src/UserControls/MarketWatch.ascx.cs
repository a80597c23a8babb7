/*
 * Renders the market-watch grid as an HTML string from a DataTable and settings supplied by the
 * host page. The page sets the public fields and calls the setters and InitialiseMarketWatch
 * before rendering. GetMarketWatchHtml then writes headers from the '|'-separated ids and names,
 * one row per table row in the current sort, with per-column widths in px or %.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using System.Web;
using FT.TradingBL;

public partial class UserControls_MarketWatch : System.Web.UI.UserControl
{
    #region Members

    public bool IsMobileDevice;
    public bool IsTabletDevice;
    public bool ErrorFlag = false;
    public string ErrorMsg = "";
    public string strActionFlag = "N";
    public string strIdArr = "";
    public string strNamesArr = "";
    public string strTemplateName = "";

    protected string strWindowMode = "";
    private User objUser;
    private string strOCXFlag;
    private string strSORFlag;
    private string strAlertFlag;
    private string strSortCol = "";
    private NameValueCollection nvcWidths = new NameValueCollection();
    private string strWidthUnit = "px";
    private DataTable dtMktWatch;

    #endregion

    public void SetUserObject(User user) { objUser = user; }
    public void SetOCXFlag(string strFlag) { strOCXFlag = strFlag; }
    public void SetSORFlag(string strFlag) { strSORFlag = strFlag; }
    public void SetAlertFlag(string strFlag) { strAlertFlag = strFlag; }
    public void SetWindowMode(string strMode) { strWindowMode = strMode; }
    public void SetInitialSortCol(string strColId) { strSortCol = strColId; }

    /// <summary>Widths as "id=width|..."</summary>
    public void MarketWatchColumnsWidth(string strWidths)
    {
        // Example: "a=80|b=50" becomes the pairs a=80 and b=50; Cell looks widths up by column id.
        nvcWidths = HttpUtility.ParseQueryString(strWidths.Replace('|', '&'));
    }

    public void InitialiseMarketWatch(string strProfileId, string strProfileName, DataTable dt, bool fromDevice)
    {
        // Keeps the shown profile in session state for later requests in the same session.
        Session["profileId"] = strProfileId;
        Session["profileName"] = strProfileName;
        dtMktWatch = dt;
        // Device widths are percentages and desktop widths are pixels; the unit is applied at
        // render time, so this call and MarketWatchColumnsWidth can run in either order.
        strWidthUnit = fromDevice ? "%" : "px";
    }

    #region Render

    /// <summary>The error message the page set, else the template name and the market watch table</summary>
    protected string GetMarketWatchHtml()
    {
        if (ErrorFlag)
            return "<span class=\"Error\">" + ErrorMsg + "</span>";
        if (dtMktWatch == null)
            return "";
        // names must have at least as many entries as ids, and every id must be a column of
        // dtMktWatch, or the indexing below throws.
        string[] ids = strIdArr.Split('|');
        string[] names = strNamesArr.Split('|');
        bool showAction = strActionFlag == "Y";
        StringBuilder sb = new StringBuilder("<div class=\"TemplateName\">" + HttpUtility.HtmlEncode(strTemplateName) + "</div><table class=\"MWTable\"><tr>");
        if (showAction)
            sb.Append(Cell("th", "Action", "Action"));
        for (int i = 0; i < ids.Length; i++)
            sb.Append(Cell("th", ids[i], HttpUtility.HtmlEncode(names[i])));
        sb.Append("</tr>");
        if (dtMktWatch.Columns.Contains(strSortCol))
            dtMktWatch.DefaultView.Sort = "[" + strSortCol + "]";
        foreach (DataRowView dr in dtMktWatch.DefaultView)
        {
            sb.Append("<tr>");
            if (showAction)
                sb.Append(Cell("td", "Action", "<a href=\"" + HttpUtility.HtmlAttributeEncode(Request.Path) + "?Type=Delete&amp;tkn=" + dr["TokenNo"] + "&amp;sId=" + dr["MktSegId"] + "\">Remove</a>"));
            foreach (string strId in ids)
                sb.Append(Cell("td", strId, HttpUtility.HtmlEncode(dr[strId].ToString())));
            sb.Append("</tr>");
        }
        return sb.Append("</table>").ToString();
    }

    private string Cell(string strTag, string strColId, string strText)
    {
        string strWidth = nvcWidths[strColId];
        // A column with no width entry gets no style attribute; header and data cells use the same
        // lookup, so they get the same width.
        return "<" + strTag + (strWidth == null ? "" : " style=\"width:" + strWidth + strWidthUnit + "\"") + ">" + strText + "</" + strTag + ">";
    }

    #endregion
}
