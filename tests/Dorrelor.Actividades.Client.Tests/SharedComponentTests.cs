/*
 * Renders Table, Select and SnackBar on their own, with two detail rows as data, and checks their
 * markup, the value Select hands back and how many snackbars are posted. The Table and Select
 * tests render MudPopoverProvider first, next to the component under test.
 */
using Bunit;
using Dorrelor.Actividades.Client.Shared;
using Dorrelor.Actividades.Shared.Entities;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace Dorrelor.Actividades.Client.Tests;

/// <summary>
/// The shared components that no page uses yet.
/// </summary>
public class SharedComponentTests : ClientTestContext
{
    /// <summary>
    /// Their values reappear in the assertions: ids 4 and 5, names Escuela and Banquete.
    /// </summary>
    private static readonly object[] Montajes =
    {
        new GetDetalleMontajeReturn { IdDetalleMontaje = 4, Nombre = "Escuela" },
        new GetDetalleMontajeReturn { IdDetalleMontaje = 5, Nombre = "Banquete" },
    };

    [Fact]
    public void TableShowsAHeaderPerEntryAndACellPerPropertyOrASpinnerWhileLoading()
    {
        Render<MudPopoverProvider>();
        // Null Elements stands for still loading, so exactly one spinner is expected until rows
        // arrive.
        var cut = Render<Table>(p => p.Add(t => t.Headers, new[] { "Id", "Nombre" }).Add(t => t.Elements, null!));
        Assert.Single(cut.FindAll(".mud-progress-circular"));

        cut.Render(p => p.Add(t => t.Elements, Montajes));

        Assert.Equal(new[] { "Id", "Nombre" }, cut.FindAll("th").Select(th => th.TextContent.Trim()));
        // Cells read row by row, id then name, so the property order of the row type shows here.
        Assert.Equal(new[] { "4", "Escuela", "5", "Banquete" }, cut.FindAll("td").Select(td => td.TextContent.Trim()));
        Assert.Empty(cut.FindAll(".mud-progress-circular"));
    }

    [Fact]
    public void SelectOffersAnItemPerElementAndHandsTheChoiceOn()
    {
        object? chosen = null;
        Render<MudPopoverProvider>();
        var cut = Render<Select>(p => p
            .Add(s => s.Elements, Montajes)
            .Add(s => s.ValueMember, "IdDetalleMontaje")
            .Add(s => s.DisplayMember, "Nombre")
            .Add(s => s.BindChanged, value => chosen = value));

        var items = cut.FindComponents<MudSelectItem<object>>();
        // Each item's value is the ValueMember property as text, so id 4 becomes "4".
        Assert.Equal(new object[] { "4", "5" }, items.Select(i => i.Instance.Value!));
        // Raises the select's ValueChanged on the renderer's dispatcher, as a user's choice would,
        // and blocks until it finishes.
        cut.InvokeAsync(() => cut.FindComponent<MudSelect<object>>().Instance.ValueChanged.InvokeAsync("5")).Wait();

        Assert.Equal("5", chosen);
        // The choice both reaches BindChanged and stays in Bind.
        Assert.Equal("5", cut.Instance.Bind);
    }

    [Fact]
    public void SnackBarPostsItsMessageOncePerShowing()
    {
        var shown = Services.GetRequiredService<ISnackbar>();
        // With duplicate prevention off, every post counts, even one repeating the same text.
        shown.Configuration.PreventDuplicates = false;
        var cut = Render<SnackBar>(p => p.Add(s => s.Message, "Hola").Add(s => s.Severity, Severity.Error));
        Assert.Empty(shown.ShownSnackbars);

        cut.Render(p => p.Add(s => s.Visible, true));
        // A second true on an already visible bar posts nothing, so only one snackbar exists.
        cut.Render(p => p.Add(s => s.Visible, true));
        Assert.Equal(Severity.Error, Assert.Single(shown.ShownSnackbars).Severity);

        cut.Render(p => p.Add(s => s.Message, "Otro"));
        cut.Render(p => p.Add(s => s.Visible, false));
        cut.Render(p => p.Add(s => s.Visible, true));
        // A new message while visible posts "Otro"; hiding then showing posts it again, giving
        // Hola, Otro, Otro.
        Assert.Equal(new[] { "Hola", "Otro", "Otro" }, shown.ShownSnackbars.Select(s => s.Message));

        // A bar that is visible from its first render posts immediately.
        Render<SnackBar>(p => p.Add(s => s.Message, "Ya").Add(s => s.Visible, true));
        Assert.Single(shown.ShownSnackbars, s => s.Message == "Ya");
    }
}
