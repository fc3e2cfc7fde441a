/*
 * Shows an arbitrary object array as a paged MudBlazor table, or a spinner while Elements is still
 * null. Column headers come from the Headers array, while cells come from reflecting over each
 * row's public properties. The two are not matched by name: the Nth header sits above the Nth
 * property reflection returns.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Dorrelor.Actividades.Client.Shared;

public class Table : ComponentBase
{
	[Parameter]
	public string[] Headers { get; set; }

	[Parameter]
	public object[] Elements { get; set; }

	/// <summary>
	/// These style flags are fixed at these defaults, since nothing here changes them.
	/// </summary>
	private bool dense = false;
	private bool hover = true;
	private bool striped = false;
	private bool bordered = false;

	private HashSet<object> selectedItems = new HashSet<object>();

	[Parameter]
	public string Type { get; set; } = "none";

	[Parameter]
	public string Label { get; set; } = string.Empty;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// A null Elements array means the data is still loading. An empty array instead renders
		// the table with no rows.
		if (Elements == null)
		{
			builder.OpenComponent<MudProgressCircular>(0);
			builder.AddAttribute(1, "Color", Color.Default);
			builder.AddAttribute(2, "Indeterminate", true);
			builder.CloseComponent();
			return;
		}

		builder.OpenComponent<MudTable<object>>(3);
		builder.AddAttribute(4, "Items", Elements);
		builder.AddAttribute(5, "Dense", dense);
		builder.AddAttribute(6, "Hover", hover);
		builder.AddAttribute(7, "Bordered", bordered);
		builder.AddAttribute(8, "Striped", striped);
		builder.AddAttribute(9, "ToolBarContent", (RenderFragment)(toolBar =>
		{
			toolBar.OpenComponent<MudSpacer>(10);
			toolBar.CloseComponent();
		}));
		builder.AddAttribute(11, "HeaderContent", (RenderFragment)(header =>
		{
			// Headers is read only once Elements is non-null, so it must be set by then.
			foreach (var head in Headers)
			{
				header.OpenComponent<MudTh>(12);
				header.AddAttribute(13, "ChildContent", (RenderFragment)(cell =>
				{
					cell.AddContent(14, head);
				}));
				header.CloseComponent();
			}
		}));
		builder.AddAttribute(15, "RowTemplate", (RenderFragment<object>)(context => row =>
		{
			// Each property gets one cell, labelled with the property name for the stacked mobile
			// layout. Rows of different types can therefore have different cell counts.
			foreach (var property in context.GetType().GetProperties())
			{
				// Sequence numbers mark a position in this template, not a loop pass, so reusing
				// 16 for every cell is how the renderer expects repeated content.
				row.OpenComponent<MudTd>(16);
				row.AddAttribute(17, "DataLabel", property.Name);
				row.AddAttribute(18, "ChildContent", (RenderFragment)(cell =>
				{
					cell.AddContent(19, property.GetValue(context));
				}));
				row.CloseComponent();
			}
		}));
		builder.AddAttribute(20, "PagerContent", (RenderFragment)(pager =>
		{
			pager.OpenComponent<MudTablePager>(21);
			pager.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
