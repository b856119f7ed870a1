<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>邮件管理</title></head>
<body>
    <h3>邮件管理</h3>
    <ul>
        <li><a href="MailMorSend.aspx">群发邮件</a></li>
        <li><a href="TypeSet.aspx">邮件分类</a></li>
        <li><a href="UpdateReceive.aspx">添加收件人</a></li>
    </ul>
</body>
</html>
