/*
 * Holds each eConnect call's result, and the list types the service returns: three of Responses,
 * one of Modules and one of schema texts.
 */
using System.Collections.Generic;
using Solvomex.Connectors.Dynamics.GP10.Support;

namespace Solvomex.Connectors.Dynamics.GP10.Responses
{
    public class Response
    {
        // eConnect's reason for a failure.
        public string Message { get; set; }

        public Operations Operation { get; set; }

        /// <summary>
        /// Defaults to false, so a Response built without setting it reads as failed.
        /// </summary>
        public bool Success { get; set; }
    }

    // One Response per request document, in order.
    public class CreateResponseCollection : List<Response> { }

    public class UpdateResponseCollection : List<Response> { }

    public class DeleteResponseCollection : List<Response> { }

    public class ModulesResponseCollection : List<Modules> { }

    public class SpecificSchemaResponseCollection : List<string> { }
}
