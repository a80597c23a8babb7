/*
 * Models users, scrips, watch-list profiles and their column templates, read from SQLite through
 * DataHelper, and builds the market-watch grid. CreateMktWatchTable picks the template columns for
 * the device and stores them, so it must run before ColsArr or ColNameArr. PopulateMktWatch then
 * adds a row per scrip, and GetMWDataSetWithTochLineData fills prices by matching rows to the same
 * scrip list by position.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using FT.GenericBL;

namespace FT.TradingBL
{
    public enum Exchanges { NSEEQ = 1, BSEEQ = 2 }

    public class UserInfo
    {
        /// <summary>
        /// Each UserInfo reads its own copy of these strings; a missing connection-string name
        /// makes the indexer return null and the constructor throw.
        /// </summary>
        public string OCProfileDBConString = ConfigurationManager.ConnectionStrings["OCProfileDB"].ConnectionString;
        public string OMConString = ConfigurationManager.ConnectionStrings["OM"].ConnectionString;
        public string OFConString = ConfigurationManager.ConnectionStrings["OF"].ConnectionString;
    }

    public class User
    {
        public UserInfo UserInfo = new UserInfo();
        public int UserCode;
        public string UserId;
        public string GroupId;
        public string LoginMode;
        public NameValueCollection ExchangesAllowed;
        public string NewsVendorId;
        public string NewsCategories;
        public string LoginAllowed;
        /// <summary>
        /// Holds {id, name}; both entries stay null until something writes into the array returned
        /// by LastViewedMobileProfile.
        /// </summary>
        private string[] _lastViewedMobileProfile = new string[2];

        public User(int userCode)
        {
            // Rows[0] throws when no user has this code.
            DataRow dr = DataHelper.GetTable(UserInfo.OCProfileDBConString, "SELECT * FROM Users WHERE UserCode = @p0", userCode).Rows[0];
            UserCode = userCode;
            UserId = dr["UserId"].ToString();
            GroupId = dr["GroupId"].ToString();
            LoginMode = dr["LoginMode"].ToString();
            // The column holds text shaped like a query string; for example, "x=1&y=2" gives the
            // keys x and y.
            ExchangesAllowed = HttpUtility.ParseQueryString(dr["ExchangesAllowed"].ToString());
            NewsVendorId = dr["NewsVendorId"].ToString();
            NewsCategories = dr["NewsCategories"].ToString();
            LoginAllowed = dr["LoginAllowed"].ToString();
        }

        /// <summary>{id, name} of the profile last viewed on a device in this session</summary>
        public string[] LastViewedMobileProfile()
        {
            // Returns the field itself, not a copy, so writing into the result changes what later
            // calls see.
            return _lastViewedMobileProfile;
        }
    }

    public static class CommonMethods
    {
        public static DataSet GetLBSOCDateTime(string strConString, string strUserCode)
        {
            DataSet ds = new DataSet();
            // One row with one column, FinalDateTime, in SQLite's "YYYY-MM-DD HH:MM:SS" text form,
            // using the local time of the database process.
            ds.Tables.Add(DataHelper.GetTable(strConString, "SELECT datetime('now', 'localtime') AS FinalDateTime"));
            return ds;
        }

        public static string ReturnLoginAllowedArray(string strLoginAllowed)
        {
            // Example: "A|B" gives "['A','B']"; an empty string gives "['']".
            return "['" + strLoginAllowed.Replace("|", "','") + "']";
        }
    }

    public class Scrip
    {
        public int TokenNo;
        public int MarketSegmentId;
        public string ScripName;

        public static Collection<Scrip> GetLookupFromDb(string strOMConString, Scrip objScrip)
        {
            DataTable dt = DataHelper.GetTable(strOMConString, "SELECT * FROM Scrips WHERE TokenNo = @p0 AND MarketSegmentId = @p1", objScrip.TokenNo, objScrip.MarketSegmentId);
            // Returns null, not an empty collection, when nothing matches, so callers must test
            // for null.
            return dt.Rows.Count == 0 ? null : ToCollection(dt);
        }

        internal static Collection<Scrip> ToCollection(DataTable dt)
        {
            Collection<Scrip> scrips = new Collection<Scrip>();
            foreach (DataRow dr in dt.Rows)
                scrips.Add(new Scrip { TokenNo = Convert.ToInt32(dr["TokenNo"]), MarketSegmentId = Convert.ToInt32(dr["MarketSegmentId"]), ScripName = dr["ScripName"].ToString() });
            return scrips;
        }
    }

    public class Template
    {
        public string TemplateName;
        public string SortColumnId;
        public bool IsDefault;
        public DataTable Columns;
    }

    public class Profile
    {
        public Template TemplateHnd = new Template();
        public Collection<Scrip> ScripList { get; set; }
        private string ProfileId;

        /// <summary>The shared profile "100"</summary>
        public Profile(string strConString, string strProfileId, string strProfileName) : this(strConString, strProfileId, strProfileName, DBNull.Value) { }

        public Profile(string strConString, string strProfileId, string strProfileName, int userCode) : this(strConString, strProfileId, strProfileName, (object)userCode) { }

        private Profile(string strConString, string strProfileId, string strProfileName, object userCode)
        {
            ProfileId = strProfileId;
            // For the shared profile, userCode is DBNull, and SQLite's IS then matches rows whose
            // UserCode is NULL; with a number, IS acts like =. Rows[0] throws if the profile is
            // not found.
            DataRow dr = DataHelper.GetTable(strConString, "SELECT t.* FROM Profiles p JOIN Templates t ON t.TemplateId = p.TemplateId WHERE p.ProfileId = @p0 AND p.UserCode IS @p1", strProfileId, userCode).Rows[0];
            TemplateHnd.TemplateName = dr["TemplateName"].ToString();
            TemplateHnd.SortColumnId = dr["SortColumnId"].ToString();
            TemplateHnd.IsDefault = Convert.ToBoolean(dr["IsDefault"]);
            TemplateHnd.Columns = DataHelper.GetTable(strConString, "SELECT * FROM TemplateColumns WHERE TemplateId = @p0 ORDER BY ColumnOrder", dr["TemplateId"]);
            // The inner join drops profile entries that have no matching Scrips row, and
            // ScripOrder sets the list order.
            ScripList = Scrip.ToCollection(DataHelper.GetTable(strConString, "SELECT s.* FROM ProfileScrips p JOIN Scrips s USING (MarketSegmentId, TokenNo) WHERE p.ProfileId = @p0 ORDER BY p.ScripOrder", strProfileId));
        }

        /// <summary>Writes the scrip list back, in order; 1 when saved</summary>
        public int Save(string strConString)
        {
            // The delete and every insert run in one script between BEGIN and COMMIT, so the list
            // is replaced as a whole; an empty list just clears the profile.
            string strSql = "BEGIN; DELETE FROM ProfileScrips WHERE ProfileId = @p0;";
            for (int i = 0; i < ScripList.Count; i++)
                strSql += string.Format(" INSERT INTO ProfileScrips VALUES (@p0, {0}, {1}, {2});", i, ScripList[i].MarketSegmentId, ScripList[i].TokenNo);
            DataHelper.GetTable(strConString, strSql + " COMMIT;", ProfileId);
            return 1;
        }
    }

    public class MWProcess
    {
        public string ActionFlag = "N";
        private DataRow[] _columns;

        /// <summary>ProfileId, ProfileName; the first row is the profile to show</summary>
        public static DataTable getMarketWatchProfiles(User objUser, bool fromDevice)
        {
            DataTable dt = DataHelper.GetTable(objUser.UserInfo.OCProfileDBConString,
                "SELECT ProfileId, ProfileName FROM Profiles WHERE UserCode = @p0 OR ProfileId = '100' ORDER BY UserCode IS NULL, ProfileId", objUser.UserCode);
            if (fromDevice && objUser.LastViewedMobileProfile()[0] != null)
            {
                // A copy of the last-viewed {id, name} is inserted first, making it the profile to
                // show; that profile may then appear twice.
                DataRow dr = dt.NewRow();
                dr.ItemArray = objUser.LastViewedMobileProfile();
                dt.Rows.InsertAt(dr, 0);
            }
            return dt;
        }

        public DataTable CreateMktWatchTable(Template objTemplate, bool fromMobile, bool fromTablet)
        {
            // Phones and tablets get the Action column (flag "Y"). A tablet uses the Tablet filter
            // even when fromMobile is also true, and an empty filter selects every template
            // column.
            ActionFlag = fromMobile || fromTablet ? "Y" : "N";
            _columns = objTemplate.Columns.Select(fromTablet ? "Tablet = 1" : fromMobile ? "Phone = 1" : "");
            DataTable dt = new DataTable();
            dt.Columns.Add("TokenNo");
            dt.Columns.Add("MktSegId");
            foreach (DataRow drColumn in _columns)
                dt.Columns.Add(drColumn["ColumnId"].ToString());
            return dt;
        }

        public string ColsArr()
        {
            // Follows the same order as the table's columns after the two keys, so entry i here
            // and in ColNameArr describe the same column, joined with the '|' that the market
            // watch control splits on.
            return string.Join("|", _columns.Select(c => c["ColumnId"].ToString()).ToArray());
        }

        public string ColNameArr()
        {
            return string.Join("|", _columns.Select(c => c["ColumnName"].ToString()).ToArray());
        }

        /// <summary>A row per scrip of the profile; 0 on success</summary>
        public int PopulateMktWatch(Profile objProfile, DataTable dt)
        {
            try
            {
                foreach (Scrip objScrip in objProfile.ScripList)
                {
                    DataRow dr = dt.NewRow();
                    dr["TokenNo"] = objScrip.TokenNo;
                    dr["MktSegId"] = objScrip.MarketSegmentId;
                    // Writes the scrip name into the column named "31"; if the chosen template
                    // lacks that column, the indexer throws, and the method logs the error and
                    // returns 1.
                    dr["31"] = objScrip.ScripName;
                    dt.Rows.Add(dr);
                }
                return 0;
            }
            catch (Exception excp)
            {
                ErrorLog.WriteLog("MWProcess", "PopulateMktWatch", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, excp);
                return 1;
            }
        }

        /// <summary>Fills the price columns of each scrip's row from the touchline data</summary>
        public static void GetMWDataSetWithTochLineData(Collection<Scrip> scrips, DataTable dt, string strOFConString)
        {
            // Row i of dt is taken to be scrips[i], so dt must hold the rows in the list's order,
            // as PopulateMktWatch adds them from ScripList. One query runs per scrip, and
            // touchline ColumnIds with no matching column in dt are skipped.
            for (int i = 0; i < scrips.Count; i++)
                foreach (DataRow drTouchline in DataHelper.GetTable(strOFConString, "SELECT ColumnId, Value FROM Touchline WHERE MarketSegmentId = @p0 AND TokenNo = @p1",
                    scrips[i].MarketSegmentId, scrips[i].TokenNo).Rows)
                    if (dt.Columns.Contains(drTouchline[0].ToString()))
                        dt.Rows[i][drTouchline[0].ToString()] = drTouchline[1];
        }
    }
}
