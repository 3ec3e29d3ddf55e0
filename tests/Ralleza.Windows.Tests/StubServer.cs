using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Ralleza.Windows.Core;
using Ralleza.Windows.Core.Services;
using Ralleza.Windows.Core.Services.IO;
using Xunit;

// The tests share one folder of files and one server.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralleza.Windows.Tests
{
    /// <summary>
    /// Runs the stand-in server of stubs/ at the AppPath setting while the tests of its collection run.
    /// </summary>
    public sealed class StubServer : IDisposable
    {
        public const string Email = "user@mail.example";
        public const string Password = "secret-1";

        private Process _process;

        public StubServer()
        {
            Start();
        }

        public void Start()
        {
            // tests/Ralleza.Windows.Tests/bin/<configuration>/net48
            var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            var root = output.Parent.Parent.Parent.Parent.Parent.FullName;
            var server = Path.Combine(root, "stubs", "Ralleza.Server", "bin", output.Parent.Name, "net10.0", "Ralleza.Server.dll");
            _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{server}\" --urls {ConfigurationManager.AppSettings["AppPath"]}") { UseShellExecute = false });
            for (var i = 0; i < 100 && !AsyncHelpers.RunSync(WebService.TestConnection); i++)
                Thread.Sleep(200);
        }

        public void Stop()
        {
            _process.Kill();
            _process.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Empties the tests' own application folder.
        /// </summary>
        public static void ClearFiles()
        {
            Directory.Delete(BaseIoService.GetApplicationPath(), true);
            RallezaIo.CreateDir();
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<StubServer>
    {
    }
}
