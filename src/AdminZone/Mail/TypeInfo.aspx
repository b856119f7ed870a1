<%@ Page Language="C#" AutoEventWireup="true" Inherits="manage_Mail_TypeInfo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>分类收件人</title></head>
<body>
    <form id="form1" runat="server">
        <h3>分类收件人 <a href="TypeSet.aspx">返回</a></h3>
        <table>
            <tr><th>收件人</th><th>邮箱</th><th>添加时间</th><th>操作</th></tr>
            <asp:Repeater ID="Repeater1" runat="server">
                <ItemTemplate>
                    <tr><td><%# Eval("FromName") %></td><td><%# Eval("ReEmail") %></td><td><%# Eval("CreateTime") %></td>
                        <td><a href="UpdateReceive.aspx?ID=<%# Eval("ID") %>">修改</a></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
</body>
</html>
