// Stand-in for the client's server: not the product. It serves the client's files and answers its
// calls (sign-in, sedes and salones, responsables, inventory, set-ups, bookings, requests, PDF upload)
// from the small data file beside it (data.json), keeping new requests and uploaded files for the run.
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using Dorrelor.Actividades.Shared.Entities;
using Microsoft.IdentityModel.Tokens;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
var app = builder.Build();

var data = JsonSerializer.Deserialize<StubData>(File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, "data.json")))!;
var actividades = data.Reservas.Select(r => new ActividadPost
{
    IdSalon = r.IdSalon,
    State = r.State,
    InicioEvento = DateTime.Today.AddDays(r.DiasAdelante).Add(TimeSpan.Parse(r.Inicio, CultureInfo.InvariantCulture)),
    FinEvento = DateTime.Today.AddDays(r.DiasAdelante).Add(TimeSpan.Parse(r.Fin, CultureInfo.InvariantCulture))
}).ToList();
var uploads = Path.Combine(app.Environment.ContentRootPath, "uploads");
var signingKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(app.Configuration["Jwt:Key"]!));

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

app.MapPost("/Login", (LoginRequest login) =>
{
    var user = data.Usuarios.FirstOrDefault(u => u.Usuario == login.Usuario && u.Password == login.Password);
    if (user is null)
    {
        return Results.Unauthorized();
    }
    var token = new JwtSecurityToken(
        claims: new[] { new Claim(ClaimTypes.Name, user.IdUsuario.ToString(CultureInfo.InvariantCulture)) },
        expires: DateTime.UtcNow.AddHours(8),
        signingCredentials: new SigningCredentials(signingKey, SecurityAlgorithms.HmacSha256));
    return Results.Ok(new { token = new JwtSecurityTokenHandler().WriteToken(token) });
});

app.MapGet("/Sede", () => data.Sedes);
app.MapGet("/Cliente", () => data.Clientes);
app.MapGet("/DetalleSede", (int idSalon) => data.DetalleSede.GetValueOrDefault(idSalon) ?? []);
app.MapGet("/DetalleMontaje", (int idSalon) => data.DetalleMontaje.GetValueOrDefault(idSalon) ?? []);

app.MapGet("/Actividad", (int idSalon, string fecha) =>
{
    var dia = DateTime.Parse(fecha, CultureInfo.InvariantCulture).Date;
    lock (actividades)
    {
        return actividades
            .Where(a => a.IdSalon == idSalon && a.InicioEvento.Date == dia)
            .Select(a => new GetActividadReturn { InicioEvento = a.InicioEvento, FinEvento = a.FinEvento, State = a.State })
            .ToList();
    }
});

app.MapPost("/Actividad", (ActividadPost actividad) =>
{
    lock (actividades)
    {
        actividades.Add(actividad);
    }
    return Results.Created();
});

app.MapPost("/api/File", async (HttpRequest request) =>
{
    var file = (await request.ReadFormAsync()).Files.GetFile("files");
    if (file is null)
    {
        return Results.BadRequest();
    }
    Directory.CreateDirectory(uploads);
    await using var stream = File.Create(Path.Combine(uploads, Path.GetFileName(file.FileName)));
    await file.CopyToAsync(stream);
    return Results.Ok();
});

app.MapDelete("/api/File/{fileName}", (string fileName) =>
{
    var path = Path.Combine(uploads, Path.GetFileName(fileName));
    if (!File.Exists(path))
    {
        return Results.NotFound();
    }
    File.Delete(path);
    return Results.Ok();
});

app.MapFallbackToFile("index.html");

app.Run();

record LoginRequest(string Usuario, string Password);

record UsuarioStub(string Usuario, string Password, int IdUsuario);

record Reserva(int IdSalon, int DiasAdelante, string Inicio, string Fin, int State);

record StubData(
    List<UsuarioStub> Usuarios,
    List<GetSedeReturn> Sedes,
    List<GetClienteReturn> Clientes,
    Dictionary<int, List<GetDetalleSedeReturn>> DetalleSede,
    Dictionary<int, List<GetDetalleMontajeReturn>> DetalleMontaje,
    List<Reserva> Reservas);
