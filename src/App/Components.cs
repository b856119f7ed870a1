/*
 * Sends one HTML mail built from a MailInfo through SmtpClient, whose server comes from
 * configuration, and maps the outcome to a MailState. The sender address is read from
 * MailServerList and paired with the info's display name; subject and body are encoded as UTF-8.
 */
using System.Net.Mail;
using System.Text;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.ZLEnum;

namespace EvreTix.ZLEnum
{
    public enum MailState
    {
        InQueue,
        SendFailed
    }
}

namespace EvreTix.Components
{
    public static class SendMail
    {
        /// <summary>
        /// 通过 web.config 的 system.net/mailSettings 指定的SMTP服务器发送邮件
        /// </summary>
        public static MailState Send(MailInfo info)
        {
            using (MailMessage message = new MailMessage())
            using (SmtpClient client = new SmtpClient())
            {
                message.To.Add(info.ToAddress);
                message.From = new MailAddress(SiteConfig.MailConfig.MailServerList, info.FromName);
                message.ReplyToList.Add(info.ReplyTo);
                message.Subject = info.Subject;
                message.Body = info.MailBody;
                message.IsBodyHtml = true;
                message.Priority = info.Priority;
                message.SubjectEncoding = Encoding.UTF8;
                message.BodyEncoding = Encoding.UTF8;
                // Only SmtpException becomes SendFailed; other errors, such as a null ToAddress or
                // ReplyTo rejected before the try, reach the caller. InQueue means the server
                // accepted the message.
                try
                {
                    client.Send(message);
                    return MailState.InQueue;
                }
                catch (SmtpException)
                {
                    return MailState.SendFailed;
                }
            }
        }
    }
}
