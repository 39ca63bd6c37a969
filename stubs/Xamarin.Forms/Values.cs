// Stand-in for Xamarin.Forms' value types: colors, thickness, layout options, grid lengths, keyboards, sizes, image sources.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Xamarin.Forms
{
	public struct Color
	{
		public Color(double r, double g, double b, double a) { R = r; G = g; B = b; A = a; }

		public double R { get; }
		public double G { get; }
		public double B { get; }
		public double A { get; }

		public static readonly Color White = new Color(1, 1, 1, 1);
		public static readonly Color Silver = FromHex("#C0C0C0");
		public static readonly Color Black = new Color(0, 0, 0, 1);

		// #RRGGBB or #AARRGGBB, the # optional.
		public static Color FromHex(string hex)
		{
			hex = hex.TrimStart('#');
			if (hex.Length == 6) hex = "FF" + hex;
			uint v = uint.Parse(hex, NumberStyles.HexNumber);
			return new Color((v >> 16 & 255) / 255.0, (v >> 8 & 255) / 255.0, (v & 255) / 255.0, (v >> 24) / 255.0);
		}
	}

	public struct Thickness
	{
		public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
		public Thickness(double horizontal, double vertical) : this(horizontal, vertical, horizontal, vertical) { }
		public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

		public double Left { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }
	}

	public enum LayoutAlignment { Start, Center, End, Fill }

	public struct LayoutOptions
	{
		public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }

		public LayoutAlignment Alignment { get; }
		public bool Expands { get; }

		public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
		public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
		public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
	}

	public enum GridUnitType { Absolute, Star, Auto }

	public struct GridLength
	{
		public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }

		public double Value { get; }
		public GridUnitType GridUnitType { get; }

		public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
		public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);
	}

	public class Keyboard
	{
		public static Keyboard Default { get; } = new Keyboard();
		public static Keyboard Numeric { get; } = new Keyboard();
		public static Keyboard Telephone { get; } = new Keyboard();
	}

	public enum Aspect { AspectFit }

	public struct Size
	{
		public Size(double width, double height) { Width = width; Height = height; }

		public double Width { get; set; }
		public double Height { get; set; }

		public static readonly Size Zero = new Size(0, 0);
	}

	public abstract class ImageSource
	{
		public static ImageSource FromFile(string file) => new FileImageSource { File = file };
		public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = stream };

		public static implicit operator ImageSource(string file) => FromFile(file);
	}

	public class FileImageSource : ImageSource
	{
		public string File { get; set; }

		public static implicit operator FileImageSource(string file) => new FileImageSource { File = file };
	}

	public class StreamImageSource : ImageSource
	{
		public Func<Stream> Stream { get; set; }
	}
}

namespace Xamarin.Forms.Xaml
{
	public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Module | AttributeTargets.Assembly)]
	public sealed class XamlCompilationAttribute : Attribute
	{
		public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
		public XamlCompilationOptions XamlCompilationOptions { get; set; }
	}
}
