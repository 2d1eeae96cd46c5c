/*
 * Registers an attached ImageSource property so XAML can attach an image to any element, with
 * static accessors that read and write it on that element.
 */
using System.Windows;
using System.Windows.Media;

namespace GuiInstaller
{
	public class Extension : DependencyObject
	{
		public static readonly DependencyProperty ImageSourceProperty =
					DependencyProperty.RegisterAttached("ImageSource", typeof(ImageSource), typeof(Extension),
						new FrameworkPropertyMetadata());

		public static void SetImageSource(DependencyObject obj, ImageSource value)
		{
			obj.SetValue(ImageSourceProperty, value);
		}

		public static ImageSource GetImageSource(DependencyObject obj)
		{
			return (ImageSource)obj.GetValue(ImageSourceProperty);
		}
	}
}
