<%@ Page Language="C#" AutoEventWireup="true" Inherits="manage_Mail_MailType" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>邮件分类</title></head>
<body>
    <form id="form1" runat="server">
        <h3>邮件分类</h3>
        <p>分类名称：<asp:TextBox ID="tbxTypeName" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbxTypeName" ErrorMessage="请输入分类名称" /></p>
        <asp:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click" />
        <a href="TypeSet.aspx">返回</a>
    </form>
</body>
</html>
