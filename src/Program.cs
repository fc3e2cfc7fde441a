using Blazored.LocalStorage;
using Dorrelor.Actividades.Client;
using Dorrelor.Actividades.Client.Auth;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor.Services;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// Every URL the app asks for is relative: the server that serves the app answers them.
builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
builder.Services.AddClientServices();

await builder.Build().RunAsync();

namespace Dorrelor.Actividades.Client
{
    public static class ClientServices
    {
        /// <summary>
        /// MudBlazor, local storage and authorization, with one provider handed out both as itself
        /// (MainLayout, LoginForm) and as the AuthenticationStateProvider.
        /// </summary>
        public static IServiceCollection AddClientServices(this IServiceCollection services)
        {
            services.AddMudServices();
            services.AddBlazoredLocalStorage();
            services.AddAuthorizationCore();
            services.AddScoped<DorrelorAuthenticationStateProvider>();
            services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<DorrelorAuthenticationStateProvider>());
            return services;
        }
    }
}
