// Does InstallUtil's part. Arguments: targetdir=<install folder ending in /> param1=<schema folder>
var installer = new Solvomex.Connectors.Dynamics.GP10.Host.GP10ConnectorServiceInstaller();
installer.Context = new System.Configuration.Install.InstallContext(null, Args);
var state = new System.Collections.Hashtable();
installer.Install(state);
installer.Commit(state);
