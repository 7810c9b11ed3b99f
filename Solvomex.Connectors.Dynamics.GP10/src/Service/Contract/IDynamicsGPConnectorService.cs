/*
 * Declares a WCF service contract exposed over HTTP, with six operations that are each a POST to
 * their own URI path. All six take the same Request type and exchange XML bodies.
 * XmlSerializerFormat makes XmlSerializer, not DataContractSerializer, shape the messages, so the
 * XML attributes on the Request and response classes decide the wire format.
 */
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using Solvomex.Connectors.Dynamics.GP10.Responses;
using Solvomex.Connectors.Dynamics.GP10.Requests;

namespace Solvomex.Connectors.Dynamics.GP10.Service.Contract
{
    [ServiceContract]
    [XmlSerializerFormat]
    public interface IDynamicsGPConnectorService
    {
        /// <summary>
        /// TestConnection returns a plain Response, while the other five operations each return
        /// their own collection type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/TestConnection", RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        [FaultContract(typeof(HttpStatusCode))]
        Response TestConnection(Request request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/Create", RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        [FaultContract(typeof(HttpStatusCode))] 
        CreateResponseCollection Create(Request request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/Delete", RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        [FaultContract(typeof(HttpStatusCode))] 
        DeleteResponseCollection Delete(Request request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/Update", RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        [FaultContract(typeof(HttpStatusCode))] 
        UpdateResponseCollection Update(Request request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/Modules", RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        [FaultContract(typeof(HttpStatusCode))] 
        ModulesResponseCollection Modules(Request request);

        /// <summary>
        /// Each UriTemplate is resolved against the endpoint's base address, so renaming one
        /// changes the URL that clients must POST to.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/SpecificSchema", RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        [FaultContract(typeof(HttpStatusCode))] 
        SpecificSchemaResponseCollection SpecificSchema(Request request);
    }
}
