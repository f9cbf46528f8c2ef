using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

/// <summary>
/// Summary description for WebService
/// </summary>
[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
public class WebService : System.Web.Services.WebService
{
    public WebService()
    {
    }

    /// <summary>
    /// With no Namespace set on the method, it uses the class's tempuri.org namespace, as all its
    /// SOAP messages do.
    /// </summary>
    [WebMethod]
    public string HelloWorld()
    {
        return "Hello World";
    }
}
