namespace WpfTranslationLibrary
{
    /// <summary>
    /// Translation provider, suitable for injection.
    /// </summary>
    public interface ITranslationStringProvider
    {
        /// <summary>
        /// Gets the translation for the specified source string and language.
        /// </summary>
        /// <param name="id">The unique ID for the source string.</param>
        /// <param name="cultureId">The language code of the translation, for example, "en-US" for 
        /// US English</param>
        /// <returns>The translation of the ID for the specified language, or null if the UID is 
        /// not in the data source</returns>
        string GetString(string id, string cultureId);
    }
}
