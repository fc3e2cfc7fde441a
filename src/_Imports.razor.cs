namespace Dorrelor.Actividades.Client {
    using System.Net.Http;
    using System.Net.Http.Json;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.Components.WebAssembly.Http;
    using Microsoft.JSInterop;
    using Dorrelor.Actividades.Client;
    using Dorrelor.Actividades.Shared.Entities;
    using Dorrelor.Actividades.Client.Shared;
    
    public partial class _Imports {
    }
}
