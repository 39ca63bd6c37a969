// Stand-in for Xamarin.Forms' pages: Page (toolbar, dialogs, appearing), ContentPage and TabbedPage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public class Page : VisualElement
	{
		public Page()
		{
			ToolbarItems = new ElementList<ToolbarItem>(this);
			Navigation = new PageNavigation(this);
		}

		public string Title { get; set; }
		public FileImageSource Icon { get; set; }
		public IList<ToolbarItem> ToolbarItems { get; }
		public INavigation Navigation { get; }

		internal override IEnumerable<BindableObject> Kids => ToolbarItems;

		public Task DisplayAlert(string title, string message, string cancel) =>
			DeviceDialogs.Ask(title, message, cancel, null, null);

		public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel) =>
			await DeviceDialogs.Ask(title, message, cancel, null, new[] { accept }) == accept;

		public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons) =>
			DeviceDialogs.Ask(title, null, cancel, destruction, buttons);

		protected virtual void OnAppearing() { }

		// The page shown inside this one (a NavigationPage's top, a TabbedPage's current tab): it appears with it.
		internal virtual Page Shown => null;

		public void SendAppearing()
		{
			OnAppearing();
			Shown?.SendAppearing();
		}

		// Whether this page is on screen: the application's top page or shown by a page on screen.
		internal bool OnScreen
		{
			get
			{
				Page top = Application.Current?.Top;
				for (Page p = this; p != null; p = p.Parent as Page)
				{
					if (p == top) return true;
					if (p.Parent is Page parent && parent.Shown != p) return false;
				}
				return false;
			}
		}

		// The page a container switches to appears when the container is on screen.
		internal static void Switch(Page container, Page to)
		{
			if (container.OnScreen) to?.SendAppearing();
		}
	}

	[ContentProperty("Content")]
	public class ContentPage : Page
	{
		View content;

		public View Content
		{
			get => content;
			set { content = value; if (value != null) value.Parent = this; }
		}

		internal override IEnumerable<BindableObject> Kids => content == null ? base.Kids : base.Kids.Append(content);
	}

	[ContentProperty("Children")]
	public class TabbedPage : Page
	{
		Page current;

		public TabbedPage() { Children = new ElementList<Page>(this); }

		public IList<Page> Children { get; }

		public Page CurrentPage
		{
			get => current;
			set
			{
				if (current == value) return;
				current = value;
				OnPropertyChanged();
				Switch(this, value);
			}
		}

		public object SelectedItem
		{
			get => current;
			set => CurrentPage = (Page)value;
		}

		internal override Page Shown => current;
		internal override IEnumerable<BindableObject> Kids => base.Kids.Concat(Children);

		internal override void OnChildAdded(Element child)
		{
			if (current == null) current = (Page)child;
			base.OnChildAdded(child);
		}
	}
}
