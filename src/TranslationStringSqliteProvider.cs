/*
 * Default provider for UidTranslationConverter; each lookup goes to
 * TranslationViewModel.GetStringInternal with its third argument set to true.
 */
namespace WpfTranslationLibrary
{
    internal class TranslationStringSqliteProvider : ITranslationStringProvider
    {
        public string GetString(string id, string cultureId)
        {
            return TranslationViewModel.GetStringInternal(id, cultureId, true);
        }
    }
}
