/*
 * Finds the notices of the user's group that the user has not yet accepted and returns them in a
 * GenericResponse; database errors are logged instead of thrown, which leaves ResponseStatus
 * false.
 */
using System;
using System.Configuration;
using System.Data;
using FT.GenericBL;

namespace FT.UserMgmt
{
    public class AddedumNotice
    {
        public string GroupID;
        public string UserId;

        /// <summary>The notices of the group that the user has not accepted, in one row</summary>
        public GenericResponse GetAccepetdNoticeStatus()
        {
            GenericResponse objResp = new GenericResponse();
            try
            {
                objResp.ResponseDataset = new DataSet();
                // group_concat collapses the matches into one row of '|'-joined texts and ids;
                // with no pending notices the row still exists, but both values are NULL.
                objResp.ResponseDataset.Tables.Add(DataHelper.GetTable(ConfigurationManager.ConnectionStrings["OCProfileDB"].ConnectionString,
                    "SELECT group_concat(NoticeText, '|') AS [Notice List], group_concat(NoticeId, '|') AS [Notice ID List] FROM Notices " +
                    "WHERE GroupId = @p0 AND NoticeId NOT IN (SELECT NoticeId FROM AcceptedNotices WHERE UserId = @p1)", GroupID, UserId));
                objResp.ResponseStatus = true;
            }
            catch (Exception excp)
            {
                ErrorLog.WriteLog("AddedumNotice", "GetAccepetdNoticeStatus", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, excp);
            }
            return objResp;
        }
    }
}
