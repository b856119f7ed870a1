/*
 * Business classes read and write the mail type, receiver and template tables through SqlHelper.
 * SqlHelper opens a fresh PostgreSQL connection from the configured connection string for each
 * call and binds the given parameters. Lookups return DataTables, and writes return affected row
 * counts or a fixed true. B_Admin gates admin pages on forms authentication and on per-code user
 * lists in appSettings. B_MailHtml resolves {$Name/} labels in mail content.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using EvreTix.Common;
using EvreTix.Model;
using Npgsql;

namespace EvreTix.BLL
{
    /// <summary>
    /// 数据库访问：读取数据表、执行语句(连接字符串 EvreTix)
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>
        /// Each call builds a new connection, and both callers dispose it in a using block, so no
        /// connection is shared between calls.
        /// </summary>
        private static NpgsqlConnection Connection()
        {
            return new NpgsqlConnection(ConfigurationManager.ConnectionStrings["EvreTix"].ConnectionString);
        }

        /// <summary>
        /// DataAdapter.Fill opens the connection when it is closed and closes it again afterwards,
        /// which is why no Open call appears here.
        /// </summary>
        public static DataTable ExecuteTable(string sql, params NpgsqlParameter[] sp)
        {
            using (NpgsqlConnection conn = Connection())
            using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(sql, conn))
            {
                // A call with no parameters passes an empty params array, so AddRange adds nothing
                // and plain SELECTs run unchanged.
                da.SelectCommand.Parameters.AddRange(sp);
                DataTable dt = new DataTable();
                da.Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// Unlike ExecuteTable, a command needs the connection opened explicitly. The result is the
        /// number of rows changed, e.g. 0 when an UPDATE or DELETE matches no row.
        /// </summary>
        public static int ExecuteSql(string sql, params NpgsqlParameter[] sp)
        {
            using (NpgsqlConnection conn = Connection())
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(sp);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }

    public class B_MailType
    {
        public DataTable Sel()
        {
            return SqlHelper.ExecuteTable("SELECT * FROM ZL_MailType ORDER BY ID");
        }

        public DataTable Sel(int ID)
        {
            // Returns an empty table when no row has that ID.
            return SqlHelper.ExecuteTable("SELECT * FROM ZL_MailType WHERE ID=@id", new NpgsqlParameter("id", ID));
        }

        public int insertType(M_MailType model)
        {
            return SqlHelper.ExecuteSql("INSERT INTO ZL_MailType (TypeName) VALUES (@name)", new NpgsqlParameter("name", model.TypeName));
        }

        /// <summary>
        /// The affected row count from ExecuteSql is discarded, so true comes back even when no row
        /// has model.ID.
        /// </summary>
        public bool UpdateType(M_MailType model)
        {
            SqlHelper.ExecuteSql("UPDATE ZL_MailType SET TypeName=@name WHERE ID=@id", new NpgsqlParameter("name", model.TypeName), new NpgsqlParameter("id", model.ID));
            return true;
        }

        public bool DelType(int ID)
        {
            SqlHelper.ExecuteSql("DELETE FROM ZL_MailType WHERE ID=@id", new NpgsqlParameter("id", ID));
            return true;
        }
    }

    public class B_MailReceive
    {
        public DataTable Sel(int ID)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM ZL_MailReceive WHERE ID=@id", new NpgsqlParameter("id", ID));
        }

        /// <summary>
        /// 按字段查询，字段名由程序给出，值以文本比较
        /// </summary>
        public DataTable SelByField(string field, string value)
        {
            // The field name is concatenated into the SQL text, so it must be a column name. The
            // column is cast to text so a string value can be compared with any column type, e.g.
            // field "Type" with value "3" matches rows whose Type is 3.
            return SqlHelper.ExecuteTable("SELECT * FROM ZL_MailReceive WHERE " + field + "::text=@value ORDER BY ID", new NpgsqlParameter("value", value));
        }

        public int insertEmail(M_MailReceive model)
        {
            // Parameters supplies all five values, including id, which this INSERT does not
            // reference. On success the returned count is 1.
            return SqlHelper.ExecuteSql("INSERT INTO ZL_MailReceive (FromName, ReEmail, Type, CreateTime) VALUES (@name, @email, @type, @time)", Parameters(model));
        }

        public bool UpdateReceive(M_MailReceive model)
        {
            SqlHelper.ExecuteSql("UPDATE ZL_MailReceive SET FromName=@name, ReEmail=@email, Type=@type, CreateTime=@time WHERE ID=@id", Parameters(model));
            return true;
        }

        /// <summary>
        /// 删除该分类的全部收件人(没有收件人时也返回 true)
        /// </summary>
        public bool DelType(int type)
        {
            // Every receiver with this Type is removed in one statement, whatever the count.
            SqlHelper.ExecuteSql("DELETE FROM ZL_MailReceive WHERE Type=@type", new NpgsqlParameter("type", type));
            return true;
        }

        private NpgsqlParameter[] Parameters(M_MailReceive model)
        {
            return new NpgsqlParameter[] { new NpgsqlParameter("id", model.ID), new NpgsqlParameter("name", model.FromName), new NpgsqlParameter("email", model.ReEmail), new NpgsqlParameter("type", model.Type), new NpgsqlParameter("time", model.CreateTime) };
        }
    }

    public class B_MailTemp
    {
        public DataTable Sel()
        {
            return SqlHelper.ExecuteTable("SELECT * FROM ZL_MailTemp ORDER BY ID");
        }

        public DataTable Sel(int ID)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM ZL_MailTemp WHERE ID=@id", new NpgsqlParameter("id", ID));
        }
    }

    public class B_Admin
    {
        /// <summary>
        /// 未登录的管理员转到登录页，登录后返回
        /// </summary>
        public void CheckIsLogin()
        {
            if (!HttpContext.Current.Request.IsAuthenticated)
            {
                // Sends the visitor to the configured login URL with the current raw URL encoded
                // as ReturnUrl, which RedirectFromLoginPage later uses to come back.
                // Response.Redirect ends the request here.
                HttpContext.Current.Response.Redirect(FormsAuthentication.LoginUrl + "?ReturnUrl=" + HttpUtility.UrlEncode(HttpContext.Current.Request.RawUrl));
            }
        }

        /// <summary>
        /// 当前管理员是否拥有该权限(web.config 中 Permission.权限码 列出的管理员)
        /// </summary>
        public bool ChkPermissions(string code)
        {
            // A missing setting becomes "", whose split yields one empty entry, so no signed-in
            // name matches. With "admin,ops" both names pass, compared exactly and
            // case-sensitively, with no spaces trimmed.
            string admins = ConfigurationManager.AppSettings["Permission." + code] ?? "";
            return Array.IndexOf(admins.Split(','), HttpContext.Current.User.Identity.Name) >= 0;
        }
    }

    public class B_MailHtml
    {
        /// <summary>
        /// 处理系统标签 {$Name/}，返回的内容不再含标签
        /// </summary>
        public string SysLabelProc(string label, string title)
        {
            // Expects the {$Name/} shape and cuts two characters from each end, e.g. "{$Title/}"
            // gives "Title". A label shorter than four characters throws.
            string name = label.Substring(2, label.Length - 4);
            string value;
            switch (name)
            {
                case "Title":
                    value = title;
                    break;
                case "Webmaster":
                    value = SiteConfig.SiteInfo.Webmaster;
                    break;
                case "WebmasterEmail":
                    value = SiteConfig.SiteInfo.WebmasterEmail;
                    break;
                default:
                    // Unknown names yield visible text rather than an exception, e.g. {$Foo/}
                    // becomes [标签Foo不存在].
                    value = "[标签" + name + "不存在]";
                    break;
            }
            // Turning {$ into an entity for the dollar sign renders the same in HTML but stops a
            // substituted value from being read as a new label.
            return value.Replace("{$", "{&#36;");
        }
    }

    public class B_CreateShopHtml
    {
        /// <summary>
        /// 处理商城标签；本站没有商城，内容原样返回
        /// </summary>
        public string CreateShopHtml(string html)
        {
            return html;
        }
    }

    public class B_CreateHtml
    {
    }

    public class B_MailSet
    {
    }
}
