/*
 * Wraps the activation service's two operations in one SOAP client over HTTP. Each operation sends
 * one string and returns the first element of the reply, cast to a string. Activation and
 * deactivation follow the same path, differing only in the operation name and SOAP action.
 */
namespace ZalriLio.Licensing.Client.localhost {
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    
    /// <summary>
    /// SOAP client of the activation web service, at the URL of the
    /// ZalriLio_Licensing_Client_localhost_Activation setting. Each call sends a request document
    /// and returns the server's answer: a signed response or an error report.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [WebServiceBindingAttribute(Name="ActivationSoap", Namespace="http://zalrilio.example/licensing/activation")]
    public partial class Activation : SoapHttpClientProtocol {
        
        public Activation() {
            // Read once per instance; setting Url later on the same instance redirects every later
            // call.
            this.Url = global::ZalriLio.Licensing.Client.Properties.Settings.Default.ZalriLio_Licensing_Client_localhost_Activation;
        }
        
        [SoapDocumentMethodAttribute("http://zalrilio.example/licensing/activation/Activate", RequestNamespace="http://zalrilio.example/licensing/activation", ResponseNamespace="http://zalrilio.example/licensing/activation", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string Activate(string request) {
            // Invoke finds this method's SOAP attribute by the name given, so the string must
            // match the method's own name.
            object[] results = this.Invoke("Activate", new object[] {
                        request});
            // The reply's return value comes first in the results array.
            return ((string)(results[0]));
        }
        
        [SoapDocumentMethodAttribute("http://zalrilio.example/licensing/activation/Deactivate", RequestNamespace="http://zalrilio.example/licensing/activation", ResponseNamespace="http://zalrilio.example/licensing/activation", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string Deactivate(string request) {
            // Same call as Activate, with the Deactivate action.
            object[] results = this.Invoke("Deactivate", new object[] {
                        request});
            return ((string)(results[0]));
        }
    }
}
