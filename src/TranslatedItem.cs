/*
 * Plain data holder pairing one string id with its English text, translation, language and note.
 */
namespace WpfTranslationLibrary
{
    public class TranslatedItem
    {
        public string Id { get; set; }
        public string English { get; set; }
        public string Translation { get; set; }
        public string Language { get; set; }
        public string Note { get; set; }
    }
}
