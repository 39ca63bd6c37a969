// Stand-in for Xamarin.Forms' ListView, cells, data templates, menu items and toolbar items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
	public class ListView : View
	{
		IEnumerable items;
		object selected;
		readonly Dictionary<object, Cell> cells = new Dictionary<object, Cell>(), headers = new Dictionary<object, Cell>();

		public IEnumerable ItemsSource
		{
			get => items;
			set
			{
				if (items is INotifyCollectionChanged oldItems) oldItems.CollectionChanged -= OnItemsChanged;
				items = value;
				if (items is INotifyCollectionChanged newItems) newItems.CollectionChanged += OnItemsChanged;
				OnItemsChanged(this, null);
			}
		}

		void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			foreach (Cell cell in cells.Values.Concat(headers.Values)) cell.Unbind();
			cells.Clear();
			headers.Clear();
		}

		public DataTemplate ItemTemplate { get; set; }
		public DataTemplate GroupHeaderTemplate { get; set; }
		public bool IsGroupingEnabled { get; set; }

		public object SelectedItem
		{
			get => selected;
			set
			{
				if (Equals(selected, value)) return;
				selected = value;
				OnPropertyChanged();
				ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
			}
		}

		public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
		public event EventHandler<ItemTappedEventArgs> ItemTapped;

		// The cell showing item (its context is the item), and the header of a group.
		public Cell CellFor(object item) => Make(cells, item, ItemTemplate);
		public Cell HeaderFor(object group) => Make(headers, group, GroupHeaderTemplate);

		Cell Make(Dictionary<object, Cell> made, object o, DataTemplate template)
		{
			if (made.TryGetValue(o, out Cell cell)) return cell;
			cell = template != null ? (Cell)template.CreateContent() : new TextCell { Text = o.ToString() };
			cell.BindingContext = o;
			cell.Parent = this;
			return made[o] = cell;
		}

		public void Tap(object item)
		{
			object group = IsGroupingEnabled ? items.Cast<IEnumerable>().FirstOrDefault(g => g.Cast<object>().Contains(item)) : null;
			ItemTapped?.Invoke(this, new ItemTappedEventArgs(group, item));
			SelectedItem = item;
		}
	}

	public class DataTemplate
	{
		readonly Func<object> load;

		public DataTemplate(Func<object> loadTemplate) { load = loadTemplate; }

		public object CreateContent() => load();
	}

	public class Cell : Element
	{
		public Cell() { ContextActions = new ElementList<MenuItem>(this); }

		public IList<MenuItem> ContextActions { get; }

		internal override IEnumerable<BindableObject> Kids => ContextActions;
	}

	public class TextCell : Cell
	{
		/// <summary>
		/// Plain properties in this stub, so setting them raises no PropertyChanged, unlike the
		/// bindable properties of the real TextCell.
		/// </summary>
		public string Text { get; set; }
		public string Detail { get; set; }
	}

	/// <summary>
	/// Has no ImageSource here, unlike the real ImageCell, so it carries only Text and Detail.
	/// </summary>
	public class ImageCell : TextCell
	{
	}

	public class MenuItem : Element
	{
		public string Text { get; set; }
		public bool IsDestructive { get; set; }
		public ICommand Command { get; set; }

		public event EventHandler Clicked;

		public void Activate()
		{
			Clicked?.Invoke(this, EventArgs.Empty);
			Command?.Execute(null);
		}
	}

	public enum ToolbarItemOrder { Default, Primary, Secondary }

	public class ToolbarItem : MenuItem
	{
		public ToolbarItemOrder Order { get; set; }
	}
}
