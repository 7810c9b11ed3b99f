/*
 * Drives the connector end to end. The first test starts the host in this process through a
 * subclass that calls its protected start, pause, continue and stop methods. It posts XML request
 * bodies to the local endpoint, checks each status and reply, and then reads the log. The second
 * test copies the built executable and its config to a fresh temp folder, runs the installer on
 * that copy and checks the two appSettings it wrote.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Configuration.Install;
using System.IO;
using System.Net.Http;
using System.Text;
using Solvomex.Connectors.Dynamics.GP10.Host;
using Xunit;

namespace Solvomex.Connectors.Dynamics.GP10.Tests
{
    public class ConnectorTests
    {
        private class TestedService : GP10ConnectorService
        {
            public void Start() { OnStart(null); }
            public void Pause() { OnPause(); }
            public void Continue() { OnContinue(); }
            public new void Stop() { OnStop(); }
        }

        private static string Post(string operation, string members)
        {
            // The root and namespace are what the data contract serializer expects for Request, so
            // members go in as serialized elements.
            var body = "<Request xmlns=\"http://schemas.datacontract.org/2004/07/Solvomex.Connectors.Dynamics.GP10.Requests\">" + members + "</Request>";
            using (var client = new HttpClient())
            {
                var response = client.PostAsync("http://localhost:8010/GP10/" + operation, new StringContent(body, Encoding.UTF8, "application/xml")).Result;
                // Status and body are joined, as in "400 ...", so one pattern checks both.
                return (int)response.StatusCode + " " + response.Content.ReadAsStringAsync().Result;
            }
        }

        [Fact]
        public void HostedServiceAnswersEachOperationAndPausesContinuesAndStops()
        {
            var service = new TestedService();
            service.Start();
            // Without an Initial Catalog the stub fails, yet the status is 200, because eConnect
            // failures come back in Message rather than as faults.
            Assert.Matches("(?s)^200 .*no data source", Post("TestConnection", "<ConnectionString>Data Source=gp</ConnectionString>"));
            // Each document is an escaped string; <eConnect/> passes the stub and <Item/> fails,
            // so true comes before false.
            Assert.Matches("(?s)^200 .*>true<.*>false<", Post("Create", "<ConnectionString>Data Source=gp;Initial Catalog=TWO</ConnectionString><Documents xmlns:a="
                + "\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\"><a:string>&lt;eConnect/&gt;</a:string><a:string>&lt;Item/&gt;</a:string></Documents>"));
            Assert.StartsWith("400 ", Post("Create", ""));
            Assert.StartsWith("404 ", Post("Unknown", ""));
            Assert.Matches("(?s)^200 .*name=\"Customer\"", Post("SpecificSchema", "<Module>Receivables</Module><Operation>Update</Operation>"));
            Assert.Matches("(?s)^200 .*name=\"ArrayOfResponse\"", Post("SpecificSchema", "<Operation>Delete</Operation><TypeOfSchema>Response</TypeOfSchema>"));
            Assert.StartsWith("400 ", Post("SpecificSchema", ""));
            // 404 is the answer for a module and operation pair with no master row.
            Assert.StartsWith("404 ", Post("SpecificSchema", "<Module>Payroll</Module><Operation>Create</Operation>"));
            service.Pause();
            // While the host is paused the POST fails outright, and .Result wraps that failure in
            // AggregateException.
            Assert.Throws<AggregateException>(() => Post("Modules", ""));
            service.Continue();
            Assert.Contains("Inventory</Modules><Modules>Receivables</Modules></", Post("Modules", ""));
            service.Stop();
            var log = new StreamReader(new FileStream("GP10ConnectorService.log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite)).ReadToEnd();
            // Only the text from the last "Host opened" entry is checked, so older runs in the
            // same log cannot match.
            Assert.Matches("paused.*\n.*opened.*\n.*resumed.*\n.*closed.*\n.*stopped", log.Substring(log.LastIndexOf("Host opened")));
        }

        [Fact]
        public void InstallWritesBothSettingsIntoTheInstalledCopysConfig()
        {
            // Lowercase: Mono's InstallContext lowercases values.
            var folder = Path.GetTempPath() + Guid.NewGuid().ToString("N") + "/";
            var exe = typeof(GP10ConnectorService).Assembly.Location;
            var installedExe = folder + Path.GetFileName(exe);
            Directory.CreateDirectory(folder);
            File.Copy(exe, installedExe);
            // OpenExeConfiguration reads the copy's own .config, so it must sit beside the copy.
            File.Copy(exe + ".config", installedExe + ".config");
            var installer = new GP10ConnectorServiceInstaller { Context = new InstallContext(null, new[] { "targetdir=" + folder, "param1=/opt/econnect" }) };
            var state = new Hashtable();
            installer.Install(state);
            installer.Commit(state);
            var settings = ConfigurationManager.OpenExeConfiguration(installedExe).AppSettings.Settings;
            Assert.Equal("/opt/econnect", settings["eConnectSchemaFolder"].Value);
            Assert.Equal(folder + "Support\\SpecificSchema.xml", settings["SchemaMasterInformationXmlFile"].Value);
            Directory.Delete(folder, true);
        }
    }
}
