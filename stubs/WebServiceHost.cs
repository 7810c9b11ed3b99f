// Stand-in for ServiceHostBase.AddDefaultEndpoints, missing from Mono's WCF. Compiled only off
// Windows, where it takes WebServiceHost's place in the host's namespace.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Solvomex.Connectors.Dynamics.GP10.Host
{
    public class WebServiceHost : System.ServiceModel.Web.WebServiceHost
    {
        public WebServiceHost(Type serviceType, params Uri[] baseAddresses) : base(serviceType, baseAddresses) { }

        // A WebHttpBinding endpoint per base address, for the one contract.
        public new ReadOnlyCollection<ServiceEndpoint> AddDefaultEndpoints()
        {
            var contract = ImplementedContracts.Values.Single().ContractType;
            return BaseAddresses.Select(address => AddServiceEndpoint(contract, new WebHttpBinding(), address)).ToList().AsReadOnly();
        }
    }
}
