/*
 * Handles admin sign-in: forms authentication checks the typed credentials against its configured
 * users. Success sets a session-only cookie and returns to the requested page; failure writes an
 * alert.
 */
using System;
using System.Web.Security;
using System.Web.UI.WebControls;
using EvreTix.Common;

public partial class manage_Login : CustomerPageAction
{
    protected TextBox TxtUserName;
    protected TextBox TxtPassword;
    protected Button BtnLogin;

    protected void BtnLogin_Click(object sender, EventArgs e)
    {
        if (FormsAuthentication.Authenticate(TxtUserName.Text.Trim(), TxtPassword.Text))
        {
            FormsAuthentication.RedirectFromLoginPage(TxtUserName.Text.Trim(), false);
        }
        else
        {
            function.Alert("用户名或密码错误！");
        }
    }
}
