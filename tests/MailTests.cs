/*
 * End-to-end xUnit tests drive the live admin site through Browser. They cover sign-in, type
 * listing and paging, deleting types with their receivers, receiver editing and validation, and
 * mass sending. Every name and address carries a per-test id, so assertions and pattern matches
 * find only rows this test created.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace EvreTix.Tests
{
    public class MailTests
    {
        /// <summary>
        /// Eight hex characters from an "N"-format GUID; xUnit builds a fresh instance per test, so
        /// each test gets its own value.
        /// </summary>
        private readonly string id = Guid.NewGuid().ToString("N").Substring(0, 8);

        [Fact]
        public void SignedOutAdminSignsInAndReturns()
        {
            // An unauthenticated request must land on the login page, and the later successful
            // post must return to the page first asked for.
            Browser browser = new Browser().Get("Mail/UpdateReceive.aspx");
            Assert.EndsWith("/AdminZone/Login.aspx", browser.Url.AbsolutePath);
            browser.Post("TxtUserName", "admin", "TxtPassword", "wrong", "BtnLogin", "登录");
            // A failed sign-in writes the alert and stays on the login page, whose hidden fields
            // let the next post proceed.
            Assert.Contains("alert('用户名或密码错误！')", browser.Html);
            Assert.EndsWith("/AdminZone/Login.aspx", browser.Url.AbsolutePath);
            browser.Post("TxtUserName", "admin", "TxtPassword", "admin888", "BtnLogin", "登录");
            Assert.EndsWith("/AdminZone/Mail/UpdateReceive.aspx", browser.Url.AbsolutePath);
        }

        [Fact]
        public void TypesAreAddedRenamedAndPaged()
        {
            Browser browser = new Browser();
            int first = browser.AddType("甲" + id);
            int second = browser.AddType("乙旧" + id);
            // Type= opens the existing name for editing, and posting a new name must report
            // success.
            browser.Get("Mail/TypeUpdate.aspx?Type=" + second);
            Assert.Contains("value=\"乙旧" + id + "\"", browser.Html);
            browser.Post("tbxTypeName", "乙" + id, "Button1", "保存");
            Assert.Contains("修改成功", browser.Html);

            browser.Get("Mail/TypeSet.aspx?txtPage=1&type=a%20b");
            // The a%20b parameter must come back in the first-page link re-encoded as a+b.
            Assert.Contains("&type=a+b>首页</a>", browser.Html);
            string pages = Regex.Match(browser.Html, "<span id=\"Allpage\">(\\d+)</span>").Groups[1].Value;
            // With txtPage=1 the page count is expected to equal the row count.
            Assert.Contains("<span id=\"Allnum\">" + pages + "</span>", browser.Html);
            // Asks for the page before the last, where the first added type should sit; e.g. 40
            // pages gives CurrentPage=39.
            browser.Get("Mail/TypeSet.aspx?txtPage=1&CurrentPage=" + (int.Parse(pages) - 1));
            Assert.Contains("<td>" + first + "</td><td>甲" + id + "</td>", browser.Html);
            // Choosing the last page through the DropDownList1 post-back must show the second type
            // and not the first.
            browser.Post("__EVENTTARGET", "DropDownList1", "DropDownList1", pages, "txtPage", "1");
            Assert.Contains("<td>" + second + "</td><td>乙" + id + "</td>", browser.Html);
            Assert.DoesNotContain("甲" + id, browser.Html);
        }

        [Fact]
        public void DeletingATypeRemovesItWithItsReceivers()
        {
            Browser browser = Browser.SignedIn();
            int withReceivers = browser.AddType("删甲" + id);
            browser.AddReceiver("删", "del" + id + "@evretix.test", withReceivers);
            int empty = browser.AddType("删乙" + id);
            foreach (int type in new int[] { withReceivers, empty })
            {
                browser.Get("Mail/TypeSet.aspx?txtPage=10000");
                // Takes the first __doPostBack target after this type's TypeInfo link. The HTML
                // quotes its argument with &#39;, hence the pattern.
                string link = Regex.Match(browser.Html, "TypeInfo.aspx\\?Type=" + type + "\"[\\s\\S]*?__doPostBack\\(&#39;([^&]+)&#39;").Groups[1].Value;
                browser.Post("__EVENTTARGET", link, "txtPage", "10000");
                Assert.DoesNotContain("<td>" + type + "</td>", browser.Get("Mail/TypeSet.aspx?txtPage=10000").Html);
            }
            // The receiver added under the first type must be gone along with it, and the type
            // without receivers must delete as well.
            Assert.DoesNotContain("del" + id, browser.Get("Mail/TypeInfo.aspx?Type=" + withReceivers).Html);
        }

        [Fact]
        public void ReceiversAreAddedListedByTypeAndEdited()
        {
            Browser browser = Browser.SignedIn();
            int type = browser.AddType("收" + id);
            browser.AddReceiver("张三", "zhang" + id + "@evretix.test", type);
            browser.AddReceiver("李四", "li" + id + "@evretix.test", type);
            browser.Get("Mail/TypeInfo.aspx?Type=" + type);
            Assert.Contains("<td>张三</td><td>zhang" + id + "@evretix.test</td>", browser.Html);
            Assert.Contains("<td>李四</td><td>li" + id + "@evretix.test</td>", browser.Html);

            // Takes the first edit link on the type page, which the next assertions expect to be
            // 张三.
            string receiver = Regex.Match(browser.Html, "UpdateReceive.aspx\\?ID=(\\d+)").Groups[1].Value;
            browser.Get("Mail/UpdateReceive.aspx?ID=" + receiver);
            Assert.Contains("value=\"张三\"", browser.Html);
            Assert.Contains("value=\"zhang" + id + "@evretix.test\"", browser.Html);
            browser.Post("tbxUserName", "张三丰", "tbxUserMail", "feng" + id + "@evretix.test", "Type", type.ToString(), "Button1", "保存");
            Assert.Contains("修改成功", browser.Html);
            Assert.Contains("<td>张三丰</td><td>feng" + id + "@evretix.test</td>", browser.Get("Mail/TypeInfo.aspx?Type=" + type).Html);
        }

        [Fact]
        public void InvalidAddressOrMissingTypeSavesNothing()
        {
            Browser browser = Browser.SignedIn();
            int type = browser.AddType("拒" + id);
            // An address without a dotted domain fails the e-mail check, and type 0 means no type
            // was chosen. Neither may save a row, checked under the real type and under 0.
            browser.AddReceiver("王五", "wang" + id + "@invalid", type);
            Assert.Contains("您输入的邮箱不合法！", browser.Html);
            browser.AddReceiver("王五", "wang" + id + "@evretix.test", 0);
            Assert.Contains("请选择分类！", browser.Html);
            Assert.DoesNotContain("wang" + id, browser.Get("Mail/TypeInfo.aspx?Type=" + type).Html);
            Assert.DoesNotContain("wang" + id, browser.Get("Mail/TypeInfo.aspx?Type=0").Html);
        }

        private Browser ChooseType(out int type)
        {
            Browser browser = Browser.SignedIn();
            type = browser.AddType("发" + id);
            browser.AddReceiver("甲", "a" + id + "@evretix.test", type);
            browser.AddReceiver("乙", "b" + id + "@evretix.test", type);
            browser.Get("Mail/MailMorSend.aspx");
            // The mass-send page must show the unresolved {$Title/} label once its HTML is
            // decoded.
            Assert.Contains("{$Title/}", WebUtility.HtmlDecode(browser.Html));
            // Setting __EVENTTARGET to Type fires the type list's post-back, so the page fills the
            // receiver list for the chosen type.
            return browser.Post("__EVENTTARGET", "Type", "Type", type.ToString());
        }

        [Fact]
        public void TemplateIsSentToEveryReceiverOfTheType()
        {
            int type;
            Browser browser = ChooseType(out type);
            Assert.Contains(">a" + id + "@evretix.test</option>", browser.Html);
            Assert.Contains(">b" + id + "@evretix.test</option>", browser.Html);
            // Sends back the default template, so each mail must contain the subject in a
            // paragraph and the sender name, with no label left.
            string template = WebUtility.HtmlDecode(Regex.Match(browser.Html, "<textarea[^>]*>\\s*([^<]*)</textarea>").Groups[1].Value);
            browser.Post("Type", type.ToString(), "TxtSubject", "通知" + id, "TxtContent", template, "txtSendFrom", "网站管理员",
                "TxtSenderEmail", "webmaster@evretix.local", "RadlPriority", "0", "BtnSend", "发送");
            Assert.Contains("SetCompleted();", browser.Html);
            Assert.Contains("发送成功2封邮件，发送失败0封邮件", browser.Html);
            foreach (string to in new string[] { "a", "b" })
            {
                string body = Browser.LastMailTo(to + id + "@evretix.test");
                Assert.Contains("<p>通知" + id + "</p>", body);
                Assert.Contains("网站管理员", body);
                Assert.DoesNotContain("{$", body);
            }
        }

        [Fact]
        public void ChosenReceiverGetsErrorTextForUnknownLabel()
        {
            int type;
            Browser browser = ChooseType(out type);
            // Posting b's option value as txtSendTo limits the send to b. Because every run uses a
            // new id, a has no mail in the log at all.
            string second = Regex.Match(browser.Html, "value=\"(\\d+)\">b" + id).Groups[1].Value;
            browser.Post("Type", type.ToString(), "txtSendTo", second, "TxtSubject", "标签" + id, "TxtContent", "<p>{$Foo/}</p>",
                "RadlPriority", "2", "BtnSend", "发送");
            Assert.Contains("发送成功1封邮件，发送失败0封邮件", browser.Html);
            // The unknown label is replaced by its error text, which forms the whole body.
            Assert.Equal("<p>[标签Foo不存在]</p>", Browser.LastMailTo("b" + id + "@evretix.test"));
            Assert.Null(Browser.LastMailTo("a" + id + "@evretix.test"));
        }

        [Fact]
        public void ClearEmptiesTheForm()
        {
            int type;
            // Clearing after a type was chosen must drop its receiver options and leave the
            // content textarea empty.
            Browser browser = ChooseType(out type).Post("Type", type.ToString(), "TxtSubject", "清除", "BtnClear", "清除");
            Assert.DoesNotContain("@evretix.test</option>", browser.Html);
            Assert.Contains("<input type=\"text\" name=\"TxtSubject\"", browser.Html);
            Assert.Matches("<textarea[^>]*>\\s*</textarea>", browser.Html);
        }
    }
}
