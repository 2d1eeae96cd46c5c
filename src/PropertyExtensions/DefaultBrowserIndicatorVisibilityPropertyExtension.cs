/*
 * Registers an attached Visibility property that XAML can set on any element. The static Get/Set
 * pair is how XAML resolves attached-property syntax. The metadata gives no default, so an unset
 * element reads Visible, the enum's zero value.
 */
using System.Windows;

namespace GuiInstaller.PropertyExtensions;

public class DefaultBrowserIndicatorVisibilityPropertyExtension : DependencyObject
{
    public static readonly DependencyProperty DefaultBrowserIndicatorVisibilityProperty = DependencyProperty.RegisterAttached(
        "DefaultBrowserIndicatorVisibility",
        typeof(Visibility),
        typeof(DefaultBrowserIndicatorVisibilityPropertyExtension),
        new FrameworkPropertyMetadata());

    /// <summary>
    /// The accessor names must stay "Set"/"Get" plus the registered name, or XAML cannot find them.
    /// </summary>
    public static void SetDefaultBrowserIndicatorVisibility(DependencyObject obj, Visibility value)
    {
        obj.SetValue(DefaultBrowserIndicatorVisibilityProperty, value);
    }

    public static Visibility GetDefaultBrowserIndicatorVisibility(DependencyObject obj)
    {
        return (Visibility) obj.GetValue(DefaultBrowserIndicatorVisibilityProperty);
    }
}
