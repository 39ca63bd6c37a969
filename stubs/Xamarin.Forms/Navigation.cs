// Stand-in for Xamarin.Forms' navigation: INavigation, NavigationPage and the Application with its modal stack.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	public interface INavigation
	{
		IReadOnlyList<Page> NavigationStack { get; }
		IReadOnlyList<Page> ModalStack { get; }
		Task PushAsync(Page page);
		Task<Page> PopAsync();
		Task PushModalAsync(Page page);
		Task<Page> PopModalAsync();
	}

	// A page's Navigation: the NavigationPage it is in, and the application's modal stack.
	class PageNavigation : INavigation
	{
		readonly Page page;

		public PageNavigation(Page page) { this.page = page; }

		NavigationPage Nav
		{
			get
			{
				for (Element e = page; e != null; e = e.Parent)
					if (e is NavigationPage nav) return nav;
				return null;
			}
		}

		public IReadOnlyList<Page> NavigationStack => (IReadOnlyList<Page>)Nav?.stack ?? new Page[0];
		public IReadOnlyList<Page> ModalStack => Application.Current.modal;

		/// <summary>
		/// Each navigation call here finishes before it returns and hands back an already completed
		/// task; on a device the task completes only after the page transition.
		/// </summary>
		public Task PushAsync(Page page)
		{
			(Nav ?? throw new InvalidOperationException("PushAsync needs a NavigationPage")).Push(page);
			return Task.CompletedTask;
		}

		public Task<Page> PopAsync() => Task.FromResult(Nav?.Pop());

		public Task PushModalAsync(Page page)
		{
			Application.Current.PushModal(page);
			return Task.CompletedTask;
		}

		public Task<Page> PopModalAsync() => Task.FromResult(Application.Current.PopModal());
	}

	public class NavigationPage : Page
	{
		internal readonly List<Page> stack = new List<Page>();

		public NavigationPage(Page root) { Push(root); }

		public Page RootPage => stack[0];
		public Page CurrentPage => stack[stack.Count - 1];

		public event EventHandler<NavigationEventArgs> Popped;

		internal override Page Shown => CurrentPage;
		internal override IEnumerable<BindableObject> Kids => base.Kids.Concat(stack);

		internal void Push(Page page)
		{
			stack.Add(page);
			page.Parent = this;
			Switch(this, page);
		}

		internal Page Pop()
		{
			if (stack.Count < 2) return null;
			Page page = CurrentPage;
			stack.RemoveAt(stack.Count - 1);
			Switch(this, CurrentPage);
			page.Parent = null;
			Popped?.Invoke(this, new NavigationEventArgs(page));
			return page;
		}
	}

	public class Application
	{
		Page mainPage;
		internal readonly List<Page> modal = new List<Page>();

		public Application() { Current = this; }

		public static Application Current { get; set; }

		public Page MainPage
		{
			get => mainPage;
			set
			{
				mainPage = value;
				if (modal.Count == 0) value?.SendAppearing();
			}
		}

		internal Page Top => modal.Count > 0 ? modal[modal.Count - 1] : mainPage;

		internal void PushModal(Page page)
		{
			modal.Add(page);
			page.SendAppearing();
		}

		internal Page PopModal()
		{
			if (modal.Count == 0) return null;
			Page page = Top;
			modal.RemoveAt(modal.Count - 1);
			Top?.SendAppearing();
			return page;
		}
	}
}
