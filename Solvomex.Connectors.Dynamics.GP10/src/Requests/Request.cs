using System.Collections.Generic;
using Solvomex.Connectors.Dynamics.GP10.Support;

namespace Solvomex.Connectors.Dynamics.GP10.Requests
{
    /// <summary>
    /// Members stay in alphabetical order: Mono reads a body in that order and skips the rest.
    /// </summary>
    public class Request
    {
        public string ConnectionString { get; set; }

        // eConnect XML documents.
        public List<string> Documents { get; set; }

        public Modules Module { get; set; }

        public Operations Operation { get; set; }

        public TypeOfSchema TypeOfSchema { get; set; }
    }
}
