/*
 * Declares the attachable object-array property LocalizationArgs. UidTranslationConverter treats
 * an object[] third binding value as string.Format arguments, and ArgsConverter builds such
 * arrays.
 */
using System.Windows;

namespace WpfTranslationLibrary
{
    public class UIElement
    {
        public static readonly DependencyProperty LocalizationArgsProperty = DependencyProperty.RegisterAttached("LocalizationArgs", typeof(object[]), typeof(UIElement));

        public static void SetLocalizationArgs(System.Windows.UIElement element, object[] value)
        {
            element.SetValue(LocalizationArgsProperty, value);
        }

        public static object[] GetLocalizationArgs(System.Windows.UIElement element)
        {
            // Reads null when the property was never set.
            return (object[])element.GetValue(LocalizationArgsProperty);
        }
    }
}
