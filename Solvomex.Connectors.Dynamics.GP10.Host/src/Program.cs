/*
 * Entry point that hands one GP10ConnectorService to the service control manager. log4net reads
 * its configuration and watches it for changes.
 */
using System.ServiceProcess;

[assembly: log4net.Config.XmlConfigurator(Watch = true)]

namespace Solvomex.Connectors.Dynamics.GP10.Host
{
    internal static class Program
    {
        private static void Main()
        {
            ServiceBase.Run(new ServiceBase[]
            {
                new GP10ConnectorService()
            });
        }
    }
}
