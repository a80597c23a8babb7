/*
 * Shared web helpers: the signed-in user in session state, user-agent tests for phones and
 * tablets, a stylesheet link builder, app settings read once into static fields, and one call that
 * runs parameterised SQL against SQLite and returns a DataTable. The session, user-agent and path
 * helpers read HttpContext.Current, so they work only while a request is being handled.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using Mono.Data.Sqlite;

namespace FT
{
    public class BasePage : System.Web.UI.Page
    {
        /// <summary>
        /// App-relative path; the leading ~ has to be resolved to a real URL before it is sent to a
        /// browser.
        /// </summary>
        public static string IMAGESFolder = "~/Images/";
    }

    public static class SessionManager
    {
        /// <summary>The signed-in user kept in the session</summary>
        public static FT.TradingBL.User GetLoggedinUser
        {
            // Returns null when nothing is stored under the key yet; a stored value of another
            // type makes the cast throw.
            get { return (FT.TradingBL.User)HttpContext.Current.Session["LoggedinUser"]; }
            set { HttpContext.Current.Session["LoggedinUser"] = value; }
        }
    }

    public static class Utility
    {
        private static string UserAgent
        {
            // Falls back to an empty string when the request has no User-Agent header, so the
            // Contains calls below never run on null.
            get { return HttpContext.Current.Request.UserAgent ?? ""; }
        }

        public static bool IsMobileDevice()
        {
            // Android counts as a phone only when "Mobile" also appears; an agent with "Android"
            // but no "Mobile" is treated as a tablet by IsTabletDevice.
            return UserAgent.Contains("iPhone") || UserAgent.Contains("iPod") || (UserAgent.Contains("Android") && UserAgent.Contains("Mobile"));
        }

        public static bool IsTabletDevice()
        {
            return UserAgent.Contains("iPad") || (UserAgent.Contains("Android") && !UserAgent.Contains("Mobile"));
        }

        public static string IncludeCSS(string strName)
        {
            // Example: "Main", with the app at the site root, gives href="/CSS/Main.css"; pass the
            // name without the .css extension.
            return "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + VirtualPathUtility.ToAbsolute("~/CSS/" + strName + ".css") + "\" />";
        }
    }

    public static class ConfigManager
    {
        /// <summary>
        /// Each field is read once, when the class is first used, so later changes to AppSettings
        /// are not seen; a missing key leaves the string null.
        /// </summary>
        public static readonly string CONST_SOR_ALLOWED = Setting("CONST_SOR_ALLOWED");
        public static readonly string CONST_ALERT_ALLOWED = Setting("CONST_ALERT_ALLOWED");
        public static readonly string CONST_NETNET_CONTENT_STATUS = Setting("CONST_NETNET_CONTENT_STATUS");
        public static readonly string CONST_NETNET_CONTENT_TITLE = Setting("CONST_NETNET_CONTENT_TITLE");
        public static readonly string CONST_NEWS_ALLOWED = Setting("CONST_NEWS_ALLOWED");
        public static readonly string CONST_NEWS_GLOBAL_INDICATOR = Setting("CONST_NEWS_GLOBAL_INDICATOR");
        public static readonly string COMBINEDDEPTH_STATUS = Setting("COMBINEDDEPTH_STATUS");
        public static readonly string ABBREVIATION_FLAG = Setting("ABBREVIATION_FLAG");
        public static readonly string CHART_ACTIVE_STATUS = Setting("CHART_ACTIVE_STATUS");
        /// <summary>
        /// Convert.ToInt32 turns a missing key (null) into 0, while a non-numeric value throws and
        /// makes the whole class fail to initialise.
        /// </summary>
        public static readonly int SCRIPS_PERPROFILE_COUNT = Convert.ToInt32(Setting("SCRIPS_PERPROFILE_COUNT"));
        public static readonly string MKT_TIME_INTERVAL_LBS_STRING = Setting("MKT_TIME_INTERVAL_LBS_STRING");
        public static readonly string MOBILE_MARKETWATCH_COLUMN_INCREASE = Setting("MOBILE_MARKETWATCH_COLUMN_INCREASE");
        public static readonly string CONST_NEWS_DEFAULT_INDICATOR_COLOUR = Setting("CONST_NEWS_DEFAULT_INDICATOR_COLOUR");
        public static readonly string CONST_NEWS_UNREAD_INDICATOR_COLOUR = Setting("CONST_NEWS_UNREAD_INDICATOR_COLOUR");
        public static readonly string CONST_NEWS_READ_INDICATOR_COLOUR = Setting("CONST_NEWS_READ_INDICATOR_COLOUR");
        public static readonly string ADDENDUM_NOTICE_DISPLAY_FLAG = Setting("ADDENDUM_NOTICE_DISPLAY_FLAG");
        public static readonly string ADDENDUM_NOTICE_DISPLAY_URL = Setting("ADDENDUM_NOTICE_DISPLAY_URL");

        public static string Setting(string strKey)
        {
            return ConfigurationManager.AppSettings[strKey];
        }
    }

    /// <summary>Runs one SQL text on the database, its parameters named @p0, @p1, ...</summary>
    public static class DataHelper
    {
        public static DataTable GetTable(string strConString, string strSql, params object[] args)
        {
            using (SqliteConnection con = new SqliteConnection(strConString))
            using (SqliteCommand cmd = new SqliteCommand(strSql, con))
            {
                // Argument i is bound as @pi, so the SQL must name the parameters @p0, @p1 ... in
                // the order they are passed; with no arguments, no parameters are added.
                for (int i = 0; i < args.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, args[i]);
                DataTable dt = new DataTable();
                // Fill opens the closed connection and closes it again; a statement that returns
                // no rows still yields an empty table, so callers can use this method for writes
                // too.
                new SqliteDataAdapter(cmd).Fill(dt);
                return dt;
            }
        }
    }
}
