using System.Windows;

namespace WpfTranslationLibrary
{
    /// <summary>
    /// Modal that edits an EditTranslationViewModel; OK closes it with DialogResult true.
    /// </summary>
    internal partial class EditTranslationDialog : TranslationModal
    {
        public EditTranslationDialog()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
