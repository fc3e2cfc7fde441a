/*
 * Wraps a MudBlazor select around an array of arbitrary objects, using reflection to read each
 * item's value and label from the properties named by ValueMember and DisplayMember. The selected
 * value flows out through BindChanged, so callers can use @bind-Bind.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Dorrelor.Actividades.Client.Shared;

public class Select : ComponentBase
{
	[Parameter]
	public object[] Elements { get; set; } = default!;

	[Parameter]
	public object? Bind { get; set; }

	[Parameter]
	public EventCallback<object?> BindChanged { get; set; }

	[Parameter]
	public bool Clearable { get; set; } = false;

	[Parameter]
	public string DisplayMember { get; set; } = string.Empty;

	[Parameter]
	public string ValueMember { get; set; } = string.Empty;

	[Parameter]
	public string Label { get; set; } = string.Empty;

	[Parameter]
	public Origin Origin { get; set; } = Origin.BottomCenter;

	[Parameter]
	public string TypeVal { get; set; } = "string";

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudSelect<object>>(0);
		builder.AddAttribute(1, "Label", Label);
		builder.AddAttribute(2, "AnchorOrigin", Origin);
		builder.AddAttribute(3, "Value", Bind);
		// The chosen value is kept in Bind and handed to the caller through BindChanged, so that
		// @bind-Bind keeps the caller's copy in step.
		builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<object>(this, (object value) => { Bind = value; return BindChanged.InvokeAsync(value); }));
		builder.AddAttribute(5, "ChildContent", (RenderFragment)(items =>
		{
			// With a null or empty Elements array the dropdown simply has no options.
			if (Elements != null && Elements.Length > 0)
			{
				foreach (var element in Elements)
				{
					items.OpenComponent<MudSelectItem<object>>(6);
					// The value is the ValueMember property converted to text, so the caller
					// receives a string, not the original object. A missing property name or a
					// null property value gives null, which is what a selection then reports.
					items.AddAttribute(7, "Value", (object?)element.GetType().GetProperty(ValueMember)?.GetValue(element)?.ToString());
					items.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
					{
						item.AddContent(9, element.GetType().GetProperty(DisplayMember)?.GetValue(element)?.ToString());
					}));
					items.CloseComponent();
				}
			}
		}));
		builder.CloseComponent();
	}
}
