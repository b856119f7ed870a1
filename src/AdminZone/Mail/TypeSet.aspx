<%@ Page Language="C#" AutoEventWireup="true" Inherits="manage_Mail_TypeSet" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>邮件分类</title></head>
<body>
    <form id="form1" runat="server">
        <h3>邮件分类 <a href="TypeUpdate.aspx">添加分类</a></h3>
        <table>
            <tr><th>ID</th><th>分类名称</th><th>操作</th></tr>
            <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Lnk_Click">
                <ItemTemplate>
                    <tr><td><%# Eval("ID") %></td><td><%# Eval("TypeName") %></td><td>
                        <a href="TypeUpdate.aspx?Type=<%# Eval("ID") %>">修改</a>
                        <a href="TypeInfo.aspx?Type=<%# Eval("ID") %>">收件人</a>
                        <asp:LinkButton ID="LnkDelete" runat="server" CommandName="DeleteType" CommandArgument='<%# Eval("ID") %>' OnClientClick="return confirm('确定删除该分类及其收件人？');">删除</asp:LinkButton>
                    </td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <p>共<asp:Label ID="Allnum" runat="server" />条
            <asp:Label ID="Toppage" runat="server" /> <asp:Label ID="Uppage" runat="server" />
            <asp:Label ID="Downpage" runat="server" /> <asp:Label ID="Endpage" runat="server" />
            第<asp:Label ID="Nowpage" runat="server" />页/共<asp:Label ID="Allpage" runat="server" />页
            <asp:Label ID="pagess" runat="server" />每页
            <asp:TextBox ID="txtPage" runat="server" AutoPostBack="true" OnTextChanged="txtPage_TextChanged" Width="30" />条
            <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtPage" Type="Integer" MinimumValue="1" MaximumValue="10000" ErrorMessage="请输入1到10000的数字" />
            转到<asp:DropDownList ID="DropDownList1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" />页
        </p>
    </form>
</body>
</html>
