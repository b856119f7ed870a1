<%@ Page Language="C#" AutoEventWireup="true" Inherits="manage_Mail_MailSet" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>收件人</title></head>
<body>
    <form id="form1" runat="server">
        <h3>收件人</h3>
        <p>收件人：<asp:TextBox ID="tbxUserName" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbxUserName" ErrorMessage="请输入收件人" /></p>
        <p>邮箱：<asp:TextBox ID="tbxUserMail" runat="server" />
            <asp:RequiredFieldValidator ID="ReqTxtEmail" runat="server" ControlToValidate="tbxUserMail" ErrorMessage="请输入邮箱" Display="Dynamic" />
            <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="tbxUserMail" ErrorMessage="邮箱格式不正确" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" Display="Dynamic" /></p>
        <p>分类：<asp:DropDownList ID="Type" runat="server" /></p>
        <asp:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click" />
        <a href="Mail.aspx">返回</a>
    </form>
</body>
</html>
