/*
 * Builds the market watch page for desktop, mobile and tablet requests and configures the MWUC
 * user control that renders it. Every request computes a clock offset, copies the user's
 * permissions and configuration flags into protected fields read by the markup, and passes flags
 * to MWUC. On first load it picks a profile from the query string, the session or the user's
 * profile list, may add or delete a scrip named in the query string, and calls LoadMarketWatch.
 * LoadMarketWatch builds a Profile through LoadProfileTemplate, fills a table through MWProcess
 * and hands it to MWUC. Failures set ErrorFlag and ErrorMsg, which Page_Load's finally block
 * copies to MWUC.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using FT;
using FT.UserMgmt;
using FT.GenericBL;
using FT.TradingBL;

public partial class Tablet_MarketWatchTablet : FT.BasePage
{
    #region Private Members

    /// <summary>
    /// Text handed to MWUC when ErrorFlag is set; it is filled from MsgManager codes in the catch
    /// blocks and in the failure branches.
    /// </summary>
    private string ErrorMsg = "";

    public const string strMktSegId = "MktSegId";
    public const string strRemove = "Remove";
    public const string strAction = "Action";

    /// <summary>
    /// The profile chosen for this request; Page_Load, RefreshMarketWatch and TimerMW_Tick set
    /// these before calling LoadMarketWatch.
    /// </summary>
    private string lsProfileId = "";
    private string lsProfileName = "";
    /// <summary>
    /// Holds "1" when the loaded profile's template is the default one and "0" otherwise; it is set
    /// only after a successful populate in LoadMarketWatch.
    /// </summary>
    protected string strIdTempDef = "0";

    /// <summary>
    /// Protected strings read by the page markup; Page_Load fills most of them from the user and
    /// ConfigManager on every request, postbacks included.
    /// </summary>
    protected string strNSEEQAllowed = string.Empty;
    protected string strBSEEQAllowed = string.Empty;
    protected string strSORAllowed = string.Empty;
    protected string strAlertAllowed = string.Empty;
    protected string strNewsAllowed = string.Empty;
    protected string strNewsGlobalIndicator = string.Empty;
    protected string strLanguage = string.Empty;
    protected string strCombinedDepthAllowed = string.Empty;
    protected string strNewsVendorId = string.Empty;
    protected string strNewsCategories = string.Empty;
    protected string strLoginAllowed = string.Empty;
    protected string strCSS = string.Empty;
    protected string strAddendumURL = string.Empty;
    protected string strAbbreviationAllowed = string.Empty;

    protected string strContentLinkStatus = string.Empty;
    /// <summary>
    /// The profile list from getMarketWatchProfiles, or a one-row table built from session values;
    /// only row 0 is ever read.
    /// </summary>
    private DataTable _dtMWProfileList;
    /// <summary>
    /// Working state for a single LoadMarketWatch call; its finally block sets all three back to
    /// null.
    /// </summary>
    private MWProcess mwp;
    private DataTable dtMktWatch;
    private Profile objProfTemplate;
    /// <summary>
    /// Device flags are set at the start of every Page_Load; LoadMarketWatch and RefreshMarketWatch
    /// read them, so those must run after Page_Load in the same request.
    /// </summary>
    bool IsMobileRequest;
    bool IsTabletRequest;
    /// <summary>
    /// Once true it stays true for the request, and the finally block of Page_Load pushes it to
    /// MWUC.
    /// </summary>
    bool ErrorFlag = false;
    User luser;
    DataRow ldr;
    protected int intGetLoginMode;
    GenericResponse objResp;
    AddedumNotice objAddendum;

    protected bool bOpenAddendum = false;

    private static char[] chPipeDelimiter = new char[] { '|' };
    private static char[] chRecordDelimiter = new char[] { '$' };

    #endregion

    #region Page_Load event
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // The offset between the database time and the server clock is worked out once per
            // session and cached in seconds under "ManagerDateTime"; later loads only add it to
            // DateTime.Now.
            if (Context.Session["ManagerDateTime"] == "" || Context.Session["ManagerDateTime"] == null)
            {
                //Get Manager DateTime from Database
                string strLMTime = string.Empty;
                string strNIName = FT.SessionManager.GetLoggedinUser.UserInfo.OCProfileDBConString;
                string strUserCode = FT.SessionManager.GetLoggedinUser.UserCode.ToString();
                DataSet dsLBSDateTime = FT.TradingBL.CommonMethods.GetLBSOCDateTime(strNIName, strUserCode);
                if (dsLBSDateTime.Tables[0].Rows.Count > 0)
                {
                    strLMTime = dsLBSDateTime.Tables[0].Rows[0]["FinalDateTime"].ToString();
                }

                // With no row or an empty value the server time is used, so the offset is zero.
                // Example: database 10:00:30 while the server reads 10:00:00 gives +30 seconds,
                // and the label shows server time plus 30 s.
                DateTime dtLocDateTime = strLMTime == "" ? DateTime.Now : Convert.ToDateTime(strLMTime);
                TimeSpan tsDiff = dtLocDateTime - DateTime.Now;

                Context.Session["ManagerDateTime"] = tsDiff.TotalSeconds;
            }
            double dblManagerTimeDiff = Convert.ToDouble(Context.Session["ManagerDateTime"]);
            // The "hh:mm:ss tt" format gives a 12-hour clock with an AM/PM marker.
            lblLastUTime.Text = DateTime.Now.AddSeconds(dblManagerTimeDiff).ToString("hh:mm:ss tt");
            IsMobileRequest = FT.Utility.IsMobileDevice();
            IsTabletRequest = FT.Utility.IsTabletDevice();
            strCSS = FT.Utility.IncludeCSS("MarketWatch");
            MWUC.IsMobileDevice = IsMobileRequest;
            MWUC.IsTabletDevice = IsTabletRequest;
            if (IsMobileRequest || IsTabletRequest)
            {
                PMUC.CreatePageMenu("MarketWatch");
                if (Request["LOGINALLOWEDERROR"] != null)
                {
                    // The query-string text is HTML-encoded before it goes into the label, so it
                    // is shown as text rather than markup.
                    lblErrorTxt.Text = HttpUtility.HtmlEncode(Request.QueryString["LOGINALLOWEDERROR"].ToString());
                }
            }

            luser = SessionManager.GetLoggedinUser;

            // These values are read on every request, not only the first, so the markup always
            // sees the current user and configuration.
            intGetLoginMode = Convert.ToInt32(luser.LoginMode);
            // ExchangesAllowed is indexed by the enum's integer value written as a string.
            strNSEEQAllowed = luser.ExchangesAllowed[((int)Exchanges.NSEEQ).ToString()];
            strBSEEQAllowed = luser.ExchangesAllowed[((int)Exchanges.BSEEQ).ToString()];
            strSORAllowed = ConfigManager.CONST_SOR_ALLOWED;
            strAlertAllowed = ConfigManager.CONST_ALERT_ALLOWED;
            strContentLinkStatus = ConfigManager.CONST_NETNET_CONTENT_STATUS;
            lblContentLinkTitle.Text = ConfigManager.CONST_NETNET_CONTENT_TITLE;
            strNewsAllowed = ConfigManager.CONST_NEWS_ALLOWED;
            strNewsGlobalIndicator = ConfigManager.CONST_NEWS_GLOBAL_INDICATOR;
            strCombinedDepthAllowed = ConfigManager.COMBINEDDEPTH_STATUS;

            strNewsVendorId = luser.NewsVendorId;
            strNewsCategories = luser.NewsCategories;
            strLoginAllowed = CommonMethods.ReturnLoginAllowedArray(luser.LoginAllowed);
            strAbbreviationAllowed = ConfigManager.ABBREVIATION_FLAG;

            MWUC.SetUserObject(luser);
            MWUC.SetOCXFlag(ConfigManager.CHART_ACTIVE_STATUS);
            MWUC.SetSORFlag(ConfigManager.CONST_SOR_ALLOWED);
            MWUC.SetAlertFlag(ConfigManager.CONST_ALERT_ALLOWED);

            // The argument decides only between the mobile/tablet layouts and the culture-based
            // desktop layout; on a desktop request both flags are false and the desktop branch is
            // used.
            if (IsTabletRequest)
                MWUC.MarketWatchColumnsWidth(getMarketWatchColumnWidth(IsTabletRequest));
            else
                MWUC.MarketWatchColumnsWidth(getMarketWatchColumnWidth(IsMobileRequest));

            // Profile selection and the first load of the watch happen only on the initial GET;
            // postbacks rely on btnRefresh or the timer to reload.
            if (ErrorFlag == false && Page.IsPostBack == false)
            {

                if (ErrorFlag == false)
                {
                    // Hidden fields hand the scrip limit and feature flags to client script.
                    hidMaxScrips.Value = ConfigManager.SCRIPS_PERPROFILE_COUNT.ToString();
                    hidOCXFlag.Value = ConfigManager.CHART_ACTIVE_STATUS.ToString();
                    hidSORAllowed.Value = ConfigManager.CONST_SOR_ALLOWED.ToString();
                    hidAlertAllowed.Value = ConfigManager.CONST_ALERT_ALLOWED.ToString();

                    //For Opening Market Watch from vendor-Start
                    if (Request.QueryString.Count > 0 && Request.QueryString["wnd"] != null)
                    {
                        // The wnd value is passed to MWUC unchanged.
                        MWUC.SetWindowMode(Request.QueryString["wnd"].ToString());
                    }
                    //For Opening Market Watch from vendor-End
                    if (IsMobileRequest || IsTabletRequest)
                    {
                        string[] strTimeIntervalArr;
                        // With no interval list configured the auto-refresh block is hidden;
                        // otherwise the pipe-separated list fills up to four links, each reloading
                        // MarketWatchM.aspx with that RefreshTime. Example: "10|30" fills the
                        // first two links only.
                        if (ConfigManager.MKT_TIME_INTERVAL_LBS_STRING == "" || ConfigManager.MKT_TIME_INTERVAL_LBS_STRING == null)
                            divAutoRefresh.Attributes.Add("style", "display:none");
                        else
                        {
                            strTimeIntervalArr = ConfigManager.MKT_TIME_INTERVAL_LBS_STRING.Split('|');
                            if (strTimeIntervalArr.Length >= 0)
                            {
                                Hlktsec1.Text = strTimeIntervalArr[0].ToString();
                                Hlktsec1.NavigateUrl = "~/LBS/MarketWatchM.aspx?RefreshTime=" + Hlktsec1.Text;
                            }
                            if (strTimeIntervalArr.Length > 1)
                            {
                                Hlktsec2.Text = strTimeIntervalArr[1].ToString();
                                Hlktsec2.NavigateUrl = "~/LBS/MarketWatchM.aspx?RefreshTime=" + Hlktsec2.Text;
                            }
                            if (strTimeIntervalArr.Length > 2)
                            {
                                Hlktsec3.Text = strTimeIntervalArr[2].ToString();
                                Hlktsec3.NavigateUrl = "~/LBS/MarketWatchM.aspx?RefreshTime=" + Hlktsec3.Text;
                            }
                            if (strTimeIntervalArr.Length > 3)
                            {
                                Hlktsec4.Text = strTimeIntervalArr[3].ToString();
                                Hlktsec4.NavigateUrl = "~/LBS/MarketWatchM.aspx?RefreshTime=" + Hlktsec4.Text;
                            }
                            HlkStop.Text = "Stop";
                            // The Stop link reloads the same page with RefreshTime set to the
                            // literal "url".
                            HlkStop.NavigateUrl = "~/LBS/MarketWatchM.aspx?RefreshTime=url";

                        }
                        if (Request.QueryString.Count > 0 && Request.QueryString["RefreshTime"] != null)
                        {
                            string strRefreshTime = Request.QueryString["RefreshTime"].ToString();
                            // A RefreshTime in the query string is written as the content
                            // attribute of the RefreshPeriod control.
                            RefreshPeriod.Attributes.Add("content", strRefreshTime);
                        }
                        else
                        {
                            strTimeIntervalArr = (ConfigManager.MKT_TIME_INTERVAL_LBS_STRING ?? "").Split('|');
                        }
                        // An explicit PId and PName take priority and are also stored in slots 0
                        // and 1 of the user's LastViewedMobileProfile array.
                        if (Request.QueryString.Count > 0 && Request.QueryString["PId"] != null && Request.QueryString["PName"] != null)
                        {
                            lsProfileId = Request.QueryString["PId"].ToString();
                            lsProfileName = Request.QueryString["PName"].ToString();

                            luser.LastViewedMobileProfile()[0] = lsProfileId;
                            luser.LastViewedMobileProfile()[1] = lsProfileName;
                        }
                        else
                        {
                            //Check for IsMobileRequest/IsTabletRequest
                            if (IsMobileRequest == true)
                            {
                                _dtMWProfileList = FT.TradingBL.MWProcess.getMarketWatchProfiles(luser, IsMobileRequest);
                            }
                            else if (Session["profileId"].ToString() == "" || Session["profileName"].ToString() == "")
                            {
                                //Get Default profiles if the default profile is not exists
                                _dtMWProfileList = FT.TradingBL.MWProcess.getMarketWatchProfiles(luser, IsTabletRequest);
                            }
                            else
                            {
                                //Create a temp profile with the current profile id and name
                                _dtMWProfileList = new DataTable();
                                _dtMWProfileList.Columns.Add("ProfileId", typeof(string));
                                _dtMWProfileList.Columns.Add("ProfileName", typeof(string));
                                DataRow ldrNew = _dtMWProfileList.NewRow();
                                ldrNew["ProfileId"] = Session["profileId"];
                                ldrNew["ProfileName"] = Session["profileName"];
                                _dtMWProfileList.Rows.Add(ldrNew);
                            }                                                        

                            // Only the first row is used, so the list must contain at least one
                            // row.
                            ldr = _dtMWProfileList.Rows[0];
                            lsProfileId = ldr["ProfileId"].ToString();
                            lsProfileName = ldr["ProfileName"].ToString();
                        }

                        //Mobile - Starts
                        if (Request.QueryString["Type"] != null)
                        {
                            string lstoken = Request.QueryString["tkn"].ToString();
                            string lsMktSegId = Request.QueryString["sId"].ToString();
                            if (Request.QueryString["Type"] == "ADD")
                            {
                                AddScrip(lstoken, lsMktSegId, lsProfileId, lsProfileName);
                            }
                            else if (Request.QueryString["Type"] == "Delete")
                            {
                                RemoveScrip(lstoken, lsMktSegId, lsProfileId, lsProfileName);
                            }
                        }
                        //Mobile - Ends
                        hlkEditProf.NavigateUrl = "~/LBS/CreateProfileM.aspx?PId=" + lsProfileId + "&PName=" + lsProfileName;
                        hlkChangeProf.NavigateUrl = "~/LBS/ProfileMainM.aspx";
                        hlkCreateProfile.NavigateUrl = "~/LBS/CreateProfileM.aspx?Mode=N";
                    }
                    else
                    {
                        // The desktop path always loads the first profile from the user's list.
                        _dtMWProfileList = FT.TradingBL.MWProcess.getMarketWatchProfiles(luser, IsTabletRequest);
                        ldr = _dtMWProfileList.Rows[0];
                        lsProfileId = ldr["ProfileId"].ToString();
                        lsProfileName = ldr["ProfileName"].ToString();
                    }

                    LoadMarketWatch(lsProfileId, lsProfileName);
                   

                    // The news panel is shown only on desktop, and only when news is ON, the user
                    // has a non-blank vendor id and the global indicator is ON.
                    if (IsMobileRequest == false && IsTabletRequest == false)
                    {
                        if (strNewsAllowed == "ON" && strNewsVendorId.Trim() != string.Empty && strNewsGlobalIndicator == "ON")
                        {
                            divMktWatchNews.Visible = true;
                        }
                        else
                        {
                            divMktWatchNews.Visible = false;
                        }
                    }
                }
                else
                {
                    ErrorFlag = true;
                    ErrorMsg = MsgManager.GetMsgCodeValue("MW4");
                }

                // Configured colour names are turned into icon file names by setIndicatorColor.
                imgGlNews.ImageUrl = BasePage.IMAGESFolder + setIndicatorColor(ConfigManager.CONST_NEWS_DEFAULT_INDICATOR_COLOUR);
                imgGlNewsIndUnread.ImageUrl = BasePage.IMAGESFolder + setIndicatorColor(ConfigManager.CONST_NEWS_UNREAD_INDICATOR_COLOUR);
                imgGlNewsRead.ImageUrl = BasePage.IMAGESFolder + setIndicatorColor(ConfigManager.CONST_NEWS_READ_INDICATOR_COLOUR);
            }

            #region Addendum Notice Display

            // The addendum block runs on every request, postbacks included.
            DataTable dtNotices = new DataTable();
            string loginID = SessionManager.GetLoggedinUser.UserId;
            string strMemberID = SessionManager.GetLoggedinUser.GroupId;
            objResp = new GenericResponse();
            objAddendum = new AddedumNotice();
            if (ConfigManager.ADDENDUM_NOTICE_DISPLAY_FLAG == "ON")
            {
                objAddendum.GroupID = strMemberID.Trim();
                objAddendum.UserId = loginID.Trim();
                objResp = objAddendum.GetAccepetdNoticeStatus();
                // The notice link is prepared only when the call succeeds and the first row has
                // non-empty values in both list columns; hidAddendum is then set to "Y".
                if (objResp.ResponseStatus)
                {
                    dtNotices = objResp.ResponseDataset.Tables[0];

                    DataRow lDRow1 = dtNotices.Rows.Count > 0 ? dtNotices.Rows[0] : null;
                    if (dtNotices.Rows.Count > 0 && lDRow1["Notice List"].ToString() != "" && lDRow1["Notice ID List"].ToString() != "")
                    {
                        hidAddendum.Value = "Y";
                        System.Collections.Specialized.NameValueCollection queryStrings = new System.Collections.Specialized.NameValueCollection();
                        // User id and group id are URL-encoded with the system default encoding,
                        // then encrypted together into one string appended after "?".
                        queryStrings.Add("UserId", HttpUtility.UrlEncode(loginID.Trim(), System.Text.Encoding.Default));
                        queryStrings.Add("GroupId", HttpUtility.UrlEncode(strMemberID.Trim(), System.Text.Encoding.Default));
                        string HexString = CryptoQueryStringHandler.EncryptQueryStrings(queryStrings, "CHECKSUM_PATTERN_PLACEHOLDER");
                        strAddendumURL = ConfigManager.ADDENDUM_NOTICE_DISPLAY_URL + "?" + HexString;
                        hidURL.Value = strAddendumURL;
                        hidWindowName.Value = "AddendumsAndNotices";
                    }
                }
            }
            // The call to OpenNoticeDisplay is emitted on every request, whether or not the hidden
            // fields above were set.
            lblOpenNotice.Text = "<script>OpenNoticeDisplay();</script>";
            #endregion
        }
        catch (Exception excp)
        {
            // Any exception in the load path is logged and reported to MWUC with the MW6 message.
            ErrorLog.WriteLog("MarketWatch", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, excp);
            ErrorFlag = true;
            ErrorMsg = MsgManager.GetMsgCodeValue("MW6");
        }
        finally
        {
            // The finally block runs after success or failure, so an error flagged inside
            // LoadMarketWatch also reaches MWUC.
            if (ErrorFlag)
            {
                MWUC.ErrorFlag = true;
                MWUC.ErrorMsg = ErrorMsg;
            }
        }
    }
    #endregion Page_Load event

    #region Load Market Watch

    /// <summary>
    /// Loads one profile into MWUC. The column arrays and ActionFlag are read from MWProcess after
    /// CreateMktWatchTable has run, and the table is filled before it is passed to MWUC.
    /// </summary>
    private void LoadMarketWatch(string lsProfileId, string lsProfileName)
    {
        try
        {
            hidProfId.Value = lsProfileId;
            hidProfName.Value = lsProfileName;
            mwp = new FT.TradingBL.MWProcess();
            objProfTemplate = LoadProfileTemplate(lsProfileId, lsProfileName);

            // LoadProfileTemplate returns null on failure; the dereference here then throws, and
            // the catch turns it into the MW6 message.
            MWUC.SetInitialSortCol(objProfTemplate.TemplateHnd.SortColumnId);

            dtMktWatch = mwp.CreateMktWatchTable(objProfTemplate.TemplateHnd, IsMobileRequest, IsTabletRequest);
            MWUC.strActionFlag = mwp.ActionFlag;
            MWUC.strIdArr = mwp.ColsArr();
            MWUC.strNamesArr = mwp.ColNameArr();
            // A return of 0 from PopulateMktWatch is treated as success; any other value sets the
            // MW5 message.
            if (mwp.PopulateMktWatch(objProfTemplate, dtMktWatch) == 0)
            {
                //Mobile - Start
                if (IsMobileRequest == true || IsTabletRequest == true)
                {
                    if (luser == null)
                        luser = SessionManager.GetLoggedinUser;
                    // On mobile and tablet, touchline data for the profile's scrips is added to
                    // the same table using the user's OFConString.
                    FT.TradingBL.MWProcess.GetMWDataSetWithTochLineData(objProfTemplate.ScripList, dtMktWatch, luser.UserInfo.OFConString);
                }
                //Mobile - End

                if (IsMobileRequest == true && IsTabletRequest == false)
                    MWUC.InitialiseMarketWatch(lsProfileId, lsProfileName, dtMktWatch, IsMobileRequest);
                else
                    MWUC.InitialiseMarketWatch(lsProfileId, lsProfileName, dtMktWatch, IsTabletRequest);
                MWUC.strTemplateName = objProfTemplate.TemplateHnd.TemplateName.Trim();
                if (objProfTemplate.TemplateHnd.IsDefault)
                    strIdTempDef = "1";
                else
                    strIdTempDef = "0";
            }
            else
            {
                ErrorFlag = true;
                ErrorMsg = MsgManager.GetMsgCodeValue("MW5");
            }
        }
        catch (Exception excp)
        {
            ErrorLog.WriteLog("MarketWatch", "LoadMarketWatch", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, excp);
            ErrorFlag = true;
            ErrorMsg = MsgManager.GetMsgCodeValue("MW6");
        }
        finally
        {
            // The working objects are cleared whether or not the load succeeded.
            mwp = null;
            dtMktWatch = null;
            objProfTemplate = null;
        }
    }
    #endregion

    #region Load Profile

    /// <summary>
    /// Builds a Profile from the profile database connection of the logged-in user.
    /// </summary>
    public Profile LoadProfileTemplate(string lsProfileId, string lsProfileName)
    {
        try
        {
            if (luser == null)
                luser = SessionManager.GetLoggedinUser;

            Profile lobjProfTemplate;

            // Profile id "100" uses the constructor without a user code; every other id also
            // passes the logged-in user's code.
            if (lsProfileId == "100")
                lobjProfTemplate = new Profile(luser.UserInfo.OCProfileDBConString, lsProfileId, lsProfileName);
            else
                lobjProfTemplate = new Profile(luser.UserInfo.OCProfileDBConString, lsProfileId, lsProfileName, SessionManager.GetLoggedinUser.UserCode);

            return lobjProfTemplate;
        }
        catch (Exception)
        {
            // Any exception gives null, so callers must expect a null profile.
            return null;
        }
    }

    #endregion

    #region Market Watch Column width
    /// <summary>
    /// Returns the market watch column widths passed to the MW UC
    /// </summary>
    /// <returns></returns>
    private string getMarketWatchColumnWidth(bool frmMobile)
    {

        // When this setting is "ON", mobile and tablet requests both get the wide mobile layout; a
        // null setting throws here and the catch returns an empty string.
        string st = ConfigManager.MOBILE_MARKETWATCH_COLUMN_INCREASE;
        // The result is a pipe-separated list of name=value pairs. It stays empty for a desktop
        // request with no CULTURE in session.
        string retVal = "";
        try
        {
            if (frmMobile == true)
            {
                if (st.Equals("ON"))
                {
                    retVal = "Action=8|29=5|31=27|8=5|75=5|77=5|78=5|76=5|99=5|54=5|2=5|3=5|5=5|6=5|79=5";
                }
                else
                {
                    if (IsTabletRequest == true)
                        retVal = "Action=8|31=35|8=17|99=10|3=15|6=15";
                    else
                        retVal = "Action=20|31=55|8=15|99=10";
                }
            }
            else
            {
                if (Session["CULTURE"] != null)
                {
                    // Desktop widths depend only on whether the culture is exactly "en-GB"; every
                    // other culture gets the second list.
                    if (Session["CULTURE"].ToString() == "en-GB")
                        retVal = "Remove=60|Action=180|TrendIndicator=60|1=45|43=60|32=50|31=130|34=65|33=75|35=70|2=70|3=70|5=70|6=70|8=70|9=75|73=80|74=80|75=65|77=65|78=65|76=65|79=80|88=45|99=75|80=65|81=110|82=110|380=150|393=110|1001=280|1003=75|40=45|499=160";
                    else
                        retVal = "Remove=20|Action=140|TrendIndicator=40|1=55|43=60|32=55|31=135|34=70|33=90|35=95|2=75|3=75|5=75|6=75|8=75|9=80|73=85|74=85|75=70|77=70|78=70|76=70|79=85|88=50|99=105|80=70|81=115|82=115|380=120|393=115|1001=280|1003=80|40=50|499=160";
                    // Side effect: the desktop branch also records the session culture in
                    // strLanguage for the markup.
                    strLanguage = Session["CULTURE"].ToString();
                }
            }
        }
        catch (Exception)
        {
            retVal = "";
        }
        return retVal;
    }
    #endregion

    #region btnRefresh
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        RefreshMarketWatch();
    }

    /// <summary>
    /// Re-selects a profile and reloads the watch. Unlike Page_Load's mobile path, it never uses
    /// the session profile and never adds or removes scrips; exceptions here are only logged.
    /// </summary>
    public void RefreshMarketWatch()
    {
        try
        {
            // Clears any message left in the label, such as the LOGINALLOWEDERROR text set in
            // Page_Load.
            lblErrorTxt.Text = string.Empty;

            if (Request.QueryString.Count > 0 && Request.QueryString["PId"] != null && Request.QueryString["PName"] != null)
            {
                lsProfileId = Request.QueryString["PId"].ToString();
                lsProfileName = Request.QueryString["PName"].ToString();
            }
            else
            {
                //Check: MobileRequest,TabRequest or Procced with session Profile
                if (IsMobileRequest == true)
                {
                    _dtMWProfileList = FT.TradingBL.MWProcess.getMarketWatchProfiles(luser, IsMobileRequest);
                }
                else
                {
                    _dtMWProfileList = FT.TradingBL.MWProcess.getMarketWatchProfiles(luser, IsTabletRequest);
                }
                // As in Page_Load, only the first row of the list is used, so it must not be
                // empty.
                ldr = _dtMWProfileList.Rows[0];
                lsProfileId = ldr["ProfileId"].ToString();
                lsProfileName = ldr["ProfileName"].ToString();
            }


            // The watch is reloaded only when both id and name are non-blank after trimming; the
            // links below are set either way.
            if (lsProfileId.Trim().Length > 0 && lsProfileName.Trim().Length > 0)
            {
                LoadMarketWatch(lsProfileId, lsProfileName);
            }
            hlkEditProf.NavigateUrl = "~/LBS/CreateProfileM.aspx?PId=" + lsProfileId + "&PName=" + lsProfileName;
            hlkChangeProf.NavigateUrl = "~/LBS/ProfileMainM.aspx";
            hlkCreateProfile.NavigateUrl = "~/LBS/CreateProfileM.aspx?Mode=N";

        }
        catch (Exception excp)
        {
            ErrorLog.WriteLog("MarketWatch.aspx", "btnRefresh_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, excp);
        }
    }
    #endregion

    /// <summary>
    /// Maps a colour name to a news icon file name. Matching is case-sensitive; an unknown value or
    /// null falls back to the white icon. Example: "GREEN" gives iconNewsBigG.gif.
    /// </summary>
    private string setIndicatorColor(string strIndicator)
    {
        string strColorVal = "iconNewsBigW.gif";
        switch (strIndicator)
        {
            case "RED":
                strColorVal = "iconNewsBigR.gif";
                break;
            case "BLUE":
                strColorVal = "iconNewsBigB.gif";
                break;
            case "WHITE":
                strColorVal = "iconNewsBigW.gif";
                break;
            case "GREEN":
                strColorVal = "iconNewsBigG.gif";
                break;
        }
        return strColorVal;
    }

    /// <summary>
    /// Reloads the profile held in session; both session values must be set, or ToString on null
    /// throws, and this handler has no catch.
    /// </summary>
    protected void TimerMW_Tick(object sender, EventArgs e)
    {
        lsProfileId = Session["profileId"].ToString();
        lsProfileName = Session["profileName"].ToString();
        LoadMarketWatch(lsProfileId, lsProfileName);

    }

    #region Add Scrip

    /// <summary>
    /// Reloads the profile from the database, checks the size limit, looks the scrip up, rejects a
    /// duplicate token and segment pair, then appends the scrip and saves. Each rejection registers
    /// one alert and returns.
    /// </summary>
    public void AddScrip(string strToken, string strMktSegmentId, string strProfileId, string strProfName)
    {
        try
        {
            FT.TradingBL.User lobjFTUser = FT.SessionManager.GetLoggedinUser;
            FT.TradingBL.Profile objProfTemplate = new FT.TradingBL.Profile(lobjFTUser.UserInfo.OCProfileDBConString, strProfileId, strProfName, lobjFTUser.UserCode);
            System.Collections.ObjectModel.Collection<FT.TradingBL.Scrip> objScrips = objProfTemplate.ScripList;

            //'Check for # of scrips per profile
            if (objScrips.Count + 1 > ConfigManager.SCRIPS_PERPROFILE_COUNT)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Add Scrip", "<script>alert('" + MsgManager.GetMsgCodeValue("PR7") + ConfigManager.SCRIPS_PERPROFILE_COUNT + "')</script>");
                return;
            }
            FT.TradingBL.Scrip objScrip1 = new FT.TradingBL.Scrip();
            // A non-numeric token or segment makes Convert.ToInt32 throw; the catch logs it and no
            // alert is shown.
            objScrip1.TokenNo = Convert.ToInt32(strToken);
            objScrip1.MarketSegmentId = Convert.ToInt32(strMktSegmentId);
            FT.TradingBL.Scrip objScrip = null;

            //'Check if the scrip is valid
            System.Collections.ObjectModel.Collection<FT.TradingBL.Scrip> cScrips = FT.TradingBL.Scrip.GetLookupFromDb(lobjFTUser.UserInfo.OMConString, objScrip1);
            // The first lookup match is used; if the lookup returns null, nothing is added and no
            // message appears.
            if (cScrips != null)
                objScrip = cScrips[0];

            if (objScrip != null)
            {
                //'Check for duplicates
                for (int i = 0; i < objScrips.Count; i++)
                {
                    // A duplicate needs both the token and the segment id to match, compared as
                    // strings.
                    if (objScrips[i].TokenNo.ToString() == strToken)
                    {
                        if (objScrips[i].MarketSegmentId.ToString() == strMktSegmentId)
                        {
                            Page.ClientScript.RegisterStartupScript(this.GetType(), "Add Scrip", "<script>alert('" + MsgManager.GetMsgCodeValue("PR6") + "')</script>");
                            return;
                        }
                    }
                }
                //'Add the scrip to the list and save the profile
                objScrips.Add(objScrip);
                objProfTemplate.ScripList = objScrips;
                // The PR1 alert appears only when Save returns 1; any other result is silent.
                if (objProfTemplate.Save(lobjFTUser.UserInfo.OCProfileDBConString) == 1)
                {
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "Add Scrip", "<script>alert('" + MsgManager.GetMsgCodeValue("PR1") + "')</script>");
                }
            }
            

        }
        catch (Exception excp)
        {
            ErrorLog.WriteLog("MarketWatch.aspx", "AddScrip", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, excp);
        }
    }
    #endregion

    #region Remove Scrip

    /// <summary>
    /// Reloads the profile from the database, removes the first scrip matching both segment and
    /// token, and saves.
    /// </summary>
    public void RemoveScrip(string strToken, string strMktSegmentId, string strProfileId, string strProfName)
    {
        try
        {
            FT.TradingBL.User lobjFTUser = FT.SessionManager.GetLoggedinUser;
            FT.TradingBL.Profile objProfTemplate = new FT.TradingBL.Profile(lobjFTUser.UserInfo.OCProfileDBConString, strProfileId, strProfName, lobjFTUser.UserCode);

            System.Collections.ObjectModel.Collection<FT.TradingBL.Scrip> objScrips = objProfTemplate.ScripList;
            // A profile that holds exactly one scrip is never emptied; the PR4 alert is shown
            // instead.
            if (objScrips.Count == 1)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Remove Scrip", "<script>alert('" + MsgManager.GetMsgCodeValue("PR4") + "')</script>");
                return;
            }
            FT.TradingBL.Scrip objScrip = null;
            for (int i = 0; i < objScrips.Count; i++)
            {
                if (objScrips[i].MarketSegmentId.ToString() == strMktSegmentId)
                {
                    if (objScrips[i].TokenNo.ToString() == strToken)
                    {
                        objScrip = objScrips[i];
                        break;
                    }
                }
            }
            // When nothing matches, the unchanged list is still saved, and the PR1 alert can still
            // appear.
            if (objScrip != null)
                objScrips.Remove(objScrip);
            objProfTemplate.ScripList = objScrips;
            // As in AddScrip, the alert appears only when Save returns 1; exceptions are only
            // logged.
            if (objProfTemplate.Save(lobjFTUser.UserInfo.OCProfileDBConString) == 1)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Remove Scrip", "<script>alert('" + MsgManager.GetMsgCodeValue("PR1") + "')</script>");
            }

        }
        catch (Exception excp)
        {
            ErrorLog.WriteLog("MarketWatch.aspx", "RemoveScrip", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, excp);
        }
    }

    #endregion

}
