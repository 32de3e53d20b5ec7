/*
 * Declares the attachable string property UidMemberPath; TranslationStyles watches it on combo
 * boxes and installs a UidTemplateSelector for that path, or removes it.
 */
using System.Windows;

namespace WpfTranslationLibrary
{
    public class ComboBox
    {
        /// <summary>
        /// No default value is registered, so an element where it was never set reads null.
        /// </summary>
        public static readonly DependencyProperty UidMemberPathProperty =
            DependencyProperty.RegisterAttached("UidMemberPath", typeof(string), typeof(ComboBox));

        public static void SetUidMemberPath(System.Windows.UIElement element, string value)
        {
            element.SetValue(UidMemberPathProperty, value);
        }

        public static string GetUidMemberPath(System.Windows.UIElement element)
        {
            return (string)element.GetValue(UidMemberPathProperty);
        }
    }
}
