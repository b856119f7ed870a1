/*
 * Edits or adds a mail type named by the Type request value. On first load an existing type's name
 * fills the box. On submit the id is looked up again: the type is updated when a row exists and
 * inserted otherwise, then a script shows an alert and returns to TypeSet.aspx.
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
using EvreTix.Common;
using EvreTix.Model;

public partial class manage_Mail_MailType : CustomerPageAction
{
    DataTable dt = new DataTable();
    B_MailType bt = new B_MailType();
    M_MailType mt = new M_MailType();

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
    protected TextBox tbxTypeName;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected Button Button1;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (!string.IsNullOrEmpty(Request["Type"]))
            {
                dt = bt.Sel(Convert.ToInt32(Request["Type"]));
                if (dt != null && dt.Rows.Count > 0)
                {
                    tbxTypeName.Text = dt.Rows[0]["TypeName"].ToString();
                }
            }
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        // A missing Type value converts to 0, so unless a type with id 0 exists, the click inserts
        // a new type.
        dt = bt.Sel(Convert.ToInt32(Request["Type"]));
        mt.TypeName = tbxTypeName.Text.Trim();
        mt.ID = Convert.ToInt32(Request["Type"]);
        if (dt != null && dt.Rows.Count > 0)
        {
            if (bt.UpdateType(mt))
            {
                Response.Write("<script>alert('修改成功！！！');location.href='TypeSet.aspx';</script>");
            }
            else
            {
                Response.Write("<script>alert('修改失败！！！');location.href='TypeSet.aspx';</script>");
            }
        }
        else
        {
            // Only a return of exactly 1 writes the success script; any other result writes
            // nothing.
            if (bt.insertType(mt) == 1)
            {
                Response.Write("<script>alert('添加成功！！！');location.href='TypeSet.aspx';</script>");
            }
        }
    }
}
