using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;

namespace Dorrelor.Actividades.Client.Auth;

/// <summary>
/// The app's authentication state: the JWT kept in local storage under "Token" signs the user in
/// with the token's claims; no token means a guest.
/// </summary>
public class DorrelorAuthenticationStateProvider : AuthenticationStateProvider
{
    private const string TokenKey = "Token";
    private readonly ILocalStorageService localStorage;

    public DorrelorAuthenticationStateProvider(ILocalStorageService localStorage)
    {
        this.localStorage = localStorage;
    }

    /// <summary>
    /// Whether the last state handed out was a signed-in user.
    /// </summary>
    public bool IsAutenticated { get; private set; }

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        return BuildState(await localStorage.GetItemAsync<string>(TokenKey));
    }

    public async Task Login(string token)
    {
        await localStorage.SetItemAsync(TokenKey, token);
        NotifyAuthenticationStateChanged(Task.FromResult(BuildState(token)));
    }

    public async Task Logout()
    {
        await localStorage.RemoveItemAsync(TokenKey);
        NotifyAuthenticationStateChanged(Task.FromResult(BuildState(null)));
    }

    private AuthenticationState BuildState(string? token)
    {
        IsAutenticated = !string.IsNullOrEmpty(token);
        var identity = IsAutenticated
            ? new ClaimsIdentity(new JwtSecurityTokenHandler().ReadJwtToken(token).Claims, "jwt")
            : new ClaimsIdentity();
        return new AuthenticationState(new ClaimsPrincipal(identity));
    }
}
