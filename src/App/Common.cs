/*
 * Helpers shared by admin pages: an IP allow-list check, message pages, script alerts, an e-mail
 * pattern test and appSettings readers. WriteErrMsg and WriteSuccessMsg both go through WriteMsg,
 * which ends the response, so a caller stops processing there.
 */
using System;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Web;

namespace EvreTix.Common
{
    public static class function
    {
        /// <summary>
        /// 后台访问规则：不在允许列表中的IP地址不能访问(列表为空时不限制)
        /// </summary>
        public static void AccessRule()
        {
            string allow = ConfigurationManager.AppSettings["AdminAllowIP"];
            if (!string.IsNullOrEmpty(allow) && Array.IndexOf(allow.Split(','), HttpContext.Current.Request.UserHostAddress) < 0)
            {
                WriteErrMsg("您的IP地址不允许访问后台");
            }
        }

        public static void WriteErrMsg(string msg)
        {
            WriteMsg("错误信息", msg);
        }

        public static void WriteSuccessMsg(string msg)
        {
            WriteMsg("成功信息", msg);
        }

        private static void WriteMsg(string title, string msg)
        {
            HttpResponse response = HttpContext.Current.Response;
            // Only the message is HTML-encoded; the title is always one of the two fixed strings
            // passed by the callers.
            response.Write("<div><h3>" + title + "</h3><p>" + HttpUtility.HtmlEncode(msg) + "</p><a href=\"Mail.aspx\">返回</a></div>");
            response.End();
        }

        public static void Alert(string msg)
        {
            // The encoding escapes quotes and backslashes so the message cannot close the
            // single-quoted string. Unlike WriteMsg, the response continues afterwards.
            HttpContext.Current.Response.Write("<script>alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');</script>");
        }
    }

    public static class DataValidator
    {
        public static bool IsEmail(string str)
        {
            return Regex.IsMatch(str, @"^[\w-]+(\.[\w-]+)*@[\w-]+(\.[\w-]+)+$");
        }
    }

    /// <summary>
    /// 网站配置，读取 web.config 的 appSettings
    /// </summary>
    public static class SiteConfig
    {
        public static class SiteInfo
        {
            public static string Webmaster { get { return ConfigurationManager.AppSettings["Webmaster"]; } }
            public static string WebmasterEmail { get { return ConfigurationManager.AppSettings["WebmasterEmail"]; } }
        }

        public static class MailConfig
        {
            public static string MailServerList { get { return ConfigurationManager.AppSettings["MailServerList"]; } }
        }
    }
}
