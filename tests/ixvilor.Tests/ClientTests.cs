/*
 * Runs the ixvilor services against the local API server that StandIn starts, with one server per
 * class through StandInFixture and Settings reset before each test. The API methods report through
 * callbacks, so Call turns each into a Task the test can await. Parallel runs are switched off
 * because APIRuntime and Settings are shared static state.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using ixvilor.Properties;
using ixvilor.Runtime;
using ixvilor.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ixvilor.Tests
{
    public sealed class StandInFixture : IDisposable
    {
        public readonly StandIn StandIn = new StandIn();

        public void Dispose()
        {
            StandIn.Dispose();
        }
    }

    public class ClientTests : IClassFixture<StandInFixture>
    {
        private readonly StandIn standIn;

        public ClientTests(StandInFixture fixture)
        {
            standIn = fixture.StandIn;
            Settings.Default.Reset();
        }

        [Fact]
        public void ZrayAssets_CopiesTheUpdatesThatExist()
        {
            // The asset folder sits beside the test binaries. An update exists for zray.exe but
            // none for zray-win7.exe, which is deleted first, so the assertions check that only
            // existing updates are copied and no missing file is created.
            var assets = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "assets", "xrcore");
            Directory.CreateDirectory(Path.Combine(assets, "update"));
            File.WriteAllText(Path.Combine(assets, "update", "zray.exe"), "new zray");
            File.Delete(Path.Combine(assets, "zray-win7.exe"));

            ZrayAssets.TryUpdateZrayBinaries();

            Assert.Equal("new zray", File.ReadAllText(Path.Combine(assets, "zray.exe")));
            Assert.False(File.Exists(Path.Combine(assets, "zray-win7.exe")));
        }

        [Fact]
        public async Task Bootstrap_TakesTheAnsweringAPIOrGivesNull()
        {
            // The first address is expected not to answer and the second is not an address, so
            // only the server's address is kept and becomes APIRuntime.BaseUri. A list with no
            // answering address gives null.
            var list = await APIBootstrap.BootstrapAPIListAsync(new APIList(new() { "http://127.0.0.1:9/", "not an address", standIn.BaseUrl }));

            Assert.Equal(new[] { standIn.BaseUrl }, list!.Urls);
            Assert.Equal(new Uri(standIn.BaseUrl), APIRuntime.BaseUri);
            Assert.Null(await APIBootstrap.BootstrapAPIListAsync(new APIList(new() { "http://127.0.0.1:9/" })));
        }

        [Fact]
        public async Task API_SignsInRefreshesTheTokenAndFetchesTheUser()
        {
            APIRuntime.Configure(standIn.BaseUrl);
            var login = await Call<Result<string>>(done => API.Login(StandIn.Email, StandIn.Password, done));
            // Sign-in and refresh each store the token they receive under AuthToken, and the
            // refreshed token differs from the first.
            Assert.Equal(login.Value, Settings.Default["AuthToken"]);

            var renewed = await Call<string?>(done => API.RefreshJWTToken(done));
            Assert.NotEqual(login.Value, renewed);
            Assert.Equal(renewed, Settings.Default["AuthToken"]);

            var user = await Call<Result<User>>(done => API.FetchUserInfo(done));
            Assert.Equal(StandIn.Email, user.Value!.Username);
            Assert.Equal(2, user.Value.Configs!.Count);
        }

        [Fact]
        public async Task API_ReportsARefusedSignInAndToken()
        {
            APIRuntime.Configure(standIn.BaseUrl);
            Assert.False((await Call<Result<string>>(done => API.Login(StandIn.Email, "wrong", done))).IsSuccess);

            // A token the server never issued, so the refresh gives null and the user fetch fails.
            Settings.Default["AuthToken"] = "refused";
            Assert.Null(await Call<string?>(done => API.RefreshJWTToken(done)));
            Assert.False((await Call<Result<User>>(done => API.FetchUserInfo(done))).IsSuccess);
        }

        [Fact]
        public void UserStorage_RestoresTheSavedUserOrGivesNull()
        {
            UserStorage.Save(new User { Username = "saved@example.com", Configs = new() { JsonDocument.Parse("{\"name\":\"Tokyo 1\"}").RootElement } });
            // Reload rereads the persisted settings, so Load sees only what Save actually wrote.
            Settings.Default.Reload();
            var user = UserStorage.Load();
            Assert.Equal("saved@example.com", user!.Username);
            Assert.Single(user.Configs!);

            // Unparsable text makes Load catch the JsonException and return null.
            Settings.Default["UserJson"] = "{not json";
            Assert.Null(UserStorage.Load());
        }

        private static Task<T> Call<T>(Action<Action<T>> call)
        {
            var done = new TaskCompletionSource<T>();
            // TrySetResult keeps a second callback from throwing; if the callback never comes, the
            // Task never completes.
            call(result => done.TrySetResult(result));
            return done.Task;
        }
    }
}
