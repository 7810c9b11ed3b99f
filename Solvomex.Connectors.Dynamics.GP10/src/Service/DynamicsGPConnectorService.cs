/*
 * Carries out the service contract's operations through eConnect and two files named in
 * appSettings. Create, Update, Delete and TestConnection check the connection string first. Send
 * then passes each document to eConnect_EntryPoint and turns an eConnectException into a failed
 * Response rather than a fault. Modules and SpecificSchema read the rows of the master XML file,
 * which carry Module, Operation and File attributes. Errors in the request are thrown as
 * FaultException<HttpStatusCode> so that they set the HTTP status.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.Dynamics.GP.eConnect;
using Solvomex.Connectors.Dynamics.GP10.Requests;
using Solvomex.Connectors.Dynamics.GP10.Responses;
using Solvomex.Connectors.Dynamics.GP10.Service.Contract;
using Solvomex.Connectors.Dynamics.GP10.Support;

namespace Solvomex.Connectors.Dynamics.GP10.Service
{
    public class DynamicsGPConnectorService : IDynamicsGPConnectorService
    {
        public Response TestConnection(Request request)
        {
            RequireConnectionString(request);
            return Send(request.ConnectionString, "<eConnect/>", Operations.TestConnection);
        }

        public CreateResponseCollection Create(Request request) => SendEach(new CreateResponseCollection(), request, Operations.Create);

        public DeleteResponseCollection Delete(Request request) => SendEach(new DeleteResponseCollection(), request, Operations.Delete);

        public UpdateResponseCollection Update(Request request) => SendEach(new UpdateResponseCollection(), request, Operations.Update);

        public ModulesResponseCollection Modules(Request request)
        {
            var modules = new ModulesResponseCollection();
            // The request is not read; Distinct keeps each module's first row in file order, so
            // rows Inventory, Receivables, Inventory give Inventory, Receivables.
            modules.AddRange(MasterRows().Select(row => (Modules)Enum.Parse(typeof(Modules), (string)row.Attribute("Module"))).Distinct());
            return modules;
        }

        public SpecificSchemaResponseCollection SpecificSchema(Request request)
        {
            // The Operation is matched by name to a method of the contract, and a name with no
            // method gives 400.
            var operation = typeof(IDynamicsGPConnectorService).GetMethod(request.Operation.ToString());
            if (operation == null)
                throw new FaultException<HttpStatusCode>(HttpStatusCode.BadRequest, request.Operation + " is no operation.");
            var schemas = new SpecificSchemaResponseCollection();
            if (request.TypeOfSchema == TypeOfSchema.Response)
            {
                var exported = new XmlSchemas();
                // XmlSerializer's mapping of the return type is exported, so Delete gives
                // DeleteResponseCollection as ArrayOfResponse.
                new XmlSchemaExporter(exported).ExportTypeMapping(new XmlReflectionImporter().ImportTypeMapping(operation.ReturnType));
                foreach (XmlSchema schema in exported)
                {
                    var text = new StringWriter();
                    schema.Write(text);
                    schemas.Add(text.ToString());
                }
                return schemas;
            }
            // Every master row that matches both Module and Operation adds its File, read from the
            // eConnectSchemaFolder setting.
            schemas.AddRange(MasterRows()
                .Where(row => (string)row.Attribute("Module") == request.Module.ToString() && (string)row.Attribute("Operation") == request.Operation.ToString())
                .Select(row => File.ReadAllText(Path.Combine(Setting("eConnectSchemaFolder"), (string)row.Attribute("File")))));
            if (schemas.Count == 0)
                throw new FaultException<HttpStatusCode>(HttpStatusCode.NotFound, "No schema is listed for " + request.Module + " " + request.Operation + ".");
            return schemas;
        }

        private static T SendEach<T>(T responses, Request request, Operations operation) where T : List<Response>
        {
            // This check comes before Documents is read, so a request with neither gives 400.
            RequireConnectionString(request);
            // One failed document does not stop the rest, since Send returns a failed Response
            // instead of throwing.
            responses.AddRange(request.Documents.Select(document => Send(request.ConnectionString, document, operation)));
            return responses;
        }

        private static Response Send(string connectionString, string document, Operations operation)
        {
            try
            {
                eConnectMethods.eConnect_EntryPoint(connectionString, EnumTypes.ConnectionStringType.SqlClient, document, EnumTypes.SchemaValidationType.None, "");
                return new Response { Operation = operation, Success = true };
            }
            catch (eConnectException e)
            {
                // Success stays false; any exception other than eConnectException still escapes.
                return new Response { Operation = operation, Message = e.Message };
            }
        }

        private static void RequireConnectionString(Request request)
        {
            if (string.IsNullOrEmpty(request.ConnectionString))
                throw new FaultException<HttpStatusCode>(HttpStatusCode.BadRequest, "ConnectionString is empty.");
        }

        /// <summary>
        /// The file is loaded again on every call, so a changed file is seen by the next call.
        /// </summary>
        private static IEnumerable<XElement> MasterRows() => XDocument.Load(Setting("SchemaMasterInformationXmlFile")).Root.Elements();

        // A relative path in appSettings is taken from the program's folder.
        private static string Setting(string key) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings[key]);
    }
}
