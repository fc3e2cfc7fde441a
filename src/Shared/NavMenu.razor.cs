/*
 * Renders the drawer's navigation list. AuthorizeView supplies only an Authorized fragment, so
 * anonymous users see an empty menu, and signed-in users get a single home link.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;

namespace Dorrelor.Actividades.Client.Shared;

public class NavMenu : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudNavMenu>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(menu =>
        {
            menu.OpenComponent<AuthorizeView>(2);
            menu.AddAttribute(3, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
            {
                authorized.OpenComponent<MudNavLink>(4);
                // An empty Href resolves to the app's base address, the root page.
                // NavLinkMatch.All marks the link active only when the whole URL matches, not on
                // every page under the root.
                authorized.AddAttribute(5, "Href", "");
                authorized.AddAttribute(6, "Match", NavLinkMatch.All);
                authorized.AddAttribute(7, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>");
                authorized.AddAttribute(8, "ChildContent", (RenderFragment)(link =>
                {
                    link.AddContent(9, "Inicio");
                }));
                authorized.CloseComponent();
            }));
            menu.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
