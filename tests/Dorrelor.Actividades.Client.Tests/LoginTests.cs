/*
 * Drives the whole App through signing in and out with the login form. HTTP calls are answered
 * from the inherited answer table, and the tests check the request body that was posted, the auth
 * provider's flag and the local storage calls made through JS interop. Fill is the only way
 * credentials are entered: it types into the form's inputs and submits it.
 */
using System.Net;
using Bunit;
using Dorrelor.Actividades.Client.Auth;
using Dorrelor.Actividades.Client.Shared;
using Dorrelor.Actividades.Shared.Entities;
using Microsoft.Extensions.DependencyInjection;

namespace Dorrelor.Actividades.Client.Tests;

public class LoginTests : ClientTestContext
{
    public LoginTests()
    {
        // Empty lists answer the GET requests for /Sede and /Cliente, so anything loading them
        // gets 200 with no items instead of the table's default 404.
        Answers["GET /Sede"] = _ => Json(Array.Empty<GetSedeReturn>());
        Answers["GET /Cliente"] = _ => Json(Array.Empty<GetClienteReturn>());
    }

    private static void Fill(IRenderedComponent<App> cut, string usuario, string password)
    {
        // Relies on the user field being the first input and the password the second; reordering
        // them breaks every test that calls Fill.
        var inputs = cut.FindComponent<LoginForm>().FindAll("input");
        inputs[0].Change(usuario);
        inputs[1].Change(password);
        cut.FindComponent<LoginForm>().Find("form").Submit();
    }

    [Fact]
    public void SignInKeepsTheTokenAndSignOutRemovesIt()
    {
        const string token = "eyJhbGciOiJub25lIiwidHlwIjoiSldUIn0.eyJodHRwOi8vc2NoZW1hcy54bWxzb2FwLm9yZy93cy8yMDA1LzA1L2lkZW50aXR5L2NsYWltcy9uYW1lIjoiNyJ9.";
        Answers["POST /Login"] = _ => Json(new { token });
        // Taken from the container so the test can read IsAutenticated after both sign-in and
        // sign-out.
        var auth = Services.GetRequiredService<DorrelorAuthenticationStateProvider>();
        var cut = Render<App>();
        cut.WaitForAssertion(() => cut.FindComponent<LoginForm>());

        Fill(cut, "ana", "ana123");

        cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<ActivityForm>()));
        Assert.True(auth.IsAutenticated);
        // The body is compared as exact JSON text, so property names, their order and their casing
        // are all part of the check.
        Assert.Equal("{\"usuario\":\"ana\",\"password\":\"ana123\"}", Assert.Single(Sent("POST", "/Login")));
        // The second interop argument is the stored value; quotes are trimmed in case it arrives
        // serialized as a JSON string.
        Assert.Equal(token, JSInterop.VerifyInvoke("localStorage.setItem").Arguments[1]?.ToString()?.Trim('"'));

        // The last button in the header is taken as the sign-out control.
        cut.FindAll("header button").Last().Click();

        cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<LoginForm>()));
        Assert.False(auth.IsAutenticated);
        JSInterop.VerifyInvoke("localStorage.removeItem");
    }

    [Fact]
    public void WrongPasswordShowsTheMessageAndStays()
    {
        Answers["POST /Login"] = _ => new HttpResponseMessage(HttpStatusCode.Unauthorized);
        var cut = Render<App>();
        cut.WaitForAssertion(() => cut.FindComponent<LoginForm>());

        Fill(cut, "ana", "mala");

        cut.WaitForAssertion(() => Assert.Contains("Usuario o contraseña incorrectos.", cut.Markup));
        Assert.Empty(cut.FindComponents<ActivityForm>());
        // A 401 must leave local storage untouched, so no token survives a failed attempt.
        JSInterop.VerifyNotInvoke("localStorage.setItem");
    }

    [Fact]
    public void EmptyFieldsAreNotPosted()
    {
        var cut = Render<App>();
        cut.WaitForAssertion(() => cut.FindComponent<LoginForm>());

        // Submits with both fields blank; validation has to stop the POST, which the empty Sent
        // result confirms.
        cut.FindComponent<LoginForm>().Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("El usuario es requerido.", cut.Markup));
        Assert.Contains("La contraseña es requerida.", cut.Markup);
        Assert.Empty(Sent("POST", "/Login"));
    }
}
