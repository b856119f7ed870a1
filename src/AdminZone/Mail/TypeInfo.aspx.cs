/*
 * Lists the mail receivers whose Type column equals the Type request value in Repeater1. With no
 * value or no matching rows, nothing is bound and the repeater stays empty.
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
using EvreTix.Model;
using EvreTix.Common;



public partial class manage_Mail_TypeInfo : CustomerPageAction
{
    M_MailType mm = new M_MailType();
    M_MailReceive mo = new M_MailReceive();
    B_MailReceive bmr = new B_MailReceive();
    DataTable dt = new DataTable();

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
    protected Repeater Repeater1;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(Request["Type"]))
        {
            // The raw request value is passed to SelByField as the field value, unconverted.
            dt = bmr.SelByField("Type", Request["Type"]);
            if (dt != null && dt.Rows.Count > 0)
            {
                Repeater1.DataSource = dt;
                Repeater1.DataBind();
            }
        }
    }
}
