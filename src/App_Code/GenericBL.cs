/*
 * Cross-cutting services: appending exception details to a text log under App_Data, looking up
 * message texts by code in an XML file there, a status-plus-DataSet reply shape for business
 * methods, and turning name/value pairs into an encrypted hex query string. The log and message
 * helpers touch their file again on every call.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web.Hosting;
using System.Xml.Linq;

namespace FT.GenericBL
{
    public static class GenericConfigManager
    {
        public static readonly string EXCEPTION_STACKTRACE_STATUS = FT.ConfigManager.Setting("EXCEPTION_STACKTRACE_STATUS");
    }

    public static class ErrorLog
    {
        public static void WriteLog(string strPage, string strMethod, string strStackTraceStatus, Exception excp)
        {
            // The stack trace is added only when the status is exactly "ON"; AppendAllText creates
            // the file if it does not exist.
            File.AppendAllText(HostingEnvironment.MapPath("~/App_Data/ErrorLog.txt"), DateTime.Now + " " + strPage + " " + strMethod + ": " + excp.Message
                + (strStackTraceStatus == "ON" ? Environment.NewLine + excp.StackTrace : "") + Environment.NewLine);
        }
    }

    public static class MsgManager
    {
        public static string GetMsgCodeValue(string strCode)
        {
            // Searches only the direct children of the root element; if none has a matching Code
            // attribute, First throws InvalidOperationException.
            return XElement.Load(HostingEnvironment.MapPath("~/App_Data/Messages.xml")).Elements().First(e => (string)e.Attribute("Code") == strCode).Value;
        }
    }

    public class GenericResponse
    {
        public bool ResponseStatus;
        public DataSet ResponseDataset;
    }

    public static class CryptoQueryStringHandler
    {
        /// <summary>The pairs as a query string with its checksum, AES-encrypted with a key made from strKey, as hex</summary>
        public static string EncryptQueryStrings(NameValueCollection queryStrings, string strKey)
        {
            string strQuery = string.Join("&", queryStrings.AllKeys.Select(k => k + "=" + queryStrings[k]).ToArray());
            // The MD5 checksum of the joined text is appended as one more pair, so "a=1&b=2"
            // becomes "a=1&b=2&checksum=" followed by 32 hex digits.
            byte[] data = Encoding.UTF8.GetBytes(strQuery + "&checksum=" + Hex(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strQuery))));
            using (Aes aes = Aes.Create())
            {
                // SHA-256 gives 32 bytes, so AES runs with a 256-bit key; the IV is the 16-byte
                // MD5 of that key, so the same pairs and key give the same output each time.
                aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(strKey));
                aes.IV = MD5.Create().ComputeHash(aes.Key);
                return Hex(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static string Hex(byte[] bytes)
        {
            // BitConverter writes bytes as "0A-FF"; removing the dashes gives uppercase "0AFF".
            return BitConverter.ToString(bytes).Replace("-", "");
        }
    }
}
