// Stand-in for the UnifiedUI library, which no package registry here serves: the three window
// classes that WpfTranslationLibrary derives from, each a plain System.Windows.Window.
using System.Windows;

namespace UnifiedUI.Controls
{
    public class UUIWindowBase : Window
    {
    }

    public class UUIWindow : Window
    {
    }

    public class UUIModal : Window
    {
    }
}
