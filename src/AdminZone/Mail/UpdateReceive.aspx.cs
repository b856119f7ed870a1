/*
 * Edits or adds one mail receiver identified by the ID request value, after a login check. On
 * first load the type dropdown is bound with a leading placeholder and, for an existing ID, the
 * name and address boxes are filled. On submit the placeholder choice and malformed addresses are
 * rejected. The receiver is then updated when its row exists or inserted otherwise, with the
 * creation time set to now in both cases.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;

public partial class manage_Mail_MailSet : CustomerPageAction
{
    DataTable dt = new DataTable();
    B_Admin badmin = new B_Admin();
    B_MailReceive br = new B_MailReceive();
    M_MailReceive mm = new M_MailReceive();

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
    protected TextBox tbxUserName;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected TextBox tbxUserMail;
    protected RequiredFieldValidator ReqTxtEmail;
    protected RegularExpressionValidator RegularExpressionValidator1;
    protected DropDownList Type;
    protected Button Button1;

    protected void Page_Load(object sender, EventArgs e)
    {
        badmin.CheckIsLogin();
        if (!IsPostBack)
        {

            bindtemp();
            if (!string.IsNullOrEmpty(Request["ID"]))
            {
                dt = br.Sel(Convert.ToInt32(Request["ID"]));
                if (dt != null && dt.Rows.Count > 0)
                {
                    tbxUserName.Text = dt.Rows[0]["FromName"].ToString();
                    tbxUserMail.Text = dt.Rows[0]["ReEmail"].ToString();

                }
            }
        }
    }

    protected void bindtemp()
    {
        B_MailType bll = new B_MailType();
        DataTable dt = bll.Sel();
        Type.DataSource = dt;
        Type.DataTextField = "TypeName";
        Type.DataValueField = "ID";
        Type.SelectedIndex = 0;
        Type.DataBind();
        // The placeholder at index 0 is what Button1_Click rejects as no type chosen.
        Type.Items.Insert(0, new ListItem("请选择", "0"));
    }

    /// <summary>
    /// 验证EMAIL是否合法
    /// </summary>
    private bool RegexMailValid(string str)
    {
        string pattern = @"^[\w-]+(\.[\w-]+)*@[\w-]+(\.[\w-]+)+$";
        return Regex.IsMatch(str, pattern);
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        if (Type.SelectedIndex == 0)
        {
            Response.Write("<script>alert('请选择分类！');</script>");
            return;
        }
        // A missing ID converts to 0, so unless such a row exists, the record is inserted rather
        // than updated.
        dt = br.Sel(Convert.ToInt32(Request["ID"]));
        if (!RegexMailValid(tbxUserMail.Text.Trim()))
        {
            function.Alert("您输入的邮箱不合法！");
            tbxUserMail.Focus();
            return;
        }
        mm.ID = Convert.ToInt32(Request["ID"]);
        mm.FromName = tbxUserName.Text;
        mm.ReEmail = tbxUserMail.Text;
        mm.Type = Convert.ToInt32(Type.SelectedValue);
        mm.CreateTime = DateTime.Now;
        if (dt != null && dt.Rows.Count > 0)
        {
            if (br.UpdateReceive(mm))
            {
                Response.Write("<script>alert('修改成功！！！');location.href='Mail.aspx';</script>");
            }
            else
            {
                Response.Write("<script>alert('修改失败！！！');location.href='Mail.aspx';</script>");
            }
        }
        else
        {
            // Only a return of 1 writes the success script; any other result writes nothing.
            if (br.insertEmail(mm) == 1)
            {
                Response.Write("<script>alert('添加成功！！！');location.href='Mail.aspx';</script>");
            }
        }
    }
}
