using System.Windows;
using UnifiedUI.Controls;

namespace WpfTranslationLibrary
{
    public class TranslationWindowBase : UUIWindowBase
    {
        public TranslationWindowBase()
        {
            // Requires TranslationWindowStyle to be reachable as a resource, or FindResource
            // throws.
            this.Style = (Style)this.FindResource("TranslationWindowStyle");
        }
    }
}
