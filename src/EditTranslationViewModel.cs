/*
 * Carries one string's data into the edit dialog; once the dialog is accepted, NewValue is saved
 * under Uid and Language together with Note.
 */
namespace WpfTranslationLibrary
{
    internal class EditTranslationViewModel
    {
        public string Uid { get; set; }
        public string Note { get; set; }
        public string English { get; set; }
        public string Language { get; set; }
        public string Translation { get; set; }
        public string NewValue { get; set; }

        public EditTranslationViewModel()
        {
        }
    }
}
