using System.Windows;
using UnifiedUI.Controls;

namespace WpfTranslationLibrary
{

    /// <summary>
    ///   A derived UUIWindow that applies a TranslationWindowStyle.
    /// </summary>
    public class TranslationWindow : UUIWindow
    {
        public TranslationWindow()
        {
            // FindResource throws if no TranslationWindowStyle resource can be found.
            Style = (Style)FindResource("TranslationWindowStyle");
        }
    }
}
