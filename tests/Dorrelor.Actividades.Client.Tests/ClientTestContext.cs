using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Dorrelor.Actividades.Client.Tests;

/// <summary>
/// A bunit context with the services registered the way Program.cs does, JS interop in loose mode
/// and an HttpClient whose answers come from the test's own table.
/// </summary>
public abstract class ClientTestContext : BunitContext, IAsyncLifetime
{
    /// <summary>Answers by "METHOD path"; a request with no answer gets 404.</summary>
    protected readonly Dictionary<string, Func<HttpRequestMessage, HttpResponseMessage>> Answers = new();

    /// <summary>Each request sent, with its body read as text.</summary>
    protected readonly List<(HttpRequestMessage Request, string Body)> Requests = new();

    protected ClientTestContext()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        // bunit's placeholders for authorization give way to the app's own services.
        Services.RemoveAll<IAuthorizationService>();
        Services.RemoveAll<AuthenticationStateProvider>();
        Services.AddClientServices();
        Services.AddScoped(_ => new HttpClient(new TestHandler(this)) { BaseAddress = new Uri("http://localhost/") });
    }

    public Task InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services are disposed asynchronously only.
    Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

    protected static HttpResponseMessage Json(object value, HttpStatusCode status = HttpStatusCode.OK) =>
        new(status) { Content = JsonContent.Create(value) };

    /// <summary>Keeps a token in local storage, as a signed-in user has it.</summary>
    protected string SignIn(int idUsuario = 7)
    {
        var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[] { new Claim(ClaimTypes.Name, idUsuario.ToString()) }));
        JSInterop.Setup<string>("localStorage.getItem", "Token").SetResult(token);
        return token;
    }

    protected IEnumerable<string> Sent(string method, string path) =>
        Requests.Where(r => r.Request.Method.Method == method && r.Request.RequestUri!.AbsolutePath == path).Select(r => r.Body);

    private sealed class TestHandler(ClientTestContext context) : HttpMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content is null ? string.Empty : await request.Content.ReadAsStringAsync(cancellationToken);
            lock (context.Requests)
            {
                context.Requests.Add((request, body));
            }
            return context.Answers.TryGetValue($"{request.Method} {request.RequestUri!.AbsolutePath}", out var answer)
                ? answer(request)
                : new HttpResponseMessage(HttpStatusCode.NotFound);
        }
    }
}
