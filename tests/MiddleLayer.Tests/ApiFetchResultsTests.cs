using MiddleLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using screenshotcapture;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace MiddleLayer.Tests
{
    /// <summary>
    /// Starts the stand-in API server on a free loopback port, and stops it at the end.
    /// </summary>
    public class ApiServerFixture : IDisposable
    {
        private readonly Process server;

        public string baseUrl { get; }

        public ApiServerFixture()
        {
            baseUrl = "http://127.0.0.1:" + freePort() + "/";
            server = Process.Start(new ProcessStartInfo("dotnet", "ApiServer.dll --urls " + baseUrl)
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true
            });
            TaskCompletionSource<bool> ready = new TaskCompletionSource<bool>();
            server.OutputDataReceived += (sender, e) =>
            {
                if (e.Data != null && e.Data.Contains("Now listening"))
                {
                    ready.TrySetResult(true);
                }
            };
            // Reading starts only after the handler is attached, so the listening line cannot be
            // missed. It needs RedirectStandardOutput.
            server.BeginOutputReadLine();
            // Waits at most 60 s, then goes on even if the line never came.
            ready.Task.Wait(TimeSpan.FromSeconds(60));
        }

        public static int freePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The port is released so the server can bind it.
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // Passing true also ends the processes the server started.
            server.Kill(true);
            server.Dispose();
        }
    }

    /// <summary>
    /// Each test starts with API_BASE_URL pointed at the stand-in.
    /// </summary>
    public class ApiFetchResultsTests : IClassFixture<ApiServerFixture>
    {
        private readonly ApiServerFixture fixture;

        public ApiFetchResultsTests(ApiServerFixture fixture)
        {
            this.fixture = fixture;
            // xUnit makes a new instance for each test, so setting the variable here undoes the
            // change made by the failing-layer test.
            Environment.SetEnvironmentVariable("API_BASE_URL", fixture.baseUrl);
        }

        [Fact]
        public async Task savescreencaptureRepliesWithTheCaptureAndItsNewId()
        {
            JObject reply = JObject.Parse(await API_FetchResults.savescreencapture(new { UserFID = 5, image = "aGVsbG8=" }));

            Assert.Equal("aGVsbG8=", (string)reply["data"]["image"]);
            Assert.True((int)reply["data"]["id"] > 0);
        }

        [Fact]
        public async Task getuseractivetasksGivesOnlyTheUsersTasksInItsCompanies()
        {
            UserDetail user = new UserDetail();
            user.UserId = 5;
            user.access.Add(new CompanyAccessDetails { CompanyId = 3 });
            user.access.Add(new CompanyAccessDetails { CompanyId = 7 });

            Root reply = JsonConvert.DeserializeObject<Root>(await API_FetchResults.getuseractivetasks(user));

            // 101 and 102 must be the only tasks of user 5 in companies 3 or 7 in the tasks file
            // the server reads.
            Assert.Equal(new[] { 101, 102 }, reply.data.Select(t => t.taskfid).OrderBy(id => id));
            Assert.All(reply.data, t => Assert.Equal(5, t.UserFID));
        }

        [Fact]
        public async Task getDesktopVersionReadsTheVersionThatWasSet()
        {
            API_FetchResults.updateDestopVersion(6, "3.4.5");

            DesktopAppVersionRoot reply = JsonConvert.DeserializeObject<DesktopAppVersionRoot>(await API_FetchResults.getDesktopVersion(6));

            Assert.Equal("3.4.5", Assert.Single(reply.data).FieldValue);
        }

        [Fact]
        public async Task aDisposedUserGivesEmptyAndALogEntry()
        {
            UserDetail user = new UserDetail();
            user.Dispose();

            await assertEmptyAndLogged(() => API_FetchResults.getuseractivetasks(user), "Error (getuseractivetasks):");
        }

        [Fact]
        public async Task aFailingDataLayerGivesEmptyAndALogEntry()
        {
            // Two failures are tried: a port with nothing listening, and a path the server does
            // not serve, whose error status makes the data layer throw.
            foreach (string url in new[] { "http://127.0.0.1:" + ApiServerFixture.freePort() + "/", fixture.baseUrl + "nowhere/" })
            {
                Environment.SetEnvironmentVariable("API_BASE_URL", url);

                await assertEmptyAndLogged(() => API_FetchResults.getDesktopVersion(5), "Error (getDesktopVersion):");
            }
        }

        private static async Task assertEmptyAndLogged(Func<Task<string>> call, string errorType)
        {
            string day = DateTime.Now.ToString("MM_dd_yy") + "_log.txt";
            // Lines are counted first, so only the ones this call writes are checked, whatever the
            // day's file already holds.
            int before = logLines(day).Length;

            Assert.Equal("", await call());

            string[] added = logLines(day).Skip(before).ToArray();
            // Each logged failure adds three lines, and the first starts with the error type.
            Assert.Equal(3, added.Length);
            Assert.StartsWith(errorType, added[0]);
        }

        private static string[] logLines(string day)
        {
            return Directory.GetFiles(Directory.GetCurrentDirectory(), "*" + day).SelectMany(File.ReadAllLines).ToArray();
        }
    }
}
