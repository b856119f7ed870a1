/*
 * Drives the running admin site over HTTP as a browser would, keeping cookies in one client so a
 * sign-in carries over to later requests. Get and Post both end in Load, which records the final
 * URL after redirects and the page HTML. Post reads that HTML, so a page must be loaded first.
 * Helpers add types and receivers through the real forms and read sent mail from a log file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;

namespace EvreTix.Tests
{
    /// <summary>
    /// 像浏览器一样访问运行中的网站：打开页面，带隐藏字段回发表单
    /// </summary>
    public class Browser
    {
        private static readonly Uri Root = new Uri("http://127.0.0.1:8080/AdminZone/");
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        public Uri Url;
        public string Html;

        public static Browser SignedIn()
        {
            return new Browser().Get("Login.aspx").Post("TxtUserName", "admin", "TxtPassword", "admin888", "BtnLogin", "登录");
        }

        public Browser Get(string path)
        {
            return Load(client.GetAsync(new Uri(Root, path)).Result);
        }

        public Browser Post(params string[] nameValues)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            // Hidden inputs such as view state are copied back first so the server accepts the
            // post-back. The pattern expects attributes in type, name, id, value order.
            foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
            {
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            }
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                // Arguments come in name, value pairs and override hidden fields of the same name;
                // an odd count throws on the last index.
                form[nameValues[i]] = nameValues[i + 1];
            }
            string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form method=\"post\" action=\"([^\"]*)\"").Groups[1].Value);
            // The action is resolved against the current page URL, so a relative action stays in
            // the same folder.
            return Load(client.PostAsync(new Uri(Url, action), new FormUrlEncodedContent(form)).Result);
        }

        private Browser Load(HttpResponseMessage response)
        {
            Url = response.RequestMessage.RequestUri;
            Html = response.Content.ReadAsStringAsync().Result;
            return this;
        }

        public int AddType(string name)
        {
            Get("Mail/TypeUpdate.aspx").Post("tbxTypeName", name, "Button1", "保存");
            Get("Mail/TypeSet.aspx?txtPage=10000");
            // Reads the ID from the cell just before the name. The name goes into the pattern
            // unescaped, so it must not contain regex characters.
            return int.Parse(Regex.Match(Html, "<td>(\\d+)</td><td>" + name + "</td>").Groups[1].Value);
        }

        public void AddReceiver(string name, string address, int type)
        {
            Get("Mail/UpdateReceive.aspx").Post("tbxUserName", name, "tbxUserMail", address, "Type", type.ToString(), "Button1", "保存");
        }

        /// <summary>
        /// 邮件服务器替身日志(MAIL_LOG)中发给该地址的最后一封邮件的正文
        /// </summary>
        public static string LastMailTo(string address)
        {
            string body = null;
            string log = File.ReadAllText(Environment.GetEnvironmentVariable("MAIL_LOG"));
            // Each match is one message to the address: its quoted lines after the blank b'' line
            // up to the END MESSAGE marker. Prefixes, quotes and newlines are stripped, and the
            // rest is Base64-decoded as UTF-8. The loop keeps the last match, and null means none.
            foreach (Match m in Regex.Matches(log, "b'To: " + Regex.Escape(address) + "'[\\s\\S]*?\nb''\n((?:b'[^']*'\n)+)-+ END MESSAGE"))
            {
                body = Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Replace(m.Groups[1].Value, "b'|'|\n", "")));
            }
            return body;
        }
    }
}
