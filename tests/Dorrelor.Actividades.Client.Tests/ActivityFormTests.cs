/*
 * Drives App through bUnit against a fake server. Each test registers canned answers keyed by
 * method and path, signs in as user 7, renders App and works the MudBlazor components as a user
 * would, through callbacks, typed input, clicks and blur. Helpers find components by label and
 * raise their callbacks on the renderer's dispatcher. They wait for the request count to grow
 * before reading what was sent. The assertions then read the JSON body of POST /Actividad, the
 * query strings of the loads, snackbar messages and the rendered markup.
 */
using System.Net;
using System.Text.Json;
using Bunit;
using Dorrelor.Actividades.Client.Shared;
using Dorrelor.Actividades.Shared.Entities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace Dorrelor.Actividades.Client.Tests;

/// <summary>
/// The activity request form as the program shows it to a signed-in user, its server's answers
/// coming from the test.
/// </summary>
public class ActivityFormTests : ClientTestContext
{
    /// <summary>
    /// Three sedes (Tipo 1) and three salones (Tipo 2). Sede Cerrada has no salón coded X. Only
    /// Salón Azul has extras (Sonido, Mobiliario and Parqueo) and a photo, whose bytes 1, 2, 3 are
    /// AQID in base64.
    /// </summary>
    private static readonly GetSedeReturn[] Sedes =
    {
        new() { IdSede = 1, Nombre = "Sede Central", Codigo = "C", Tipo = 1 },
        new() { IdSede = 2, Nombre = "Sede Norte", Codigo = "N", Tipo = 1 },
        new() { IdSede = 3, Nombre = "Sede Cerrada", Codigo = "X", Tipo = 1 },
        new() { IdSede = 11, Nombre = "Salón Azul", Codigo = "C.1", Tipo = 2, EventoAgregados = EventoAgregados.Sonido | EventoAgregados.Mobiliario | EventoAgregados.Parqueo, Fotografia = new byte[] { 1, 2, 3 } },
        new() { IdSede = 12, Nombre = "Salón Verde", Codigo = "C.2", Tipo = 2 },
        new() { IdSede = 21, Nombre = "Auditorio", Codigo = "N.1", Tipo = 2 },
    };

    /// <summary>
    /// Carlos (102) is the client FillRequest picks for every responsable, and the only one a
    /// search for "car" should find.
    /// </summary>
    private static readonly GetClienteReturn[] Clientes =
    {
        new() { IdCliente = 101, Nombre = "María", PrimerApellido = "Pérez" },
        new() { IdCliente = 102, Nombre = "Carlos", PrimerApellido = "Ruiz" },
    };

    /// <summary>
    /// Two Sonido items and one each for Mobiliario and Parqueo. EventoAgregados holds the flag as
    /// an int, so ticking an extra can list just its own items.
    /// </summary>
    private static readonly GetDetalleSedeReturn[] Inventario =
    {
        new() { IdDetSede = 1, Articulo = "Parlantes", EventoAgregados = (int)EventoAgregados.Sonido },
        new() { IdDetSede = 2, Articulo = "Micrófono", EventoAgregados = (int)EventoAgregados.Sonido },
        new() { IdDetSede = 5, Articulo = "Sillas", EventoAgregados = (int)EventoAgregados.Mobiliario },
        new() { IdDetSede = 7, Articulo = "Plazas", EventoAgregados = (int)EventoAgregados.Parqueo },
    };

    /// <summary>
    /// Serialized anew on each GET /Actividad, because the answer lambda reads it per call, so
    /// bookings a test adds before choosing a salón are what the form receives.
    /// </summary>
    private readonly List<GetActividadReturn> booked = new();
    private readonly IRenderedComponent<App> cut;

    /// <summary>
    /// Answers are registered before rendering so the form's first loads find them. SignIn(7) comes
    /// before Render so App opens signed in, and 7 is the idUsuario later checked in the posted
    /// request.
    /// </summary>
    public ActivityFormTests()
    {
        Answers["GET /Sede"] = _ => Json(Sedes);
        Answers["GET /Cliente"] = _ => Json(Clientes);
        Answers["GET /DetalleSede"] = _ => Json(Inventario);
        Answers["GET /DetalleMontaje"] = _ => Json(new[] { new GetDetalleMontajeReturn { IdDetalleMontaje = 4, Nombre = "Escuela" } });
        Answers["GET /Actividad"] = _ => Json(booked);
        Answers["POST /Actividad"] = _ => new HttpResponseMessage(HttpStatusCode.Created);
        Answers["POST /api/File"] = _ => new HttpResponseMessage(HttpStatusCode.OK);
        SignIn(7);
        cut = Render<App>();
        // Every test starts only once the sede autocomplete is no longer disabled.
        cut.WaitForAssertion(() => Assert.False(cut.FindComponent<MudAutocomplete<GetSedeReturn>>().Instance.Disabled));
    }

    /// <summary>
    /// Takes the first match in render order; First throws when nothing matches, so a wrong label
    /// fails the test right here.
    /// </summary>
    private IRenderedComponent<TComponent> Field<TComponent>(Func<TComponent, bool> which) where TComponent : IComponent =>
        cut.FindComponents<TComponent>().First(c => which(c.Instance));

    private IRenderedComponent<MudCheckBox<bool>> CheckBox(string label) => Field<MudCheckBox<bool>>(c => c.Label == label);

    private IRenderedComponent<MudTimePicker> TimePicker(string label) => Field<MudTimePicker>(c => c.Label == label);

    /// <summary>
    /// Runs the callback on the renderer's dispatcher, as a user's pick would, and blocks until its
    /// task ends, so the next line sees the handler's effect.
    /// </summary>
    private void Raise<T>(EventCallback<T> callback, T value) => cut.InvokeAsync(() => callback.InvokeAsync(value)).Wait();

    private IEnumerable<string> Snackbars() => Services.GetRequiredService<ISnackbar>().ShownSnackbars.Select(s => s.Message);

    /// <summary>
    /// The sede is picked first because the salón search offers only that sede's salones. Blurring
    /// the salón field is what starts its loads. One more GET /DetalleMontaje than before marks
    /// them done, even when a test chooses twice.
    /// </summary>
    private async Task ChooseSalon(int idSede = 1, int idSalon = 11)
    {
        var places = cut.FindComponents<MudAutocomplete<GetSedeReturn>>();
        var loaded = Sent("GET", "/DetalleMontaje").Count();
        Raise(places[0].Instance.ValueChanged, Sedes.First(s => s.IdSede == idSede));
        Raise(places[1].Instance.ValueChanged, Sedes.First(s => s.IdSede == idSalon));
        await cut.FindComponents<MudAutocomplete<GetSedeReturn>>()[1].Find("input").BlurAsync(new());
        cut.WaitForAssertion(() => Assert.Equal(loaded + 1, Sent("GET", "/DetalleMontaje").Count()));
    }

    /// <summary>Fills every required field of a request for Salón Azul.</summary>
    private async Task FillRequest(int empresa = 1)
    {
        // Areas 1 and 2 are taken as the first two radios and area 22 as the third.
        await cut.FindAll("input[type=radio]")[empresa == 22 ? 2 : empresa - 1].ClickAsync(new());
        await Field<MudTextField<string>>(c => c.Label == "Nombre Actividad").Find("input").ChangeAsync("Taller de lectura");
        await ChooseSalon();
        // Every client autocomplete gets Carlos, so all required responsables are filled.
        foreach (var responsable in cut.FindComponents<MudAutocomplete<GetClienteReturn>>())
        {
            Raise(responsable.Instance.ValueChanged, Clientes[1]);
        }
    }

    /// <summary>
    /// Submitting is asynchronous, so this waits for one more POST /Actividad than before and
    /// returns that last body, whose property names are camelCase.
    /// </summary>
    private async Task<JsonElement> Submit()
    {
        var before = Sent("POST", "/Actividad").Count();
        await cut.Find("form").SubmitAsync();
        cut.WaitForAssertion(() => Assert.Equal(before + 1, Sent("POST", "/Actividad").Count()));
        return JsonDocument.Parse(Sent("POST", "/Actividad").Last()).RootElement;
    }

    /// <summary>
    /// Area 22 with a pre-reservation: the request carries the area, the flag and the person named,
    /// and its idCliente is 194303, not the 102 FillRequest gave the responsables.
    /// </summary>
    [Fact]
    public async Task AreaCarriesThePreReservationAndTheSedesClient()
    {
        await FillRequest(22);
        await CheckBox("Prereserva").Find("input").ChangeAsync(true);
        await Field<MudTextField<string>>(c => c.Label == "Prereservado por:").Find("input").ChangeAsync("Ana Pérez");

        var posted = await Submit();

        Assert.Equal(22, posted.GetProperty("idEmpresa").GetInt32());
        Assert.True(posted.GetProperty("isReserva").GetBoolean());
        Assert.Equal("Ana Pérez", posted.GetProperty("personaPreReserva").GetString());
        Assert.Equal(194303, posted.GetProperty("idCliente").GetInt32());
    }

    [Fact]
    public async Task SearchesOfferSedesTheirSalonesAndPeopleByText()
    {
        var places = cut.FindComponents<MudAutocomplete<GetSedeReturn>>();
        var people = cut.FindComponents<MudAutocomplete<GetClienteReturn>>();

        // The empty search leaves Sede Cerrada out, and "nor" finds Sede Norte regardless of case.
        Assert.Equal(new[] { "Sede Central", "Sede Norte" }, (await places[0].Instance.SearchFunc("", default)).Select(s => s.Nombre));
        Assert.Equal(new[] { "Sede Norte" }, (await places[0].Instance.SearchFunc("nor", default)).Select(s => s.Nombre));
        Raise(places[0].Instance.ValueChanged, Sedes[0]);
        // Once Sede Central is chosen, its salones C.1 and C.2 are offered and Auditorio (N.1) is
        // not.
        Assert.Equal(new[] { "Salón Azul", "Salón Verde" }, (await places[1].Instance.SearchFunc("", default)).Select(s => s.Nombre));
        Assert.Equal(new[] { "Salón Verde" }, (await places[1].Instance.SearchFunc("verde", default)).Select(s => s.Nombre));
        Assert.Equal(new[] { 102 }, (await people[1].Instance.SearchFunc("car", default)).Select(c => c.IdCliente));
    }

    [Fact]
    public async Task LeavingTheSalonLoadsItsInventorySetUpsPictureAndExtras()
    {
        await ChooseSalon();

        // Leaving the salón asks for its inventory and set-ups with IdSalon in the query.
        Assert.Contains("/DetalleSede?IdSalon=11", Requests.Select(r => r.Request.RequestUri!.PathAndQuery));
        Assert.Contains("/DetalleMontaje?IdSalon=11", Requests.Select(r => r.Request.RequestUri!.PathAndQuery));
        // The one set-up, Escuela, becomes a select item valued by its IdDetalleMontaje, 4.
        Assert.Single(cut.FindComponents<MudSelectItem<int>>(), i => i.Instance.Value == 4);
        Assert.Contains("data:image;base64,AQID", cut.Markup);
        // Only the extras in Salón Azul's flags are enabled; Audio and air conditioning, shown
        // under their ToName labels, stay disabled.
        Assert.False(CheckBox("Sonido").Instance.Disabled);
        Assert.False(CheckBox("Parqueo").Instance.Disabled);
        Assert.True(CheckBox("Grabación Audio").Instance.Disabled);
        Assert.True(CheckBox("Aire acondicionado").Instance.Disabled);
    }

    [Fact]
    public async Task TickedExtrasListTheirInventoryAndPickedItemsAreRequested()
    {
        await FillRequest();

        await CheckBox("Sonido").Find("input").ChangeAsync(true);
        await CheckBox("Mobiliario").Find("input").ChangeAsync(true);
        Assert.Contains("Inventario:", cut.Markup);
        Assert.Contains("Micrófono", cut.Markup);
        Assert.DoesNotContain("Plazas", cut.Markup);
        await CheckBox("Parlantes").Find("input").ChangeAsync(true);
        await CheckBox("Sillas").Find("input").ChangeAsync(true);
        var posted = await Submit();

        // Sonido 1 plus Mobiliario 32 makes 33; Parqueo is offered but was not ticked.
        Assert.Equal(33, posted.GetProperty("eventoAgregados").GetInt32());
        // Only the picked items, Parlantes 1 and Sillas 5, go out; Micrófono was listed but not
        // ticked.
        Assert.Equal(new[] { 1, 5 }, posted.GetProperty("detalleActividad").EnumerateArray().Select(d => d.GetProperty("idDetalleSede").GetInt32()));
    }

    [Fact]
    public async Task AvailabilityIsCheckedAgainstWhatIsBooked()
    {
        // A confirmed booking from 10 to 12, and a pre-reservation from 15 to 16 that really ends
        // at 17, both a week ahead.
        var day = DateTime.Today.AddDays(7);
        booked.Add(new GetActividadReturn { InicioEvento = day.AddHours(10), FinEvento = day.AddHours(12), State = 1 });
        booked.Add(new GetActividadReturn { InicioEvento = day.AddHours(15), FinEvento = day.AddHours(16), FinRealEvento = day.AddHours(17), State = 2 });
        await ChooseSalon();
        var fecha = Field<MudDatePicker>(c => c.Label == "Fecha");

        Raise(fecha.Instance.DateChanged, (DateTime?)DateTime.Today.AddDays(2));
        // A date two days ahead is replaced by today plus five days.
        Assert.Equal(DateTime.Today.AddDays(5), fecha.Instance.Date);
        Raise(fecha.Instance.DateChanged, (DateTime?)day);
        // The bookings query carries Fecha as MM/dd/yyyy h:mm:ss, so a midnight date prints its
        // hour as 12.
        Assert.Contains($"Fecha={day:MM/dd/yyyy h:mm:ss}", Uri.UnescapeDataString(Requests.Last().Request.RequestUri!.Query));
        Assert.Empty(cut.FindComponents<Alert>());

        Raise(TimePicker("Fin").Instance.TimeChanged, (TimeSpan?)new TimeSpan(11, 0, 0));
        // An end at 11, with the start still at its default, overlaps the confirmed 10 to 12
        // booking, which the alert quotes.
        Assert.Equal("Horario no Disponible de [10:00:00 a 12:00:00].", cut.FindComponent<Alert>().Find(".mud-alert-message").TextContent);

        Raise(TimePicker("Inicio").Instance.TimeChanged, (TimeSpan?)new TimeSpan(14, 0, 0));
        Raise(TimePicker("Fin").Instance.TimeChanged, (TimeSpan?)new TimeSpan(16, 0, 0));
        // 14 to 16 meets the pre-reservation, and the alert gives its FinRealEvento 17, not its
        // FinEvento 16.
        Assert.Equal("El salón esta Prereservado de [15:00:00 a 17:00:00].", cut.FindComponent<Alert>().Find(".mud-alert-message").TextContent);

        Raise(TimePicker("Inicio").Instance.TimeChanged, (TimeSpan?)new TimeSpan(10, 30, 0));
        Raise(TimePicker("Fin").Instance.TimeChanged, (TimeSpan?)new TimeSpan(10, 15, 0));
        // A start of 10:30 after an end of 10:15 raises a snackbar.
        Assert.Contains("La hora inicio debe ser menor que la hora fin.", Snackbars());

        Raise(TimePicker("Inicio").Instance.TimeChanged, (TimeSpan?)new TimeSpan(18, 0, 0));
        Raise(TimePicker("Fin").Instance.TimeChanged, (TimeSpan?)new TimeSpan(20, 0, 0));
        Assert.Empty(cut.FindComponents<Alert>());
    }

    [Fact]
    public async Task WeeklyRecurrenceIsSentWithItsDaysAndEnd()
    {
        await FillRequest();
        await CheckBox("Recurrente").Find("input").ChangeAsync(true);
        // After Recurrencia 3 the weekday boxes are present, Miércoles and Sábado under their
        // accented labels.
        Raise(Field<MudSelect<int>>(c => c.Label == "Recurrencia").Instance.ValueChanged, 3);

        Assert.NotNull(CheckBox("Miércoles"));
        Assert.NotNull(CheckBox("Sábado"));
        await CheckBox("Lunes").Find("input").ChangeAsync(true);
        await CheckBox("Miércoles").Find("input").ChangeAsync(true);
        var end = DateTime.Today.AddDays(40);
        Raise(Field<MudDatePicker>(c => c.Label == "Finalizar").Instance.DateChanged, (DateTime?)end);
        var posted = await Submit();

        Assert.Equal(3, posted.GetProperty("eleccionActividad").GetInt32());
        // Lunes 1 together with Miércoles 4 is sent as 5.
        Assert.Equal((int)(nombreDiasSemana.Lunes | nombreDiasSemana.Miercoles), posted.GetProperty("nombreDiasSemana").GetInt32());
        Assert.Equal(end, posted.GetProperty("finalizarRepeticion").GetDateTime().Date);
    }

    [Fact]
    public async Task TotalIsTheSumOfTheAttendance()
    {
        await Field<MudNumericField<int>>(c => c.Label == "Adultos").Find("input").InputAsync("3");
        await Field<MudNumericField<int>>(c => c.Label == "Niños").Find("input").InputAsync("2");
        await Field<MudNumericField<int>>(c => c.Label == "Jóvenes").Find("input").InputAsync("4");

        // 3 adults + 2 children + 4 youths = 9, recomputed on each input.
        Assert.Equal(9, Field<MudNumericField<int>>(c => c.Label == "Total").Instance.Value);
    }

    [Fact]
    public async Task OnlyOnePdfIsTakenAndItIsUploadedUnderTheNameTheRequestCarries()
    {
        var input = cut.FindComponent<InputFile>();
        // A text file is refused, then two PDFs at once; a single PDF is accepted and clears the
        // earlier message.
        input.UploadFiles(InputFileContent.CreateFromText("hola", "nota.txt", contentType: "text/plain"));
        Assert.Contains("El archivo enviado debe ser de formado PDF", cut.Markup);
        input.UploadFiles(InputFileContent.CreateFromText("%PDF a", "a.pdf", contentType: "application/pdf"), InputFileContent.CreateFromText("%PDF b", "b.pdf", contentType: "application/pdf"));
        Assert.Contains("Solamente debe adjuntar 1 archivo PDF.", cut.Markup);
        input.UploadFiles(InputFileContent.CreateFromText("%PDF plano", "plano_salon.pdf", contentType: "application/pdf"));
        Assert.DoesNotContain("Solamente", cut.Markup);

        await FillRequest();
        var pdf = (await Submit()).GetProperty("pdf").GetString();

        // The upload is named after the file: plano_salon.pdf becomes plano-salon.pdf behind a
        // prefix that ends in an underscore.
        Assert.EndsWith("_plano-salon.pdf", pdf);
        // Exactly one multipart upload, in the files field, under the name the request carries and
        // with the file's content.
        var upload = Assert.Single(Sent("POST", "/api/File"));
        Assert.Contains("name=\"files\"", upload);
        Assert.Contains($"filename=\"{pdf}\"", upload);
        Assert.Contains("%PDF plano", upload);

        cut.WaitForAssertion(() => Assert.Contains("Datos guardados con éxito.", Snackbars()));
        // The PDF does not outlive a saved request: the next one carries a null pdf and sends no
        // second upload.
        await FillRequest();
        Assert.Equal(JsonValueKind.Null, (await Submit()).GetProperty("pdf").ValueKind);
        Assert.Single(Sent("POST", "/api/File"));
    }

    [Fact]
    public async Task AValidRequestIsPostedWithTheUsersIdAndTheFormIsReset()
    {
        await FillRequest();

        var posted = await Submit();

        Assert.Equal(7, posted.GetProperty("idUsuario").GetInt32());
        // The request goes out with State 2, not the confirmed 1, and with inicioEvento defaulting
        // to 8:00 five days ahead.
        Assert.Equal(2, posted.GetProperty("state").GetInt32());
        Assert.Equal(11, posted.GetProperty("idSalon").GetInt32());
        Assert.Equal(DateTime.Today.AddDays(5).AddHours(8), posted.GetProperty("inicioEvento").GetDateTime());
        cut.WaitForAssertion(() => Assert.Contains("Datos guardados con éxito.", Snackbars()));
        // A saved request resets the form: empty name, no sede chosen, and no upload when no PDF
        // was attached.
        Assert.Equal("", Field<MudTextField<string>>(c => c.Label == "Nombre Actividad").Instance.Value);
        Assert.Null(cut.FindComponents<MudAutocomplete<GetSedeReturn>>()[0].Instance.Value);
        Assert.Empty(Sent("POST", "/api/File"));
    }

    [Fact]
    public async Task EmptyRequiredFieldsAreListedAndNothingIsPosted()
    {
        await cut.Find("form").SubmitAsync();

        // One message for each required field left empty: area, name, salón and responsable de
        // insumos.
        var summary = cut.Find(".validation-errors").TextContent;
        Assert.Contains("Debe seleccionar Área.", summary);
        Assert.Contains("El nombre es requerido.", summary);
        Assert.Contains("Debe seleccionar Salón.", summary);
        Assert.Contains("Debe seleccionar Responsable de insumos.", summary);
        Assert.Empty(Sent("POST", "/Actividad"));
    }

    [Fact]
    public async Task AServerErrorIsShownAndTheUploadedPdfRemoved()
    {
        // Posts now fail with 500 while a PDF is attached.
        Answers["POST /Actividad"] = _ => new HttpResponseMessage(HttpStatusCode.InternalServerError);
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("%PDF", "plano.pdf", contentType: "application/pdf"));
        await FillRequest();

        var pdf = (await Submit()).GetProperty("pdf").GetString();

        // The snackbar shows the status name and reason phrase, and the last request deletes the
        // uploaded file under the name the request carried.
        cut.WaitForAssertion(() => Assert.Contains("InternalServerError - Internal Server Error", Snackbars()));
        var removed = Requests.Last().Request;
        Assert.Equal(HttpMethod.Delete, removed.Method);
        Assert.Equal("/api/File/" + pdf, Uri.UnescapeDataString(removed.RequestUri!.AbsolutePath));
    }

    [Fact]
    public async Task AFailedCallIsShownAndTheFormGivenBack()
    {
        // The post throws as a dropped connection would, and its message should reach a snackbar.
        Answers["POST /Actividad"] = _ => throw new HttpRequestException("No se pudo conectar con el servidor.");
        // The token, read before the post, comes after the submit has rendered, as calls do in the browser.
        var token = JSInterop.Setup<string>("localStorage.getItem", "Token");
        await FillRequest();

        await cut.Find("form").SubmitAsync();
        token.SetResult(SignIn(7));

        cut.WaitForAssertion(() => Assert.Contains("No se pudo conectar con el servidor.", Snackbars()));
        Assert.Single(Sent("POST", "/Actividad"));
        // After the failure, the name field and the Limpiar and Enviar buttons are usable again.
        Assert.False(Field<MudTextField<string>>(c => c.Label == "Nombre Actividad").Instance.Disabled);
        Assert.All(cut.FindAll("button").Where(b => b.TextContent is "Limpiar" or "Enviar"), b => Assert.False(b.HasAttribute("disabled")));
    }

    [Fact]
    public async Task LimpiarEmptiesTheForm()
    {
        await FillRequest();
        await CheckBox("Sonido").Find("input").ChangeAsync(true);
        await Field<MudNumericField<int>>(c => c.Label == "Adultos").Find("input").InputAsync("3");

        // Limpiar empties the name and both kinds of autocomplete, unticks the extras, hides the
        // inventory and brings the total back to 0.
        await cut.FindAll("button").First(b => b.TextContent == "Limpiar").ClickAsync(new());

        Assert.Equal("", Field<MudTextField<string>>(c => c.Label == "Nombre Actividad").Instance.Value);
        Assert.All(cut.FindComponents<MudAutocomplete<GetSedeReturn>>(), a => Assert.Null(a.Instance.Value));
        Assert.All(cut.FindComponents<MudAutocomplete<GetClienteReturn>>(), a => Assert.Null(a.Instance.Value));
        Assert.DoesNotContain("Inventario:", cut.Markup);
        Assert.False(CheckBox("Sonido").Instance.Value);
        Assert.Equal(0, Field<MudNumericField<int>>(c => c.Label == "Total").Instance.Value);
    }
}
