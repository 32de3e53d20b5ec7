/*
 * Fills the language list from the view model's culture options, and passes the culture name of
 * each selected entry to SetLanguage.
 */
using System.Windows.Controls;
using WpfTranslationLibrary;

namespace Example
{
    public partial class MainWindow : TranslationWindow
    {
        private readonly TranslationViewModel viewModel = new TranslationViewModel();

        public MainWindow()
        {
            InitializeComponent();
            languages.ItemsSource = viewModel.GetCultureOptions();
        }

        private void Languages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast holds because ItemsSource is the culture-name list set in the constructor.
            viewModel.SetLanguage((string)languages.SelectedItem);
        }
    }
}
