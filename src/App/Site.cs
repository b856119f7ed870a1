using System.Web;
using System.Web.UI;

namespace ASP
{
    /// <summary>
    /// 站点应用程序类(页面以 ASP.global_asax 引用)
    /// </summary>
    public class global_asax : HttpApplication
    {
    }
}

/// <summary>
/// 后台页面基类
/// </summary>
public class CustomerPageAction : Page
{
}
