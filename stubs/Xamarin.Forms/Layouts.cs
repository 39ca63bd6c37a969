// Stand-in for Xamarin.Forms' layouts: StackLayout, Grid (with its attached row/column values) and ScrollView.
using System.Collections.Generic;

namespace Xamarin.Forms
{
	[ContentProperty("Children")]
	public abstract class Layout<T> : View where T : View
	{
		protected Layout() { Children = new ElementList<T>(this); }

		public IList<T> Children { get; }
		public Thickness Padding { get; set; }

		internal override IEnumerable<BindableObject> Kids => Children;
	}

	public enum StackOrientation { Vertical, Horizontal }

	public class StackLayout : Layout<View>
	{
		public StackOrientation Orientation { get; set; }
		public double Spacing { get; set; } = 6;
	}

	public class Grid : Layout<View>
	{
		public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
		public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();

		/// <summary>
		/// A view's cell lives in plain fields here, so changing it raises no PropertyChanged and
		/// triggers no layout, unlike the attached bindable properties of the real Grid.
		/// </summary>
		public static int GetRow(BindableObject view) => ((View)view).row;
		public static void SetRow(BindableObject view, int value) => ((View)view).row = value;
		public static int GetColumn(BindableObject view) => ((View)view).column;
		public static void SetColumn(BindableObject view, int value) => ((View)view).column = value;
		public static int GetRowSpan(BindableObject view) => ((View)view).rowSpan;
		public static void SetRowSpan(BindableObject view, int value) => ((View)view).rowSpan = value;
		public static int GetColumnSpan(BindableObject view) => ((View)view).columnSpan;
		public static void SetColumnSpan(BindableObject view, int value) => ((View)view).columnSpan = value;
	}

	public static class GridExtensions
	{
		// Grid.Children.Add(view, left, top)
		public static void Add(this IList<View> children, View view, int left, int top)
		{
			// Works on any IList<View>, such as a StackLayout's children, not only on a grid's
			// children as in Xamarin.Forms.
			Grid.SetColumn(view, left);
			Grid.SetRow(view, top);
			children.Add(view);
		}
	}

	public class RowDefinition
	{
		public GridLength Height { get; set; } = GridLength.Star;
	}

	public class ColumnDefinition
	{
		public GridLength Width { get; set; } = GridLength.Star;
	}

	public class RowDefinitionCollection : List<RowDefinition> { }

	public class ColumnDefinitionCollection : List<ColumnDefinition> { }

	[ContentProperty("Content")]
	public class ScrollView : View
	{
		View content;

		public View Content
		{
			get => content;
			set { content = value; if (value != null) value.Parent = this; }
		}

		internal override IEnumerable<BindableObject> Kids => content == null ? base.Kids : new[] { content };
	}
}
