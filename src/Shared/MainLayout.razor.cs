/*
 * Builds the app shell that wraps every routed page. It renders the theme, dialog, snackbar and
 * popover providers, an app bar whose contents depend on sign-in state, a side drawer holding
 * NavMenu, and the page body. The drawer's open state lives in _drawerOpen: the menu button
 * changes it through DrawerToggle, and the drawer writes it back through OpenChanged. Logout
 * clears the session in the injected provider, then returns to the root page, where Index shows
 * the login form.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Dorrelor.Actividades.Client.Auth;

namespace Dorrelor.Actividades.Client.Shared;

public class MainLayout : LayoutComponentBase
{
    [Inject] private NavigationManager navigate { get; set; }
    /// <summary>
    /// Injected as the concrete provider type so that IsAutenticated and Logout can be called. The
    /// container must be able to resolve this exact type.
    /// </summary>
    [Inject] private DorrelorAuthenticationStateProvider auth { get; set; }

    /// <summary>
    /// ToggleOpen flips this flag, and OnParametersSet forces it to false once the user is
    /// authenticated.
    /// </summary>
    public bool _isOpen;
    /// <summary>
    /// Starts false, so the drawer is closed on first render.
    /// </summary>
    bool _drawerOpen;

    /// <summary>
    /// This primary colour is the same value as the app bar's inline background, so changing one
    /// needs the other to match.
    /// </summary>
    MudTheme MyCustomTheme = new()
    {
        PaletteLight = new PaletteLight { Primary = "#2A5188" }
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The providers are rendered once at the root so that dialogs and toasts raised through
        // IDialogService and ISnackbar, anywhere in the app, have a host to appear in.
        builder.OpenComponent<MudThemeProvider>(0);
        builder.AddAttribute(1, "Theme", MyCustomTheme);
        builder.CloseComponent();
        builder.AddMarkupContent(2, "\r\n");
        builder.OpenComponent<MudDialogProvider>(3);
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\r\n");
        builder.OpenComponent<MudSnackbarProvider>(5);
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n\r\n");
        builder.OpenComponent<MudLayout>(7);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<MudAppBar>(9);
            layout.AddAttribute(10, "Elevation", 0);
            layout.AddAttribute(11, "Style", "background-color:#2A5188;");
            layout.AddAttribute(12, "ChildContent", (RenderFragment)(appBar =>
            {
                appBar.OpenComponent<AuthorizeView>(13);
                // Signed-in view: a menu button on the left, and a spacer that pushes the logout
                // button to the right edge.
                appBar.AddAttribute(14, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
                {
                    authorized.OpenComponent<MudIconButton>(15);
                    authorized.AddAttribute(16, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>");
                    authorized.AddAttribute(17, "Color", Color.Inherit);
                    authorized.AddAttribute(18, "Edge", Edge.Start);
                    // The callback is created with this layout as receiver, so the layout
                    // re-renders after DrawerToggle and the drawer receives the new Open value.
                    authorized.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => { DrawerToggle(); }));
                    authorized.CloseComponent();
                    authorized.AddMarkupContent(20, "\r\n                ");
                    authorized.OpenComponent<MudSpacer>(21);
                    authorized.CloseComponent();
                    authorized.AddMarkupContent(22, "\r\n                ");
                    authorized.OpenComponent<MudIconButton>(23);
                    authorized.AddAttribute(24, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 7l-1.41 1.41L18.17 11H8v2h10.17l-2.58 2.58L17 17l5-5zM4 5h8V3H4c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h8v-2H4V5z\"/>");
                    authorized.AddAttribute(25, "Color", Color.Inherit);
                    authorized.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Logout));
                    authorized.CloseComponent();
                }));
                // Anonymous view: a logo and title, with no drawer toggle, so the drawer cannot be
                // opened before sign-in.
                appBar.AddAttribute(27, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
                {
                    notAuthorized.OpenComponent<MudImage>(28);
                    notAuthorized.AddAttribute(29, "Src", "images/logo.png");
                    notAuthorized.AddAttribute(30, "Width", 80);
                    notAuthorized.AddAttribute(31, "Height", 50);
                    notAuthorized.AddAttribute(32, "ObjectFit", ObjectFit.ScaleDown);
                    notAuthorized.AddAttribute(33, "Alt", "Logo Comunidad Ejemplo");
                    notAuthorized.AddAttribute(34, "Elevation", 25);
                    notAuthorized.AddAttribute(35, "Class", "rounded-lg");
                    notAuthorized.CloseComponent();
                    notAuthorized.AddMarkupContent(36, "\r\n                ");
                    notAuthorized.OpenComponent<MudText>(37);
                    notAuthorized.AddAttribute(38, "Typo", Typo.h6);
                    notAuthorized.AddAttribute(39, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(40, "Solicitud de Actividades");
                    }));
                    notAuthorized.CloseComponent();
                }));
                appBar.CloseComponent();
            }));
            layout.CloseComponent();
            layout.AddMarkupContent(41, "\r\n    ");
            layout.OpenComponent<MudDrawer>(42);
            layout.AddAttribute(43, "Elevation", 1);
            layout.AddAttribute(44, "Open", _drawerOpen);
            // Open only flows into the drawer; this handler writes back when the drawer closes
            // itself. For example, with _drawerOpen true, closing the drawer from its own UI sends
            // false here, and the next button click opens it instead of flipping it back to false.
            layout.AddAttribute(45, "OpenChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { _drawerOpen = value; }));
            layout.AddAttribute(46, "ChildContent", (RenderFragment)(drawer =>
            {
                drawer.OpenComponent<MudDrawerHeader>(47);
                drawer.AddAttribute(48, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudText>(49);
                    header.AddAttribute(50, "Typo", Typo.h6);
                    header.AddAttribute(51, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddMarkupContent(52, "Actividades Comunidad Ejemplo");
                    }));
                    header.CloseComponent();
                }));
                drawer.CloseComponent();
                drawer.AddMarkupContent(53, "\r\n        ");
                drawer.OpenComponent<NavMenu>(54);
                drawer.CloseComponent();
            }));
            layout.CloseComponent();
            layout.AddMarkupContent(55, "\r\n    ");
            layout.OpenComponent<MudMainContent>(56);
            layout.AddAttribute(57, "ChildContent", (RenderFragment)(main =>
            {
                main.OpenComponent<MudContainer>(58);
                main.AddAttribute(59, "MaxWidth", MaxWidth.ExtraExtraLarge);
                main.AddAttribute(60, "Class", "my-16 pt-16");
                main.AddAttribute(61, "ChildContent", (RenderFragment)(container =>
                {
                    // Body is the page chosen by the router, such as Index at the root path.
                    container.AddContent(62, Body);
                }));
                main.CloseComponent();
            }));
            layout.CloseComponent();
        }));
        builder.CloseComponent();
        // The popover provider hosts the lists of autocompletes, selects and pickers.
        builder.OpenComponent<MudPopoverProvider>(63);
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs on first render and again whenever the router passes a new Body.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (auth.IsAutenticated)
        {
            _isOpen = false;
        }

        base.OnParametersSet();
    }

    /// <summary>
    /// Flips _isOpen: true becomes false and returns early, false becomes true.
    /// </summary>
    public void ToggleOpen()
    {
        if (_isOpen)
        {
            _isOpen = false;
            return;
        }
        _isOpen = true;
    }

    private void DrawerToggle()
    {
        _drawerOpen = !_drawerOpen;
    }

    /// <summary>
    /// The session is cleared first, so the root page renders its anonymous view. Navigation stays
    /// inside the running app (no forced reload) and adds a history entry instead of replacing the
    /// current one.
    /// </summary>
    private void Logout()
    {
        auth.Logout();
        navigate.NavigateTo("/", forceLoad: false, replace: false);
    }

}
