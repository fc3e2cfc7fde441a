/*
 * Renders the App for a guest and for a signed-in user and checks that exactly one of the login
 * form or the activity form appears.
 */
using Bunit;
using Dorrelor.Actividades.Client.Shared;
using Dorrelor.Actividades.Shared.Entities;

namespace Dorrelor.Actividades.Client.Tests;

public class StartTests : ClientTestContext
{
    public StartTests()
    {
        Answers["GET /Sede"] = _ => Json(Array.Empty<GetSedeReturn>());
        Answers["GET /Cliente"] = _ => Json(Array.Empty<GetClienteReturn>());
    }

    [Fact]
    public void GuestSeesTheLoginForm()
    {
        var cut = Render<App>();

        cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<LoginForm>()));
        Assert.Empty(cut.FindComponents<ActivityForm>());
        Assert.Contains("Ingresar", cut.Markup);
    }

    [Fact]
    public void SignedInUserSeesTheActivityForm()
    {
        // Puts a token for user 7 in the mocked local storage before rendering, so the app starts
        // authenticated.
        SignIn();

        var cut = Render<App>();

        cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<ActivityForm>()));
        Assert.Empty(cut.FindComponents<LoginForm>());
        Assert.Contains("Solicitud Actividad", cut.Markup);
        Assert.Contains("Inicio", cut.Markup);
    }
}
