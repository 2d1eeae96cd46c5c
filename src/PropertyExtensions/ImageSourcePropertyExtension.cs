/*
 * Defines an attached ImageSource property, so styles and templates can read an image from the
 * element they are applied to.
 */
using System.Windows;
using System.Windows.Media;

namespace GuiInstaller.PropertyExtensions;

public class ImageSourcePropertyExtension : DependencyObject
{
    public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.RegisterAttached(
        "ImageSource",
        typeof(ImageSource),
        typeof(ImageSourcePropertyExtension),
        new FrameworkPropertyMetadata());

    public static void SetImageSource(DependencyObject obj, ImageSource value)
    {
        obj.SetValue(ImageSourceProperty, value);
    }

    /// <summary>
    /// Returns null when the property was never set, since the registration gives no default.
    /// </summary>
    public static ImageSource GetImageSource(DependencyObject obj)
    {
        return (ImageSource) obj.GetValue(ImageSourceProperty);
    }
}
