using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Dorrelor.Actividades.Client.Shared;

/// <summary>
/// Renders nothing itself; it posts a toast through the shared snackbar service when Visible
/// turns true or the message changes while Visible.
/// </summary>
public class SnackBar : ComponentBase
{
	[Inject]
	ISnackbar Snackbar { get; set; } = default!;

	[Parameter]
	public short VisibleDuration { get; set; } = 5000;

	[Parameter]
	public short HideDuration { get; set; } = 500;

	[Parameter]
	public short ShowDuration { get; set; } = 500;

	[Parameter]
	public Severity Severity { get; set; } = Severity.Success;

	[Parameter]
	public bool RequireInteraction { get; set; } = false;

	[Parameter]
	public bool ShowCloseIcon { get; set; } = false;

	[Parameter]
	public Variant Variant { get; set; } = Variant.Filled;

	[Parameter]
	public string Position { get; set; } = "mud-snackbar-location-top-center";

	[Parameter]
	public string Message { get; set; } = string.Empty;

	[Parameter]
	public bool Visible { get; set; } = false;

	private bool shown;
	private string shownMessage = string.Empty;

	protected override void OnParametersSet()
	{
		// Runs after every parameter update: a showing posts its message once, and only a new
		// message or Visible turning true again posts anew.
		if (!shown || Message != shownMessage)
		{
			Show();
		}
		shown = Visible;
		shownMessage = Message;
		base.OnParametersSet();
	}

	private void Show()
	{
		if (Visible)
		{
			// Position and variant are written to the service's global configuration and so also
			// apply to snackbars other components add later.
			Snackbar.Configuration.PositionClass = Position;
			Snackbar.Configuration.SnackbarVariant = Variant;

			Snackbar.Add(Message, Severity, config =>
			{
				config.VisibleStateDuration = VisibleDuration;
				config.HideTransitionDuration = HideDuration;
				config.ShowTransitionDuration = ShowDuration;
				config.RequireInteraction = RequireInteraction;
				config.ShowCloseIcon = ShowCloseIcon;
			});
		}
	}
}
