/*
 * Shows all mail types in Repeater1 with hand-built paging, and deletes a type through its
 * repeater command. Bind reads the page number and page size from the posted form or the query
 * string, pages the table through a PagedDataSource, and writes first, previous, next and last
 * links plus a page dropdown. The page-size box and the dropdown reload the table and call Bind on
 * postback, while the links reload the page with query values.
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



public partial class manage_Mail_TypeSet : CustomerPageAction
{
    M_MailType mm = new M_MailType();
    B_MailType bm = new B_MailType();
    B_MailReceive br = new B_MailReceive();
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
    protected Repeater Repeater1;
    protected Label Allnum;
    protected Label Toppage;
    protected Label Uppage;
    protected Label Downpage;
    protected Label Endpage;
    protected Label Nowpage;
    protected Label Allpage;
    protected Label pagess;
    protected TextBox txtPage;
    protected DropDownList DropDownList1;
    protected RangeValidator RangeValidator1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            bind();
        }
    }
    protected void bind()
    {
        dt = bm.Sel();
        if (dt != null && dt.Rows.Count > 0)
        {
            mm.ID = Convert.ToInt32(dt.Rows[0]["ID"]);
            mm.TypeName = dt.Rows[0]["TypeName"].ToString();
            this.Bind(dt);
        }
    }

    protected void Lnk_Click(object sender, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "DeleteType")
        {
            // Receivers of the type are deleted first, and the type itself only if that succeeded;
            // the redirect then reloads the list as a fresh request.
            if (br.DelType(Convert.ToInt32(e.CommandArgument)))
            {
                if (bm.DelType(Convert.ToInt32(e.CommandArgument)))
                {
                    bind();
                    Response.Redirect("TypeSet.aspx");
                }
            }
        }
    }

    protected void Bind(DataTable dt)
    {
        int currentPage;
        // A posted dropdown value wins over the query string; a missing CurrentPage converts to 0,
        // which the next check turns into 1. Query lookups ignore case, so links written with
        // Currentpage still match.
        if (Request.Form["DropDownList1"] != null)
        {
            currentPage = Convert.ToInt32(Request.Form["DropDownList1"]);
        }
        else
            currentPage = Convert.ToInt32(Request.QueryString["CurrentPage"]);

        if (currentPage <= 0)
            currentPage = 1;

        PagedDataSource objPd = new PagedDataSource();
        objPd.DataSource = dt.DefaultView;
        objPd.AllowPaging = true;
        // Default size is 20; a query txtPage overrides it, and a posted txtPage overrides both.
        objPd.PageSize = 20;

        if (Request.QueryString["txtPage"] != null && Request.QueryString["txtPage"] != "")
        {
            objPd.PageSize = Convert.ToInt32(Request.QueryString["txtPage"]);
        }
        if (Request.Form["txtPage"] != null && Request.Form["txtPage"] != "")
        {
            objPd.PageSize = Convert.ToInt32(Request.Form["txtPage"]);
        }
        objPd.CurrentPageIndex = currentPage - 1;

        // When every row fits on one page, any requested page is reset to 1.
        if (dt != null && objPd.PageSize >= dt.Rows.Count)
        {
            objPd.CurrentPageIndex = 0;
            currentPage = 1;
        }

        this.Repeater1.DataSource = objPd;
        this.Repeater1.DataBind();

        int allnum = dt.Rows.Count;
        this.Allnum.Text = allnum.ToString();

        // Example: 45 rows at size 20 give 3 pages; on page 3 the next link is disabled and points
        // at 3, and on page 1 UpPage becomes 0 and the previous link is disabled.
        int allpage = objPd.PageCount;
        int UpPage = currentPage - 1;//上一页
        int DownPage = currentPage + 1;//下一页
        int EndPage = allpage;

        // The Enabled flags decide below whether each label gets a link or plain text.
        if (allpage <= currentPage)
        {
            DownPage = allpage;
            this.Downpage.Enabled = false;
        }
        else
        {
            this.Downpage.Enabled = true;
        }
        if (UpPage <= 0)
        {
            UpPage = 0;
            this.Uppage.Enabled = false;
        }
        else
        {
            this.Uppage.Enabled = true;
        }
        // The first-page link sends Currentpage=0, which Bind clamps to 1; the type value is
        // carried along URL-encoded.
        this.Toppage.Text = "<a href=?Currentpage=0&txtPage=" + objPd.PageSize + "&type=" + HttpUtility.UrlEncode(Request["type"]) + ">首页</a>";
        if (this.Uppage.Enabled == true)
        {
            this.Uppage.Text = "<a href=?Currentpage=" + UpPage.ToString() + "&txtPage=" + objPd.PageSize + "&type=" + HttpUtility.UrlEncode(Request["type"]) + ">上一页</a>";
        }
        else
        {
            this.Uppage.Text = "上一页";
        }
        if (this.Downpage.Enabled == true)
        {
            this.Downpage.Text = "<a href=?Currentpage=" + DownPage.ToString() + "&txtPage=" + objPd.PageSize + "&type=" + HttpUtility.UrlEncode(Request["type"]) + ">下一页</a>";
        }
        else
        {
            this.Downpage.Text = "下一页";
        }
        this.Endpage.Text = "<a href=?Currentpage=" + EndPage.ToString() + "&txtPage=" + objPd.PageSize + "&type=" + HttpUtility.UrlEncode(Request["type"]) + ">尾页</a>";
        this.Nowpage.Text = currentPage.ToString();
        this.Allpage.Text = allpage.ToString();

        this.txtPage.Text = objPd.PageSize.ToString();
        this.DropDownList1.Items.Clear();
        // The dropdown is rebuilt with one item per page, from 1 to allpage, with the current page
        // selected, so posting it jumps straight to that page.
        for (int i = 1; i <= allpage; i++)
        {
            this.DropDownList1.Items.Add(i.ToString());
        }

        for (int i = 0; i < this.DropDownList1.Items.Count; i++)
        {
            if (this.DropDownList1.Items[i].Value == this.Nowpage.Text)
            {
                this.DropDownList1.SelectedValue = this.Nowpage.Text;
            }
        }
    }

    protected void txtPage_TextChanged(object sender, EventArgs e)
    {
        this.ViewState["page"] = "1";
        dt = bm.Sel();
        Bind(dt);
    }
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        dt = bm.Sel();
        Bind(dt);
    }
}
