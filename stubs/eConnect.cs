// Stand-in for eConnect, which needs the ERP's server: it checks the connection string and the
// document, keeps nothing, and fails with eConnectException and the reason.
using System;
using System.Data.SqlClient;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Dynamics.GP.eConnect
{
    public class EnumTypes
    {
        public enum ConnectionStringType { SqlClient }

        public enum SchemaValidationType { None }
    }

    public class eConnectException : Exception
    {
        public eConnectException(string message) : base(message) { }
    }

    public static class eConnectMethods
    {
        /// <summary>
        /// This stub ignores the type, validation and schema arguments, whereas eConnect acts on
        /// them.
        /// </summary>
        public static void eConnect_EntryPoint(string connectionString, EnumTypes.ConnectionStringType type, string xml, EnumTypes.SchemaValidationType validation, string schema)
        {
            try
            {
                var builder = new SqlConnectionStringBuilder(connectionString);
                if (builder.DataSource == "" || builder.InitialCatalog == "")
                    throw new eConnectException("The connection string names no data source or initial catalog.");
                if (XDocument.Parse(xml).Root.Name != "eConnect")
                    throw new eConnectException("The document's root is not eConnect.");
            }
            catch (Exception e) when (e is ArgumentException || e is XmlException)
            {
                throw new eConnectException(e.Message);
            }
        }
    }
}
