// Stand-in for Xamarin.Forms' bindable objects, elements, bindings, commands and event arguments.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Xamarin.Forms
{
	public class BindableObject : INotifyPropertyChanged
	{
		object context;
		bool contextSet;
		readonly Dictionary<string, PathBinding> bindings = new Dictionary<string, PathBinding>();

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

		public object BindingContext
		{
			get => context;
			set { contextSet = true; SetContext(value); }
		}

		internal void InheritContext(object value)
		{
			if (!contextSet) SetContext(value);
		}

		void SetContext(object value)
		{
			context = value;
			foreach (var b in bindings.Values.ToArray()) b.Apply();
			foreach (var kid in Kids.ToArray()) kid.InheritContext(value);
		}

		internal virtual IEnumerable<BindableObject> Kids => Enumerable.Empty<BindableObject>();

		/// <summary>
		/// Binds by property name through reflection, not through a BindableProperty, and the
		/// source is updated only where a control calls WriteBack, not by a binding mode as in
		/// Xamarin.Forms.
		/// </summary>
		public void SetBinding(string propertyName, string path)
		{
			if (bindings.TryGetValue(propertyName, out var old)) old.Clear();
			var b = bindings[propertyName] = new PathBinding(this, PathBinding.Prop(GetType(), propertyName), path);
			b.Apply();
		}

		internal void WriteBack(string propertyName, object value)
		{
			if (bindings.TryGetValue(propertyName, out var b)) b.Write(value);
		}

		internal void Unbind()
		{
			foreach (var b in bindings.Values) b.Clear();
			foreach (var kid in Kids) kid.Unbind();
		}
	}

	// One binding: a property of the target follows a dotted path from the target's BindingContext.
	class PathBinding
	{
		readonly BindableObject target;
		readonly PropertyInfo prop;
		readonly string[] parts;
		readonly List<(INotifyPropertyChanged, PropertyChangedEventHandler)> subs = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
		bool applying, writing;

		public PathBinding(BindableObject target, PropertyInfo prop, string path)
		{
			this.target = target;
			this.prop = prop;
			path = (path ?? "").Trim();
			parts = path == "" || path == "." ? new string[0] : path.Split('.');
		}

		internal static PropertyInfo Prop(Type type, string name) => type.GetProperties().FirstOrDefault(p => p.Name == name);

		public void Clear()
		{
			foreach (var (source, handler) in subs) source.PropertyChanged -= handler;
			subs.Clear();
		}

		public void Apply()
		{
			Clear();
			object o = target.BindingContext;
			foreach (string part in parts)
			{
				if (o == null) break;
				if (o is INotifyPropertyChanged n)
				{
					PropertyChangedEventHandler h = (s, e) =>
					{
						if (!writing && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == part)) Apply();
					};
					n.PropertyChanged += h;
					subs.Add((n, h));
				}
				o = Prop(o.GetType(), part)?.GetValue(o);
			}
			Type type = prop.PropertyType;
			object value = TryConvert(o, type, out object v) ? v : type.IsValueType ? Activator.CreateInstance(type) : null;
			applying = true;
			try { prop.SetValue(target, value); }
			finally { applying = false; }
		}

		public void Write(object value)
		{
			if (applying || parts.Length == 0) return;
			object o = target.BindingContext;
			for (int i = 0; i < parts.Length - 1 && o != null; i++) o = Prop(o.GetType(), parts[i])?.GetValue(o);
			var p = o == null ? null : Prop(o.GetType(), parts[parts.Length - 1]);
			if (p == null || !p.CanWrite || !TryConvert(value, p.PropertyType, out object converted)) return;
			writing = true;
			try { p.SetValue(o, converted); }
			finally { writing = false; }
		}

		static bool TryConvert(object value, Type type, out object result)
		{
			result = null;
			Type t = Nullable.GetUnderlyingType(type) ?? type;
			if (value == null) return t != type || !type.IsValueType;
			result = value;
			if (type.IsInstanceOfType(value)) return true;
			if (t == typeof(string))
			{
				result = Convert.ToString(value, CultureInfo.InvariantCulture);
				return true;
			}
			try
			{
				result = t.IsEnum ? Enum.Parse(t, value.ToString()) : Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
				return true;
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
			{
				return false;
			}
		}
	}

	public class Element : BindableObject
	{
		Element parent;

		public Element Parent
		{
			get => parent;
			set
			{
				parent = value;
				if (value != null) InheritContext(value.BindingContext);
				OnParentSet();
			}
		}

		protected virtual void OnParentSet() { }

		public event EventHandler<ElementEventArgs> ChildAdded;

		internal virtual void OnChildAdded(Element child) => ChildAdded?.Invoke(this, new ElementEventArgs(child));
	}

	// The children of an element: adding one makes the owner its parent.
	class ElementList<T> : Collection<T> where T : Element
	{
		readonly Element owner;

		public ElementList(Element owner) { this.owner = owner; }

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			item.Parent = owner;
			owner.OnChildAdded(item);
		}

		protected override void RemoveItem(int index)
		{
			T item = this[index];
			base.RemoveItem(index);
			item.Parent = null;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ContentPropertyAttribute : Attribute
	{
		public ContentPropertyAttribute(string name) { Name = name; }
		public string Name { get; }
	}

	public class Command : ICommand
	{
		readonly Action execute;

		public Command(Action execute) { this.execute = execute; }

		/// <summary>
		/// Handlers are dropped here; the real Command keeps them and raises the event when
		/// ChangeCanExecute is called.
		/// </summary>
		public event EventHandler CanExecuteChanged { add { } remove { } }
		public bool CanExecute(object parameter) => true;
		public void Execute(object parameter) => execute();
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
		public string OldTextValue { get; }
		public string NewTextValue { get; }
	}

	public class DateChangedEventArgs : EventArgs
	{
		public DateChangedEventArgs(DateTime oldDate, DateTime newDate) { OldDate = oldDate; NewDate = newDate; }
		public DateTime OldDate { get; }
		public DateTime NewDate { get; }
	}

	public class SelectedItemChangedEventArgs : EventArgs
	{
		public SelectedItemChangedEventArgs(object selectedItem) { SelectedItem = selectedItem; }
		public object SelectedItem { get; }
	}

	public class ItemTappedEventArgs : EventArgs
	{
		public ItemTappedEventArgs(object group, object item) { Group = group; Item = item; }
		public object Group { get; }
		public object Item { get; }
	}

	public class NavigationEventArgs : EventArgs
	{
		public NavigationEventArgs(Page page) { Page = page; }
		public Page Page { get; }
	}

	public class ElementEventArgs : EventArgs
	{
		public ElementEventArgs(Element element) { Element = element; }
		public Element Element { get; }
	}
}
