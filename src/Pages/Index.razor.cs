/*
 * Renders the root page as one of two views chosen by the cascaded authentication state: anonymous
 * users get a centred login form, signed-in users get the activity form. AuthorizeView makes the
 * choice, so after a sign-in or sign-out the page switches view without reloading.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Dorrelor.Actividades.Client.Shared;

namespace Dorrelor.Actividades.Client.Pages;
[Route("/")]
public class Index : ComponentBase
{
    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "Solicitud de Actividades");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n");
        builder.OpenComponent<AuthorizeView>(4);
        // The grid has 12 columns. From sm up, the empty 4-column item and the 4-column form put
        // the form in the middle third. Below sm, the form's xs=12 needs a full row, so it wraps
        // under the 2-column spacer.
        builder.AddAttribute(5, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
        {
            notAuthorized.OpenComponent<MudGrid>(6);
            notAuthorized.AddAttribute(7, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(8);
                grid.AddAttribute(9, "xs", 2);
                grid.AddAttribute(10, "sm", 4);
                grid.CloseComponent();
                grid.AddMarkupContent(11, "\r\n            ");
                grid.OpenComponent<MudItem>(12);
                grid.AddAttribute(13, "xs", 12);
                grid.AddAttribute(14, "sm", 4);
                grid.AddAttribute(15, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<LoginForm>(16);
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            notAuthorized.CloseComponent();
        }));
        // The context argument is ignored; ActivityForm gets no user data from here.
        builder.AddAttribute(17, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
        {
            authorized.OpenComponent<ActivityForm>(18);
            authorized.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
