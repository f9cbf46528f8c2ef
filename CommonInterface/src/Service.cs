using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
namespace CommonInterface.yzcx
{
    /// <summary>
    /// 核查中心 Web 服务代理 (http://{url}/CIDAuthWebService/Service.asmx, SOAP 1.1, http://tempuri.org/)
    /// </summary>
    [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://tempuri.org/")]
    public class Service : SoapHttpClientProtocol
    {
        public Service()
        {
            this.Url = "http://127.0.0.1/CIDAuthWebService/Service.asmx";
        }

        [SoapDocumentMethod("http://tempuri.org/RemoteLogin", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public bool RemoteLogin(string username, string usertype, string clientip, string serverip)
        {
            object[] results = this.Invoke("RemoteLogin", new object[] { username, usertype, clientip, serverip });
            return (bool)results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/RemoteExit", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public bool RemoteExit(string username)
        {
            object[] results = this.Invoke("RemoteExit", new object[] { username });
            return (bool)results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/SignleCheck", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public XmlNode SignleCheck(string cardno, string name, string username, string sex, string nation, string address, string birthday, [System.Xml.Serialization.XmlElement(DataType = "base64Binary")] byte[] photo, string validdate, string mode)
        {
            object[] results = this.Invoke("SignleCheck", new object[] { cardno, name, username, sex, nation, address, birthday, photo, validdate, mode });
            return (XmlNode)results[0];
        }
    }
}
