// Stand-in for the phone's UI thread, screen and touch: a single-threaded SynchronizationContext and a console that prints the screen and takes commands.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android
{
	public static class DeviceConsole
	{
		class UiThread : SynchronizationContext
		{
			readonly BlockingCollection<(SendOrPostCallback d, object s)> queue = new BlockingCollection<(SendOrPostCallback, object)>();

			public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

			public override void Send(SendOrPostCallback d, object state)
			{
				if (Current == this) {
					d(state);
					return;
				}
				using (var done = new ManualResetEventSlim()) {
					Post(s => { try { d(s); } finally { done.Set(); } }, state);
					done.Wait();
				}
			}

			public override SynchronizationContext CreateCopy() => this;

			int running;

			public override void OperationStarted() => Interlocked.Increment(ref running);

			public override void OperationCompleted() => Interlocked.Decrement(ref running);

			// Runs posted work until the app is idle: no async work still running (it posts back later, e.g. after a
			// Task.Delay(100)) but what waits for the user to answer a dialog.
			public void Settle()
			{
				while (queue.TryTake(out var w, running > 0 && DeviceDialogs.Open.Count == 0 ? 10000 : 50))
					w.d(w.s);
			}
		}

		class Row
		{
			public string Text;
			public object Target;
			public string Name;
			public ListView List;
			public object Item;
		}

		public static int Run(Action start, TextReader input, TextWriter output)
		{
			var old = SynchronizationContext.Current;
			var ui = new UiThread();
			SynchronizationContext.SetSynchronizationContext(ui);
			try {
				if (!Do(ui, output, () => { start(); return null; }))
					return 1;
				string line;
				while ((line = input.ReadLine()) != null) {
					line = line.Trim();
					if (line == "" || line.StartsWith("#"))
						continue;
					output.WriteLine("> " + line);
					if (line == "quit")
						break;
					if (!Do(ui, output, () => Execute(line)))
						return 1;
				}
				return 0;
			} finally {
				SynchronizationContext.SetSynchronizationContext(old);
			}
		}

		static bool Do(UiThread ui, TextWriter output, Func<Task> action)
		{
			try {
				var t = action();
				ui.Settle();
				if (t != null && t.IsFaulted)
					ExceptionDispatchInfo.Capture(t.Exception.InnerException).Throw();
				foreach (var row in Screen().Where(r => r.Text != null))
					output.WriteLine(row.Text);
				output.WriteLine();
				return true;
			} catch (Fail f) {
				output.WriteLine("error: " + f.Message);
				return true;
			} catch (Exception e) {
				while (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				output.WriteLine("crash: " + e);
				return false;
			}
		}

		class Fail : Exception
		{
			public Fail(string m) : base(m) { }
		}

		static Task Execute(string line)
		{
			int sp = line.IndexOf(' ');
			var cmd = sp < 0 ? line : line.Substring(0, sp);
			var arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			var rows = Screen();
			switch (cmd) {
			case "show":
				return null;
			case "tap": {
				var found = rows.Where(r => r.Target is Button b && (r.Name == arg || b.Text == arg)).ToList();
				int n = 1, last = arg.LastIndexOf(' ');
				if (found.Count == 0 && last > 0 && int.TryParse(arg.Substring(last + 1), out n)) {
					var key = arg.Substring(0, last);
					found = rows.Where(r => r.Target is Button b && (r.Name == key || b.Text == key)).ToList();
				}
				if (n < 1 || n > found.Count)
					throw new Fail("no button " + arg);
				var button = (Button)found[n - 1].Target;
				if (!button.IsEnabled)
					throw new Fail("button " + arg + " is disabled");
				button.SendClicked();
				return null;
			}
			case "toolbar": {
				var item = rows.Select(r => r.Target).OfType<ToolbarItem>().FirstOrDefault(t => NameScopeExtensions.NameOf(t) == arg || t.Text == arg)
					?? throw new Fail("no toolbar item " + arg);
				item.Activate();
				return null;
			}
			case "type":
				for (int pos = arg.Length; pos > 0; pos = arg.LastIndexOf(' ', pos - 1)) {
					var key = arg.Substring(0, pos);
					var text = pos < arg.Length ? arg.Substring(pos + 1) : "";
					var row = rows.FirstOrDefault(r => (r.Target is Entry || r.Target is Editor || r.Target is DatePicker)
						&& (r.Name == key || (r.Target as Entry)?.Placeholder == key));
					if (row == null)
						continue;
					if (!((VisualElement)row.Target).IsEnabled)
						throw new Fail(key + " is disabled");
					switch (row.Target) {
					case Entry e:
						e.Text = text;
						e.SendCompleted();
						break;
					case Editor ed:
						ed.Text = text;
						ed.SendCompleted();
						break;
					case DatePicker d:
						if (!DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
							throw new Fail("not a date (yyyy-MM-dd): " + text);
						d.Date = date;
						break;
					}
					return null;
				}
				throw new Fail("no field " + arg);
			case "item": {
				var row = Item(rows, arg);
				row.List.Tap(row.Item);
				return null;
			}
			case "menu": {
				int s = arg.IndexOf(' ');
				var row = Item(rows, s < 0 ? arg : arg.Substring(0, s));
				var name = s < 0 ? "" : arg.Substring(s + 1).Trim();
				var action = row.List.CellFor(row.Item).ContextActions.FirstOrDefault(m => m.Text == name)
					?? throw new Fail("no context action " + name);
				action.Activate();
				return null;
			}
			case "answer": {
				var open = DeviceDialogs.Open;
				if (open.Count == 0)
					throw new Fail("no dialog is open");
				var dialog = open[open.Count - 1];
				if (arg != "" && !dialog.FreeText && !Choices(dialog).Contains(arg))
					throw new Fail("no choice " + arg);
				dialog.Answer(arg == "" ? null : arg);
				return null;
			}
			case "tab": {
				var tabs = Chain().OfType<TabbedPage>().FirstOrDefault() ?? throw new Fail("no tabs");
				tabs.CurrentPage = tabs.Children.FirstOrDefault(p => p.Title == arg) ?? throw new Fail("no tab " + arg);
				return null;
			}
			case "back": {
				var main = Application.Current.MainPage;
				if (main.Navigation.ModalStack.Count > 0)
					return main.Navigation.PopModalAsync();
				var nav = Chain().OfType<NavigationPage>().FirstOrDefault(p => p.Navigation.NavigationStack.Count > 1)
					?? throw new Fail("nothing to go back to");
				return nav.Navigation.PopAsync();
			}
			default:
				throw new Fail("unknown command " + cmd + " (tap, toolbar, type, item, menu, answer, tab, back, show, quit)");
			}
		}

		static Row Item(List<Row> rows, string n)
		{
			var items = rows.Where(r => r.List != null).ToList();
			if (!int.TryParse(n, out int i) || i < 1 || i > items.Count)
				throw new Fail("no item " + n);
			return items[i - 1];
		}

		static string[] Choices(DeviceDialog d) =>
			new[] { d.Destruction }.Concat(d.Buttons ?? new string[0]).Concat(new[] { d.Cancel }).Where(c => c != null).ToArray();

		// The pages on screen, outermost first: the top modal (else MainPage), then into NavigationPage/TabbedPage current pages.
		static List<Page> Chain()
		{
			var chain = new List<Page>();
			var main = Application.Current?.MainPage;
			if (main == null)
				return chain;
			var modal = main.Navigation.ModalStack;
			for (var p = modal.Count > 0 ? modal[modal.Count - 1] : main; p != null; p = (p as NavigationPage)?.CurrentPage ?? (p as TabbedPage)?.CurrentPage) {
				chain.Add(p);
				if (!(p is NavigationPage) && !(p is TabbedPage))
					break;
			}
			return chain;
		}

		static List<Row> Screen()
		{
			var rows = new List<Row>();
			var chain = Chain();
			if (chain.Count == 0) {
				rows.Add(new Row { Text = "(no application)" });
				return rows;
			}
			var pages = chain.Where(p => !(p is NavigationPage)).ToList();
			rows.Add(new Row { Text = "=== " + pages.FirstOrDefault()?.Title + " ===" });
			foreach (var tp in pages.OfType<TabbedPage>())
				rows.Add(new Row { Text = "tabs: " + string.Join(" | ", tp.Children.Select(c => c == tp.CurrentPage ? "*" + c.Title + "*" : c.Title)) });
			var items = pages.SelectMany(p => p.ToolbarItems).ToList();
			if (items.Count > 0)
				rows.Add(new Row { Text = "toolbar: " + string.Join(" | ", items.Select(t => "[" + NameScopeExtensions.NameOf(t) + "] " + t.Text)) });
			rows.AddRange(items.Select(t => new Row { Target = t }));
			if (pages.LastOrDefault() is ContentPage cp)
				Walk(cp.Content, rows);
			foreach (var d in DeviceDialogs.Open) {
				rows.Add(new Row { Text = ("dialog: " + string.Join(" | ", new[] { d.Title, d.Message }.Where(t => !string.IsNullOrEmpty(t)).Select(OneLine))).TrimEnd() });
				rows.Add(new Row { Text = "answers: " + string.Join(" | ", Choices(d)) + (d.FreeText ? " (or any text)" : "") });
			}
			return rows;
		}

		static string OneLine(string s) => (s ?? "").Replace("\r", "").Replace("\n", "\\n");

		static void Walk(View v, List<Row> rows)
		{
			if (v == null || !v.IsVisible)
				return;
			var name = NameScopeExtensions.NameOf(v);
			var off = v.IsEnabled ? "" : " (disabled)";
			switch (v) {
			case Label l:
				if (!string.IsNullOrEmpty(l.Text))
					rows.Add(new Row { Text = OneLine(l.Text) });
				break;
			case Entry e:
				rows.Add(new Row { Text = (name ?? e.Placeholder) + " = " + OneLine(e.Text) + off, Target = v, Name = name });
				break;
			case Editor ed:
				rows.Add(new Row { Text = name + " = " + OneLine(ed.Text) + off, Target = v, Name = name });
				break;
			case DatePicker d:
				rows.Add(new Row { Text = name + " = " + d.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + off, Target = v, Name = name });
				break;
			case Button b:
				var image = b.Image?.File;
				rows.Add(new Row { Text = "[" + name + "] " + OneLine(b.Text) + (image == null ? "" : " (" + image + ")") + off, Target = v, Name = name });
				break;
			case Image i:
				rows.Add(new Row { Text = "image: " + ((i.Source as FileImageSource)?.File ?? "(picture)") });
				break;
			case ScrollView sv:
				Walk(sv.Content, rows);
				break;
			case Grid g:
				foreach (var c in g.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn).ToList())
					Walk(c, rows);
				break;
			case Layout<View> layout:
				foreach (var c in layout.Children.ToList())
					Walk(c, rows);
				break;
			case ListView lv:
				if (lv.ItemsSource == null)
					break;
				foreach (var g in lv.IsGroupingEnabled ? lv.ItemsSource.Cast<object>() : new object[] { null }) {
					if (g != null)
						rows.Add(new Row { Text = "-- " + CellText(lv.HeaderFor(g)) + " --" });
					foreach (var item in (IEnumerable)g ?? lv.ItemsSource) {
						var cell = lv.CellFor(item);
						var actions = cell.ContextActions.Select(m => m.Text).ToList();
						int n = rows.Count(r => r.List != null) + 1;
						rows.Add(new Row { Text = n + ". " + CellText(cell) + (actions.Count == 0 ? "" : "  {" + string.Join(", ", actions) + "}"), List = lv, Item = item });
					}
				}
				break;
			}
		}

		static string CellText(Cell c) => c is TextCell t ? OneLine(t.Text) + (string.IsNullOrEmpty(t.Detail) ? "" : " | " + OneLine(t.Detail)) : "";
	}
}
