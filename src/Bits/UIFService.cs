using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace Bits.UIFService
{
    /// <summary>
    /// SOAP client of the UIF web service: document/literal, wrapped, in the namespace below. Each
    /// operation returns its whole result element (XmlAnyElement keeps the wrapper), whose
    /// methodResult and methodPayload children UIF.GetPayload reads.
    /// </summary>
    [WebServiceBinding(Name = "UIFSoap", Namespace = UIF.Namespace)]
    public class UIF : SoapHttpClientProtocol
    {
        public const string Namespace = "http://tempuri.org/";

        /// <summary>
        /// Invoke finds the method to call by this C# name, so renaming a method means renaming the
        /// string passed to Invoke too. The SOAPAction is the namespace plus the operation name.
        /// </summary>
        [SoapDocumentMethod(Namespace + "GetConfiguration", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlAnyElement]
        public XmlNode GetConfiguration(string authKey, string unitID)
        {
            // Invoke returns the response parts in order. With XmlAnyElement the first part is the
            // whole result element, so this cast holds only while the return attribute stays.
            return (XmlNode)Invoke("GetConfiguration", new object[] { authKey, unitID })[0];
        }

        [SoapDocumentMethod(Namespace + "GetBitsAndPieces2Configuration", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlAnyElement]
        public XmlNode GetBitsAndPieces2Configuration(string authKey, string unitID, string editionID)
        {
            return (XmlNode)Invoke("GetBitsAndPieces2Configuration", new object[] { authKey, unitID, editionID })[0];
        }

        [SoapDocumentMethod(Namespace + "Heartbeat", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlAnyElement]
        public XmlNode Heartbeat(string authKey, string unitID, int status, int flags, string payload)
        {
            // Payload travels as a string element, so any XML in it is sent escaped as text.
            return (XmlNode)Invoke("Heartbeat", new object[] { authKey, unitID, status, flags, payload })[0];
        }

        [SoapDocumentMethod(Namespace + "Jobs", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlAnyElement]
        public XmlNode Jobs(string authKey, string unitID, JobStatusSpecifier status)
        {
            // The enum is serialized by member name, so renaming a member changes what the server
            // receives.
            return (XmlNode)Invoke("Jobs", new object[] { authKey, unitID, status })[0];
        }
    }

    public enum JobStatusSpecifier
    {
        PendingOrProcessing
    }
}
