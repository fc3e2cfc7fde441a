/*
 * Wraps MudAlert as a component with three parameters, passing Severity and Variant through and
 * rendering Message as its content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Dorrelor.Actividades.Client.Shared;

/// <summary>
/// Shows Message in a MudAlert with the given severity and variant.
/// </summary>
public class Alert : ComponentBase
{
	[Parameter]
	public string Message { get; set; } = string.Empty;

	[Parameter]
	public Severity Severity { get; set; } = Severity.Normal;

	[Parameter]
	public Variant Variant { get; set; } = Variant.Text;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Fixed sequence literals let Blazor's diff match each frame between renders.
		builder.OpenComponent<MudAlert>(0);
		builder.AddAttribute(1, "Severity", Severity);
		builder.AddAttribute(2, "Variant", Variant);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(alert =>
		{
			alert.AddContent(4, Message);
		}));
		builder.CloseComponent();
	}
}
