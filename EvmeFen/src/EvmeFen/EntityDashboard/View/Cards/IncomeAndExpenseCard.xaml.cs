/*
 * Code-behind for an income-and-expense DataGrid card that tracks scrolling, row clicks and menu
 * use. It resizes the row-name font and drives custom sorting. The card follows its DataContext
 * and subscribes to the current view model. It recomputes a shared font size whenever rows, the
 * unrealized-gains option or the first column's width change. It handles DataGrid sorting itself
 * by toggling direction, adding an arrow to the sorted column's header and giving the collection
 * view a TotalPinnedComparer.
 */
using EvmeFen.EntityDashboard.ViewModel.Cards;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace EvmeFen.EntityDashboard.View.Cards;

public partial class IncomeAndExpenseCard : UserControl
{
	private IncomeAndExpenseViewModel? _vm;

	/// <summary>
	/// Sort state starts as DisplayOrder with the enum default Ascending, which counts as the
	/// unsorted display state.
	/// </summary>
	private string _sortProp = "DisplayOrder";

	private ListSortDirection _sortDir;

	/// <summary>
	/// Holds each column's header text captured before any arrow is added, so repeated sorts
	/// restore the plain text instead of stacking arrows.
	/// </summary>
	private readonly Dictionary<DataGridColumn, string> _baseHeaders = new Dictionary<DataGridColumn, string>();

	private Style? _expenseSmallStyle;

	public IncomeAndExpenseCard()
	{
		InitializeComponent();
		AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
		PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
		base.DataContextChanged += OnDataContextChanged;
		TheDataGrid.SizeChanged += OnDataGridSizeChanged;
		TheDataGrid.Sorting += OnDataGridSorting;
	}

	private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
	{
		if (e.VerticalChange != 0.0 || e.HorizontalChange != 0.0)
		{
			CfeMixpanel.Track("EntitiesSubtab", "IncomeExpenseCard", "scroll", null);
		}
	}

	private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		// Walks up the visual parents of the clicked element, so a click on any cell content
		// inside a row counts as a row click.
		if (IsDataGridRowHit(e.OriginalSource as DependencyObject))
		{
			CfeMixpanel.Track("EntitiesSubtab", "IncomeExpenseCard", "click", "rowHighlight");
		}
	}

	private void GearButton_Click(object sender, RoutedEventArgs e)
	{
		Button button = (Button)sender;
		if (button.ContextMenu != null)
		{
			button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
			button.ContextMenu.PlacementTarget = button;
			button.ContextMenu.IsOpen = true;
			CfeMixpanel.Track("EntitiesSubtab", "IncomeExpenseCard", "dotMenu", "open");
		}
	}

	private static bool IsDataGridRowHit(DependencyObject? dep)
	{
		while (dep != null)
		{
			if (dep is DataGridRow)
			{
				return true;
			}
			dep = VisualTreeHelper.GetParent(dep);
		}
		return false;
	}

	private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		// Unsubscribes from the previous view model so it stops triggering font updates for this
		// card.
		if (_vm != null)
		{
			_vm.PropertyChanged -= OnVmPropertyChanged;
		}
		_vm = DataContext as IncomeAndExpenseViewModel;
		if (_vm != null)
		{
			_vm.PropertyChanged += OnVmPropertyChanged;
		}
		AdjustFontSize();
	}

	private void OnVmPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		string? propertyName = e.PropertyName;
		if (!(propertyName == "Rows") && !(propertyName == "IncludeUnrealizedGains"))
		{
			return;
		}
		AdjustFontSize();
	}

	private void OnDataGridSizeChanged(object sender, SizeChangedEventArgs e)
	{
		if (e.WidthChanged)
		{
			AdjustFontSize();
		}
	}

	private void AdjustFontSize()
	{
		if (_vm == null || TheDataGrid.Columns.Count == 0)
		{
			return;
		}
		// Each row name is measured at 14pt against the first column's width minus padding.
		// Example: at width 200 an indented row has 164 available; text 205 wide gives ratio 1.25,
		// and 14 / 1.25 = 11.2. Widths below 20 skip the update.
		double actualWidth = TheDataGrid.Columns[0].ActualWidth;
		if (!(actualWidth < 20.0))
		{
			double widestRatio = 1.0;
			foreach (EvmeFen.EntityDashboard.Models.EntityRow row in _vm.Rows)
			{
				if (string.IsNullOrEmpty(row.Name))
				{
					continue;
				}
				double padding = 6.0 + (row.IsIndented ? 30 : 10);
				double availableWidth = actualWidth - padding;
				if (availableWidth <= 0.0)
				{
					continue;
				}
				Typeface typeface = new Typeface(TheDataGrid.FontFamily, FontStyles.Normal, row.RowFontWeight, FontStretches.Normal);
				FormattedText formattedText = new FormattedText(row.Name, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, 14.0, Brushes.Black);
				double ratio = formattedText.Width / availableWidth;
				if (ratio > widestRatio)
				{
					widestRatio = ratio;
				}
			}
			double fontSize = 14.0;
			if (widestRatio > 1.0)
			{
				fontSize = 14.0 / widestRatio;
				// Rounds down to one decimal place and never goes below 9pt, so long names may
				// still overflow at the minimum.
				fontSize = Math.Floor(fontSize * 10.0) / 10.0;
				if (fontSize < 9.0)
				{
					fontSize = 9.0;
				}
			}
			_vm.IncExpFontSize = fontSize;
		}
	}

	private Style GetExpenseSmallStyle()
	{
		if (_expenseSmallStyle == null)
		{
			// Built once and cached, inheriting the IECardHeaderBase resource with a 10pt font.
			_expenseSmallStyle = new Style(typeof(System.Windows.Controls.Primitives.DataGridColumnHeader), (Style)FindResource("IECardHeaderBase"));
			_expenseSmallStyle.Setters.Add(new Setter(FontSizeProperty, 10.0));
		}
		return _expenseSmallStyle;
	}

	private void OnDataGridSorting(object sender, DataGridSortingEventArgs e)
	{
		string sortMemberPath = e.Column.SortMemberPath;
		if (string.IsNullOrEmpty(sortMemberPath))
		{
			e.Handled = true;
			return;
		}
		if (_vm?.IsSortingDisabled ?? false)
		{
			e.Handled = true;
			return;
		}
		// Marking the event handled stops the DataGrid's own sort, since ordering comes from
		// CustomSort below.
		e.Handled = true;
		foreach (DataGridColumn column in TheDataGrid.Columns)
		{
			if (!_baseHeaders.ContainsKey(column))
			{
				_baseHeaders[column] = column.Header as string ?? string.Empty;
			}
		}
		// Clicking the column already sorted ascending switches to descending, while any other
		// click sorts ascending, so the first DisplayOrder click gives descending.
		ListSortDirection listSortDirection = ((sortMemberPath == _sortProp && _sortDir == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending);
		_sortProp = sortMemberPath;
		_sortDir = listSortDirection;
		foreach (DataGridColumn column in TheDataGrid.Columns)
		{
			column.SortDirection = null;
			if (_baseHeaders.TryGetValue(column, out var baseHeader))
			{
				column.Header = baseHeader;
			}
		}
		ExpenseColumn.ClearValue(DataGridColumn.HeaderStyleProperty);
		// DisplayOrder ascending is the default state, so it gets no arrow; a sort by ExpensesDbl
		// also switches the expense header to the smaller style.
		if (sortMemberPath != "DisplayOrder" || listSortDirection != ListSortDirection.Ascending)
		{
			string arrow = ((listSortDirection == ListSortDirection.Ascending) ? " ▲" : " ▼");
			string baseHeader = (_baseHeaders.TryGetValue(e.Column, out var value) ? value : string.Empty);
			e.Column.Header = baseHeader + arrow;
			if (sortMemberPath == "ExpensesDbl")
			{
				ExpenseColumn.HeaderStyle = GetExpenseSmallStyle();
			}
		}
		if (CollectionViewSource.GetDefaultView(TheDataGrid.ItemsSource) is ListCollectionView listCollectionView)
		{
			// CustomSort applies only when the default view is a ListCollectionView; otherwise the
			// event is consumed and nothing is reordered.
			listCollectionView.CustomSort = new TotalPinnedComparer(sortMemberPath, listSortDirection, _vm?.HideEntityGroupDetail ?? false);
		}
	}
}
