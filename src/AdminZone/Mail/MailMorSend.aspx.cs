/*
 * Admin page that mails one composed message to addresses from the receiver list, after checking
 * login and the EmailManage permission on every load. Choosing a receiver type fills the address
 * list, and choosing a template copies its content into the body box. On send, GetMailInfo builds
 * a single MailInfo whose body GetContent expands through label and shop processing. The click
 * handler then sets each address in turn as ToAddress and counts queued sends against failed ones.
 * When no address is selected, every listed address is used and a progress bar is streamed to the
 * browser through the three progress methods.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.BLL;
using System.Net.Mail;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.Components;
using System.Text.RegularExpressions;
using System.IO;

public partial class manage_Mail_MailMorSend : CustomerPageAction
{
    /// <summary>
    /// Its SysLabelProc turns one label tag into text inside GetContent.
    /// </summary>
    B_MailHtml bm = new B_MailHtml();
    /// <summary>
    /// Its CreateShopHtml runs over the whole body before each tag replacement and once after the
    /// loop in GetContent.
    /// </summary>
    B_CreateShopHtml bc = new B_CreateShopHtml();
    B_CreateHtml bch = new B_CreateHtml();
    B_Admin badmin = new B_Admin();
    B_MailSet bll = new B_MailSet();
    DataTable dt = new DataTable();
    /// <summary>
    /// Template rows from bindtemp; Page_Load reads them right after binding to decide whether a
    /// placeholder entry is needed.
    /// </summary>
    DataTable dts = new DataTable();

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected DropDownList MailTemp;
    protected DropDownList Type;
    protected ListBox txtSendTo;
    protected TextBox TxtSubject;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected TextBox TxtContent;
    protected TextBox txtSendFrom;
    protected TextBox TxtSenderEmail;
    protected Label Label2;
    protected RegularExpressionValidator ValeSenderEmail;
    protected RadioButtonList RadlPriority;
    protected Button BtnSend;
    protected Button BtnClear;
    protected void Page_Load(object sender, EventArgs e)
    {
        function.AccessRule();
        badmin.CheckIsLogin();
        if (badmin.ChkPermissions("EmailManage") == false)
        {
            function.WriteErrMsg("没有权限进行此项操作");
        }
        if (!IsPostBack)
        {
            txtSendFrom.Text = SiteConfig.SiteInfo.Webmaster;
            TxtSenderEmail.Text = SiteConfig.SiteInfo.WebmasterEmail;
            bindList();
            bindtemp();
            // With no templates, bindtemp has already inserted one placeholder, and the else
            // branch adds a second one at index 0 with value 0, so GetTempCon then receives 0.
            if (dts.Rows.Count > 0)
            {
                if (MailTemp.SelectedIndex == 1)
                {
                    TxtContent.Text = dts.Rows[0]["Content"].ToString();
                }
            }
            else
            {
                MailTemp.Items.Insert(0, "");
                MailTemp.Items[0].Value = "0";
                MailTemp.Items[0].Text = "暂无邮件模板";
            }
            // Loads the body for whatever template is selected after binding; if that fails, the
            // body keeps its current text.
            GetTempCon(this, e);
        }
    }

    /// <summary>
    /// 邮箱类型
    /// </summary>
    protected void bindList()
    {
        B_MailType bll_type = new B_MailType();
        DataTable dt = bll_type.Sel();
        Type.DataSource = dt;
        Type.DataTextField = "TypeName";
        Type.DataValueField = "ID";
        Type.DataBind();
        Type.Items.Insert(0, new ListItem("请选择", "0"));
    }
    /// <summary>
    /// 邮件模板
    /// </summary>
    protected void bindtemp()
    {
        //数据库读取信息
        B_MailTemp bll = new B_MailTemp();
        dts = bll.Sel();
        MailTemp.DataSource = dts;
        MailTemp.DataTextField = "TempName";
        MailTemp.DataValueField = "ID";
        MailTemp.DataBind();
        if (dts.Rows.Count < 1)
        {
            MailTemp.Items.Insert(0, new ListItem("请选择", "0"));
        }
    }

    /// <summary>
    /// 绑定收件人
    /// </summary>
    protected void bindreceive()
    {
        // The placeholder item gives 0; a non-numeric value would make Convert throw.
        int EType = Convert.ToInt32(Type.SelectedValue);//绑定信息的收件人类型
        B_MailReceive bll = new B_MailReceive();
        dt = bll.SelByField("Type", EType.ToString());
        txtSendTo.DataSource = dt;
        // The visible text is the address; BtnSend_Click sends to this text, not to the ID value.
        txtSendTo.DataTextField = "ReEmail";//邮件列表显示邮件名称
        txtSendTo.DataValueField = "ID";//邮件列表显示邮件ID
        txtSendTo.DataBind();
    }


    /// <summary>
    /// 选择模板输出该模板中的内容
    /// </summary> 
    protected void GetTempCon(Object sender, EventArgs e)
    {
        // Any failure, such as an id with no row making Rows[0] throw, is caught and ignored so
        // the body box keeps its text.
        try
        {
            B_MailTemp bll_temp = new B_MailTemp();
            int Id = Convert.ToInt32(MailTemp.SelectedValue);
            DataTable dt = bll_temp.Sel(Id);
            TxtContent.Text = dt.Rows[0]["Content"].ToString();
        }
        catch
        {
        }
    }
    protected void BtnSend_Click(object sender, EventArgs e)
    {
        // The progress page is written before any sending, so it appears even when only selected
        // addresses are mailed and no percentages follow.
        beginProgress();
        int succ = 0;
        int err = 0;
        if (txtSendTo.Items.Count == 0)
        {
            function.WriteErrMsg("没有获得会员邮件地址信息");
        }
        MailInfo Message = GetMailInfo();
        // SelectedIndex is -1 when nothing is selected; then every listed address is mailed,
        // otherwise only the selected ones.
        if (txtSendTo.SelectedIndex <= -1)
        {
            for (int m = 0; m < txtSendTo.Items.Count; m++)
            {
                // index is a double so the division is not truncated: with 4 items, m = 0 gives
                // 1/4*100 = 25 and m = 3 gives 100.
                double index = m + 1;
                int percent = Convert.ToInt32(((index / txtSendTo.Items.Count) * 100));
                this.setProgress(percent);
                // Entries failing the email check are skipped and counted neither as sent nor as
                // failed.
                if (DataValidator.IsEmail(txtSendTo.Items[m].Text))
                {
                    MailAddress ToAddr = new MailAddress(txtSendTo.Items[m].Text);
                    // The same MailInfo is reused and only ToAddress changes between sends, so
                    // each message carries one recipient.
                    Message.ToAddress = ToAddr;
                    // Only an InQueue result counts as success; any other state counts as a
                    // failure.
                    if (SendMail.Send(Message) == EvreTix.ZLEnum.MailState.InQueue)
                    {
                        succ++;
                    }
                    else
                    {
                        err++;
                    }
                }
            }
            finishProgress();
        }
        else
        {
            foreach (ListItem lst in txtSendTo.Items)
            {
                if (lst.Selected && DataValidator.IsEmail(lst.Text))
                {
                    MailAddress ToAddr = new MailAddress(lst.Text);
                    Message.ToAddress = ToAddr;
                    if (SendMail.Send(Message) == EvreTix.ZLEnum.MailState.InQueue)
                    {
                        succ++;
                    }
                    else
                    {
                        err++;
                    }
                }
            }
        }
        function.WriteSuccessMsg("发送成功" + succ.ToString() + "封邮件，发送失败" + err.ToString() + "封邮件");
    }

    /// <summary>
    /// 获取邮件信息
    /// </summary>
    /// <returns></returns>
    private MailInfo GetMailInfo()
    {
        MailInfo MailCfg = new MailInfo();
        MailCfg.Subject = TxtSubject.Text;
        MailCfg.MailBody = GetContent(TxtContent.Text);//转化邮件内容
        // Values 0, 1 and 2 map to Normal, Low and High; any other value leaves the MailInfo
        // default priority.
        string Priority = RadlPriority.SelectedValue;

        //邮件优先级
        switch (Priority)
        {
            case "0":
                MailCfg.Priority = MailPriority.Normal;
                break;

            case "1":
                MailCfg.Priority = MailPriority.Low;
                break;

            case "2":
                MailCfg.Priority = MailPriority.High;
                break;
        }

        //发件箱
        if (!string.IsNullOrEmpty(txtSendFrom.Text))
        {
            MailCfg.FromName = txtSendFrom.Text;
        }

        //发件人邮箱
        if (string.IsNullOrEmpty(TxtSenderEmail.Text))
        {
            MailCfg.ReplyTo = new MailAddress(SiteConfig.MailConfig.MailServerList);
        }
        else
        {
            MailCfg.ReplyTo = new MailAddress(TxtSenderEmail.Text);
        }

        return MailCfg;
    }

    public string GetContent(string Result)
    {
        string html = "";
        bool HasReplace = false;
        // Matches the shortest text that starts with {$ and ends with /}, so adjacent tags are
        // found separately.
        string Regstr = "{\\$([\\s\\S])*?\\/}";
        string titleRef = this.TxtSubject.Text;
        // Repeats until a pass finds no tags, so tags produced by a label's own output are
        // expanded too; the loop ends only when a pass yields no further tags.
        do
        {
            HasReplace = false;
            MatchCollection matc = Regex.Matches(Result, Regstr, RegexOptions.IgnoreCase);
            if (matc.Count > 0)//文档中是否包含标签
            {
                foreach (Match mc in matc)
                {
                    Result = bc.CreateShopHtml(Result);
                    html = mc.Value;//找到的标签
                    // SysLabelProc gets the subject as its title argument, and Replace changes
                    // every occurrence of this tag text at once.
                    Result = Result.Replace(html, bm.SysLabelProc(html, titleRef));
                    HasReplace = true;
                }
            }
        } while (HasReplace);
        Result = bc.CreateShopHtml(Result);
        return Result;
    }

    /// <summary>
    /// Resets the form to its first selections; the receiver list stays empty until a type is
    /// chosen again.
    /// </summary>
    protected void BtnClear_Click(object sender, EventArgs e)
    {
        MailTemp.SelectedIndex = 0;//邮件模板
        TxtSenderEmail.Text = "";//发件人邮箱
        TxtSubject.Text = "";//邮件主题
        TxtContent.Text = "";//邮件内容
        txtSendFrom.Text = "";//发送人
        Type.SelectedIndex = 0;//收件人类型
        txtSendTo.Items.Clear();//收件人清空
    }
    protected void Type_SelectedIndexChanged(object sender, EventArgs e)
    {
        bindreceive();
    }
    //进度条代码
    private void beginProgress()
    {
        // Reads 1.html from the page's own folder as GB2312 and flushes it at once, so the browser
        // renders it before the send loop starts.
        string path = Server.MapPath(".");
        path = Path.Combine(path, "1.html");
        StreamReader reader = new StreamReader(path, System.Text.Encoding.GetEncoding("GB2312"));
        string html = reader.ReadToEnd();
        reader.Close();
        Response.Write(html);
        Response.Flush();
    }

    private void setProgress(int percent)
    {
        // Each call flushes a script call to SetProgressBar with the percent, so the browser
        // updates while the request is still running.
        string progressScript = "<script>SetProgressBar('" + percent.ToString() + "'); </script>";
        Response.Write(progressScript);
        Response.Flush();
    }

    private void finishProgress()
    {
        // Called only after the send-to-all loop, signalling completion through SetCompleted.
        string progressScript = "<script>SetCompleted();</script>";
        Response.Write(progressScript);
        Response.Flush();
    }
}
