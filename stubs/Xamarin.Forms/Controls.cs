// Stand-in for Xamarin.Forms' visual elements and controls (labels, entries, editors, buttons, images, date pickers).
using System;
using System.Windows.Input;

namespace Xamarin.Forms
{
	public class VisualElement : Element
	{
		public bool IsVisible { get; set; } = true;
		public bool IsEnabled { get; set; } = true;
		public double WidthRequest { get; set; } = -1;
		public double HeightRequest { get; set; } = -1;

		/// <summary>
		/// Always returns true without moving any focus; the real Focus returns false when the
		/// element cannot take focus.
		/// </summary>
		public bool Focus() => true;
	}

	public class View : VisualElement
	{
		internal int row, column, rowSpan = 1, columnSpan = 1;

		public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
	}

	public class Label : View
	{
		public string Text { get; set; }
	}

	// What Entry and Editor share: two-way Text, written back to the source before TextChanged.
	public class InputView : View
	{
		string text;

		public string Text
		{
			get => text;
			set
			{
				if (text == value) return;
				string old = text;
				text = value;
				OnPropertyChanged();
				WriteBack(nameof(Text), value);
				TextChanged?.Invoke(this, new TextChangedEventArgs(old, value));
			}
		}

		public string Placeholder { get; set; }
		public Keyboard Keyboard { get; set; } = Keyboard.Default;

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler Completed;

		public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
	}

	public class Entry : InputView { }

	public class Editor : InputView { }

	public class Button : View
	{
		public string Text { get; set; }
		public FileImageSource Image { get; set; }
		public ICommand Command { get; set; }

		public event EventHandler Clicked;

		public void SendClicked()
		{
			Clicked?.Invoke(this, EventArgs.Empty);
			Command?.Execute(null);
		}
	}

	public class Image : View
	{
		ImageSource source;

		// As the phone's renderer does, a picture given as a stream is read once and its stream closed.
		public ImageSource Source
		{
			get => source;
			set
			{
				source = value;
				if (value is StreamImageSource s)
					s.Stream().Dispose();
			}
		}
		public Aspect Aspect { get; set; }
	}

	public class DatePicker : View
	{
		DateTime date = DateTime.Today;

		public DateTime Date
		{
			get => date;
			set
			{
				value = value.Date;
				if (date == value) return;
				DateTime old = date;
				date = value;
				OnPropertyChanged();
				WriteBack(nameof(Date), value);
				DateSelected?.Invoke(this, new DateChangedEventArgs(old, value));
			}
		}

		public string Format { get; set; } = "d";

		public event EventHandler<DateChangedEventArgs> DateSelected;
	}
}
