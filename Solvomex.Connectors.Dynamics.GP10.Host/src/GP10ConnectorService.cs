/*
 * Runs the connector as a Windows service that hosts DynamicsGPConnectorService over WCF web
 * endpoints. StartService builds a new WebServiceHost, adds WcfUnkownUriEndpointBehavior to each
 * default endpoint, opens the host and stores it in one static field that every lifecycle handler
 * reads. Stop, pause and shutdown close that host. Continue replaces it with a fresh host, because
 * a closed WCF host cannot be opened again.
 */
using System;
using System.Reflection;
using System.ServiceModel.Web;
using System.ServiceProcess;
using Solvomex.Connectors.Dynamics.GP10.Service;
using Solvomex.Connectors.Dynamics.GP10.Support;
using log4net;

namespace Solvomex.Connectors.Dynamics.GP10.Host
{
    public class GP10ConnectorService : ServiceBase
    {
        /// <summary>
        /// Null until OnStart runs. Each call to StartService overwrites it, so the other handlers
        /// always act on the most recently built host.
        /// </summary>
        private static WebServiceHost _gpConnectorServicHost;

        protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private System.ComponentModel.IContainer components;

        public GP10ConnectorService()
        {
            InitializeComponent();
            // Without this flag the service control manager never calls OnPause or OnContinue.
            CanPauseAndContinue = true;
            CanShutdown = true;
            CanStop = true;
        }

        protected override void OnStart(string[] args)
        {   
            // StartService has to run before the log line, which reads the first endpoint of the
            // host it creates. A host with no endpoints would throw on that index after it has
            // been opened.
            StartService();
            Log.InfoFormat("Host opened, version:10, Endpoint: {0}", _gpConnectorServicHost.Description.Endpoints[0].ListenUri);
        }

        private static void StartService()
        {
            _gpConnectorServicHost = new WebServiceHost(typeof(DynamicsGPConnectorService), new Uri[] { });
            foreach (var endpoint in _gpConnectorServicHost.AddDefaultEndpoints())
            {
                // The behavior is added before Open so that the opened host uses it.
                endpoint.Behaviors.Add(new WcfUnkownUriEndpointBehavior());
            }
            _gpConnectorServicHost.Open();
        }

        protected override void OnStop()
        {
            Log.InfoFormat("Host at endpoint: {0} will be closed.", _gpConnectorServicHost.Description.Endpoints[0].ListenUri);
            _gpConnectorServicHost.Close();
            // The description can still be read after Close, so the same address can be logged
            // again.
            Log.InfoFormat("Host at endpoint: {0} was closed due to service being stopped.", _gpConnectorServicHost.Description.Endpoints[0].ListenUri);
        }

        protected override void OnPause()
        {
            Log.InfoFormat("Host at endpoint: {0} will be stopped.", _gpConnectorServicHost.Description.Endpoints[0].ListenUri);
            _gpConnectorServicHost.Close();
            Log.InfoFormat("Host at endpoint: {0} was closed due to service being paused.", _gpConnectorServicHost.Description.Endpoints[0].ListenUri);
        }

        protected override void OnContinue()
        {
            Log.InfoFormat("Host at endpoint: {0} will be opened.", _gpConnectorServicHost.Description.Endpoints[0].ListenUri);
            // The new host replaces the closed one in the static field, so the next log line
            // reports the new host's endpoint.
            StartService();
            Log.InfoFormat("Host at endpoint: {0} was opened due to service being resumed.", _gpConnectorServicHost.Description.Endpoints[0].ListenUri);
        }

        /// <summary>
        /// Called when the machine shuts down, because CanShutdown is set. It closes the host the
        /// same way OnStop does.
        /// </summary>
        protected override void OnShutdown()
        {
            Log.InfoFormat("Host at endpoint: {0} will be closed.", _gpConnectorServicHost.Description.Endpoints[0].ListenUri);
            _gpConnectorServicHost.Close();
            Log.InfoFormat("Host at endpoint: {0} was closed due to service being stopped.", _gpConnectorServicHost.Description.Endpoints[0].ListenUri);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
    }
}
