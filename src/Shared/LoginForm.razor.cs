/*
 * Builds its markup by hand with RenderTreeBuilder: an EditForm holding two annotated text fields,
 * an error line and a submit button in a MudCard. A submit that passes validation runs Ingresar.
 * Ingresar posts the model, then either hands the returned token to the provider's Login or puts
 * the failure into Message for the next render.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Dorrelor.Actividades.Client.Auth;

namespace Dorrelor.Actividades.Client.Shared;

/// <summary>
/// Sign-in form shown to guests: posts the user and password to Login and hands the token it
/// gets back to the authentication state provider.
/// </summary>
public class LoginForm : ComponentBase
{
    [Inject] private HttpClient Http { get; set; } = default!;
    /// <summary>
    /// Injected as the concrete provider because Login belongs to it, not to
    /// AuthenticationStateProvider.
    /// </summary>
    [Inject] private DorrelorAuthenticationStateProvider auth { get; set; } = default!;

    private readonly LoginModel model = new();
    /// <summary>
    /// Empty means no error line; a failed sign-in sets it and each new attempt clears it first.
    /// </summary>
    private string Message = string.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "Model", model);
        // With this as receiver, Blazor re-renders the form when Ingresar's task ends, which is
        // how a new Message appears.
        builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Ingresar));
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            // Enforces LoginModel's Required rules. Without it the form has no rules and
            // OnValidSubmit fires even with empty fields.
            form.OpenComponent<DataAnnotationsValidator>(4);
            form.CloseComponent();
            form.OpenComponent<MudCard>(5);
            form.AddAttribute(6, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardContent>(7);
                card.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
                {
                    // Usuario takes sequences 9 to 15, and Contraseña starts at 16, which is 9
                    // plus the seven that AddField uses.
                    AddField(content, 9, "Usuario", InputType.Text, model.Usuario, value => model.Usuario = value, () => model.Usuario);
                    AddField(content, 16, "Contraseña", InputType.Password, model.Password, value => model.Password = value, () => model.Password);
                    if (Message != string.Empty)
                    {
                        content.OpenComponent<MudText>(23);
                        content.AddAttribute(24, "Color", Color.Error);
                        content.AddAttribute(25, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddContent(26, Message);
                        }));
                        content.CloseComponent();
                    }
                }));
                card.CloseComponent();
                card.OpenComponent<MudCardActions>(27);
                card.AddAttribute(28, "ChildContent", (RenderFragment)(actions =>
                {
                    actions.OpenComponent<MudButton>(29);
                    actions.AddAttribute(30, "ButtonType", ButtonType.Submit);
                    actions.AddAttribute(31, "Variant", Variant.Filled);
                    actions.AddAttribute(32, "Color", Color.Primary);
                    actions.AddAttribute(33, "Class", "ml-auto");
                    actions.AddAttribute(34, "ChildContent", (RenderFragment)(button =>
                    {
                        button.AddContent(35, "Ingresar");
                    }));
                    actions.CloseComponent();
                }));
                card.CloseComponent();
            }));
            form.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// A text field bound to one member of the model and validated by its annotations; it takes
    /// seven sequence numbers from the first.
    /// </summary>
    private void AddField(RenderTreeBuilder builder, int sequence, string label, InputType type, string value, Action<string> set, Expression<Func<string>> member)
    {
        builder.OpenComponent<MudTextField<string>>(sequence);
        builder.AddAttribute(sequence + 1, "Label", label);
        builder.AddAttribute(sequence + 2, "InputType", type);
        // Value is read from the model on each render and ValueChanged writes back through set, a
        // two-way binding done by hand.
        builder.AddAttribute(sequence + 3, "Value", value);
        builder.AddAttribute(sequence + 4, "ValueChanged", EventCallback.Factory.Create<string>(this, set));
        // For lets the field show its own validation message, such as "El usuario es requerido."
        builder.AddAttribute(sequence + 5, "For", member);
        builder.AddAttribute(sequence + 6, "Class", "mb-2");
        builder.CloseComponent();
    }

    private async Task Ingresar()
    {
        Message = string.Empty;
        var response = await Http.PostAsJsonAsync("Login", model);
        if (response.IsSuccessStatusCode)
        {
            // ReadFromJsonAsync uses the web defaults, which match names without regard to case,
            // so a JSON "token" property fills Token.
            var result = await response.Content.ReadFromJsonAsync<LoginResult>();
            // Login stores the token under "Token" and raises the state change, so views tied to
            // authentication re-render.
            await auth.Login(result!.Token);
        }
        else
        {
            // A 401 gets the Spanish text; other failures show status and reason, e.g.
            // "InternalServerError - Internal Server Error" for 500.
            Message = response.StatusCode == HttpStatusCode.Unauthorized
                ? "Usuario o contraseña incorrectos."
                : $"{response.StatusCode} - {response.ReasonPhrase}";
        }
    }

    public class LoginModel
    {
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, so both fields need text
        /// before anything is posted.
        /// </summary>
        [Required(ErrorMessage = "El usuario es requerido.")]
        public string Usuario { get; set; } = string.Empty;
        [Required(ErrorMessage = "La contraseña es requerida.")]
        public string Password { get; set; } = string.Empty;
    }

    /// <summary>
    /// Any other property of the answer is ignored.
    /// </summary>
    private record LoginResult(string Token);
}
