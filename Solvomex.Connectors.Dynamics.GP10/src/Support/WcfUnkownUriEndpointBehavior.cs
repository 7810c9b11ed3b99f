/*
 * Makes the web endpoint answer errors with a bare HTTP status and a reason. ApplyDispatchBehavior
 * sends requests that match no operation to UnknownUriInvoker, and AddServerErrorHandlers installs
 * HttpStatusErrorHandler for status faults. Both build their reply with StatusMessage.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Solvomex.Connectors.Dynamics.GP10.Support
{
    /// <summary>
    /// A WebHttpBehavior, so WebServiceHost adds no other. An unknown URI gets 404; a
    /// FaultException&lt;HttpStatusCode&gt; gets that status and the fault's reason.
    /// </summary>
    public class WcfUnkownUriEndpointBehavior : WebHttpBehavior
    {
        public override void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            base.ApplyDispatchBehavior(endpoint, endpointDispatcher);
            // Set after the base call, so this invoker replaces whatever the base installed.
            endpointDispatcher.DispatchRuntime.UnhandledDispatchOperation.Invoker = new UnknownUriInvoker();
        }

        protected override void AddServerErrorHandlers(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // The base is not called, so only this handler is added, and other exceptions fall to
            // WCF's default fault handling.
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new HttpStatusErrorHandler());
        }

        private static Message StatusMessage(MessageVersion version, HttpStatusCode status, string reason)
        {
            // The reason is both the serialized body and the status description, so a client sees
            // it either way.
            var message = Message.CreateMessage(version, null, (object)reason);
            message.Properties.Add(HttpResponseMessageProperty.Name, new HttpResponseMessageProperty { StatusCode = status, StatusDescription = reason });
            return message;
        }

        private class HttpStatusErrorHandler : IErrorHandler
        {
            /// <summary>
            /// Returning true marks only status faults as handled; any other error returns false.
            /// </summary>
            public bool HandleError(Exception error) => error is FaultException<HttpStatusCode>;

            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
                if (error is FaultException<HttpStatusCode> statusFault)
                    fault = StatusMessage(version, statusFault.Detail, statusFault.Reason.ToString());
            }
        }

        // The unhandled operation does not serialize: the invoker returns the reply.
        private class UnknownUriInvoker : IOperationInvoker
        {
            public bool IsSynchronous => true;

            /// <summary>
            /// The unhandled operation gets the request message as its single input.
            /// </summary>
            public object[] AllocateInputs() => new object[1];

            public object Invoke(object instance, object[] inputs, out object[] outputs)
            {
                outputs = new object[0];
                // MessageVersion.None is used because the reply is plain HTTP without a SOAP
                // envelope.
                return StatusMessage(MessageVersion.None, HttpStatusCode.NotFound, "No operation matches this URI.");
            }

            public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state) => throw new NotSupportedException();

            public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result) => throw new NotSupportedException();
        }
    }
}
