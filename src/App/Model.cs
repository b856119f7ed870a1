/*
 * Plain data carriers: M_MailType and M_MailReceive mirror rows of the type and receiver tables
 * used by the business classes. MailInfo carries everything SendMail needs for one message.
 */
using System;
using System.Net.Mail;

namespace EvreTix.Model
{
    public class M_MailType
    {
        public int ID { get; set; }
        public string TypeName { get; set; }
    }

    public class M_MailReceive
    {
        public int ID { get; set; }
        public string FromName { get; set; }
        public string ReEmail { get; set; }
        public int Type { get; set; }
        public DateTime CreateTime { get; set; }
    }

    public class MailInfo
    {
        public string Subject { get; set; }
        public string MailBody { get; set; }
        public MailPriority Priority { get; set; }
        public string FromName { get; set; }
        public MailAddress ReplyTo { get; set; }
        public MailAddress ToAddress { get; set; }
    }
}
