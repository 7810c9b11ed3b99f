/*
 * Installs the connector as a Windows service that starts automatically under LocalSystem, edits
 * its exe config during install, and starts it after the install commits. Install first lets the
 * base installers register the service. It then opens the Host exe's config in the targetdir
 * folder and writes the eConnect schema folder from Param1 and the path of
 * Support\SpecificSchema.xml. The Committed handler starts the service by name, so it runs after
 * the config has been saved.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.ServiceProcess;
using ConfigurationManager = System.Configuration.ConfigurationManager;

namespace Solvomex.Connectors.Dynamics.GP10.Host
{  
    /// <summary>
    /// RunInstaller(true) lets installer tools such as installutil find and run this class.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class GP10ConnectorServiceInstaller : Installer
    {
        private readonly ServiceInstaller _installer;
        private readonly ServiceProcessInstaller _serviceProcessInstaller;
        private System.ComponentModel.IContainer components;

        public GP10ConnectorServiceInstaller()
        {
            InitializeComponent();
            _serviceProcessInstaller = new ServiceProcessInstaller();
            _installer = new ServiceInstaller();
            _serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            _installer.StartType = ServiceStartMode.Automatic;
            // The Committed handler looks up the service by this name.
            _installer.ServiceName = "Solvomex Dynamics GP 10 REST Connector Service";
            _installer.Description = "This service provides REST API for interaction with GP 10.";
            Installers.Add(_installer);
            Installers.Add(_serviceProcessInstaller);
            Committed += GP10ConnectorServiceInstaller_Committed;
        }

        private void GP10ConnectorServiceInstaller_Committed(object sender, InstallEventArgs e)
        {
            var gpService = new ServiceController(_installer.ServiceName);
            // Start only sends the start request. It does not wait for the service to reach
            // Running.
            gpService.Start();
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            // targetdir is joined without a separator, so it must end in a backslash: "C:\App\"
            // gives "C:\App\Solvomex.Connectors.Dynamics.GP10.Host.exe".
            var targetDir = Context.Parameters["targetdir"];
            var eConnectSchemaFolderPath = Context.Parameters["Param1"];
            var configuration = ConfigurationManager.OpenExeConfiguration(string.Format("{0}Solvomex.Connectors.Dynamics.GP10.Host.exe", targetDir));
            // The settings indexer returns null for a missing key, so both keys must already exist
            // in the shipped config.
            configuration.AppSettings.Settings["eConnectSchemaFolder"].Value = eConnectSchemaFolderPath;
            // Path.Combine adds its own separator, so this path works whether or not targetdir
            // ends in a backslash.
            configuration.AppSettings.Settings["SchemaMasterInformationXmlFile"].Value = Path.Combine(targetDir, "Support\\SpecificSchema.xml");
            configuration.Save();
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
        }
    }
}
