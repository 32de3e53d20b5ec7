using System.Collections.Generic;

namespace WpfTranslationLibrary
{
    /// <summary>
    /// The language data source, suitable for injection.
    /// </summary>
    public interface ITranslationDataAccess
    {
        /// <summary>
        /// Gets the list of languages supported by the data source.
        /// </summary>
        List<string> CultureOptions
        {
            // Language codes that currently exist in the data source and can be passed as lang.
            get;
        }

        /// <summary>
        /// Gets the translation of the specified source string in the specified language.
        /// </summary>
        /// <param name="id">The unique ID in the data source of the source string.</param>
        /// <param name="lang">The langauge code of the language for the translation, for example, 
        /// "en-US" for US English.</param>
        /// <returns>The translation for the UID in the specified langauge, or null if there is no
        /// UID or translation.</returns>
        TranslatedItem GetString(string id, string lang);

        /// <summary>
        /// Updates the translation of the specified source string for the specified language.
        /// </summary>
        /// <param name="id">The unique ID in the data source of the source string.</param>
        /// <param name="lang">The langauge code of the language for the translation, for example, 
        /// "en-US" for US English. If this is a language that is not yet supported, a new column for
        /// the language is created in the data source.</param>
        /// <param name="newValue">The new translation.</param>
        /// <param name="note">The translator's note for this translation, or null.</param>
        /// <returns>True if the translation was set, false otherwise.</returns>
        bool SetString(string id, string lang, string newValue, string note);
    }
}
