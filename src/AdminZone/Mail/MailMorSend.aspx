<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="manage_Mail_MailMorSend" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>群发邮件</title></head>
<body>
    <form id="form1" runat="server">
        <h3>群发邮件 <a href="Mail.aspx">返回</a></h3>
        <table>
            <tr><td>邮件模板：</td><td><asp:DropDownList ID="MailTemp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="GetTempCon" /></td></tr>
            <tr><td>收件人类型：</td><td><asp:DropDownList ID="Type" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Type_SelectedIndexChanged" /></td></tr>
            <tr><td>收件人：</td><td><asp:ListBox ID="txtSendTo" runat="server" SelectionMode="Multiple" Rows="6" /> 不选则发送给全部收件人</td></tr>
            <tr><td>邮件主题：</td><td><asp:TextBox ID="TxtSubject" runat="server" Width="400" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TxtSubject" ErrorMessage="请输入邮件主题" /></td></tr>
            <tr><td>邮件内容：</td><td><asp:TextBox ID="TxtContent" runat="server" TextMode="MultiLine" Rows="10" Columns="60" /></td></tr>
            <tr><td>发件人：</td><td><asp:TextBox ID="txtSendFrom" runat="server" /></td></tr>
            <tr><td>发件人邮箱：</td><td><asp:TextBox ID="TxtSenderEmail" runat="server" />
                <asp:Label ID="Label2" runat="server" Text="为空时使用网站邮箱" />
                <asp:RegularExpressionValidator ID="ValeSenderEmail" runat="server" ControlToValidate="TxtSenderEmail" ErrorMessage="邮箱格式不正确" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" /></td></tr>
            <tr><td>优先级：</td><td><asp:RadioButtonList ID="RadlPriority" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="0" Selected="True">普通</asp:ListItem>
                <asp:ListItem Value="1">低</asp:ListItem>
                <asp:ListItem Value="2">高</asp:ListItem>
            </asp:RadioButtonList></td></tr>
        </table>
        <asp:Button ID="BtnSend" runat="server" Text="发送" OnClick="BtnSend_Click" />
        <asp:Button ID="BtnClear" runat="server" Text="清除" CausesValidation="false" OnClick="BtnClear_Click" />
    </form>
</body>
</html>
