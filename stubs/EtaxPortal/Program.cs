// Stand-in for the export tax refund portal (not the portal itself).
// Start: dotnet run --project stubs/EtaxPortal -- <address> <session id> <data file>
WebApplication app = EtaxPortal.Portal.Build(args[0], args[1], args[2]);
app.Start();
Console.WriteLine("EtaxPortal stand-in listening on " + string.Join(", ", app.Urls));
app.WaitForShutdown();
