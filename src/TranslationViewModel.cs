/*
 * Keeps one process-wide translation state in static fields and exposes it through bindable
 * instances: the native culture, the current language, the display mode and four switches read
 * from the app settings. Lookups go through a shared ITranslationDataAccess, which is created on
 * first use from the configuration unless a constructor was given one. Moving between native,
 * English and UID modes goes through ChangeLanguage, which stores the new code and raises a static
 * event. Each instance subscribes to that event in its constructor and turns it into a
 * PropertyChanged for Language, so bound views refresh and translate again.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Threading;
using WpfTranslationLibrary.Properties;
using System.ComponentModel;

namespace WpfTranslationLibrary
{
    public class TranslationViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The culture used in Native mode. It starts as the thread's UI culture and is replaced by
        /// SetLanguage.
        /// </summary>
        private static string nativeCultureString;

        /// <summary>
        /// The code passed to the data access when a lookup names no language. It is an empty
        /// string in Uids mode.
        /// </summary>
        private static string currentLanguage;

        /// <summary>
        /// Starts as Native, the enum's default value, which matches currentLanguage as set in the
        /// static constructor.
        /// </summary>
        private static LanguageMode currentLanguageMode;

        private static bool applyLanguageToCurrentUICulture;

        private static bool applyLanguageToCurrentCulture;

        private static bool editTranslationsEnabled;

        private static bool hotKeysEnabled;

        /// <summary>
        /// Shared by all instances. The last non-null value given to a constructor replaces it for
        /// every instance.
        /// </summary>
        private static ITranslationDataAccess translationDataAccess;

        /// <summary>
        /// Static so that one language change reaches every instance; each constructor adds a
        /// handler to it.
        /// </summary>
        private static event EventHandler CurrentLanguageChanged;

        internal static ITranslationDataAccess DataAccess
        {
            get
            {
                // Created lazily, so an instance injected before the first lookup is never
                // replaced by the configuration-based one.
                if (translationDataAccess == null)
                {
                    translationDataAccess = new TranslationDataAccess();
                }
                return translationDataAccess;
            }
        }

        /// <summary>
        /// Each setting is optional. A missing value leaves its flag false, and bool.TryParse,
        /// which ignores case, sets it to false when the text is not a boolean.
        /// </summary>
        static TranslationViewModel()
        {
            nativeCultureString = Thread.CurrentThread.CurrentUICulture.Name;
            currentLanguage = nativeCultureString;
            string setting = ConfigurationManager.AppSettings["ApplyLanguageToCurrentUICulture"];
            if (!string.IsNullOrEmpty(setting))
            {
                bool.TryParse(setting, out applyLanguageToCurrentUICulture);
            }
            setting = ConfigurationManager.AppSettings["ApplyLanguageToCurrentCulture"];
            if (!string.IsNullOrEmpty(setting))
            {
                bool.TryParse(setting, out applyLanguageToCurrentCulture);
            }
            setting = ConfigurationManager.AppSettings["EditTranslationsInApp"];
            if (!string.IsNullOrEmpty(setting))
            {
                bool.TryParse(setting, out editTranslationsEnabled);
            }
            setting = ConfigurationManager.AppSettings["EnableTranslationHotkeys"];
            if (!string.IsNullOrEmpty(setting))
            {
                bool.TryParse(setting, out hotKeysEnabled);
            }
        }

        public TranslationViewModel()
        : this(null)
        {
        }

        public TranslationViewModel(ITranslationDataAccess dataAccess)
        {
            if (dataAccess != null)
            {
                translationDataAccess = dataAccess;
            }
            // Lets a language change made through any instance, or by SetLanguage, raise
            // PropertyChanged on this one as well.
            CurrentLanguageChanged += TranslationViewModel_CurrentLanguageChanged;
        }

        private void TranslationViewModel_CurrentLanguageChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Language));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Read-only. This is the code for the whole process, and changes to it are reported
        /// through the static event rather than a setter.
        /// </summary>
        public string Language
        {
            get
            {
                return currentLanguage;
            }
        }

        public bool EditTranslationsEnabled
        {
            get
            {
                return editTranslationsEnabled;
            }
            set
            {
                editTranslationsEnabled = value;
            }
        }

        public bool HotKeysEnabled
        {
            get
            {
                return hotKeysEnabled;
            }
            set
            {
                hotKeysEnabled = value;
                // Turning hot keys off returns an English or UID view to the native language.
                if (!hotKeysEnabled)
                {
                    ResetLanguage();
                }
            }
        }

        internal void ResetLanguage()
        {
            if (currentLanguageMode != LanguageMode.Native)
            {
                SetCurrentLanguageMode(LanguageMode.Native);
            }
        }

        private void SetCurrentLanguageMode(LanguageMode mode)
        {
            // Choosing the current mode again does nothing, so no event is raised.
            if (currentLanguageMode != mode)
            {
                if (mode == LanguageMode.Native)
                {
                    ChangeLanguage(nativeCultureString);
                }
                else if (mode == LanguageMode.English)
                {
                    ChangeLanguage("en-US");
                }
                else if (mode == LanguageMode.Uids)
                {
                    // The empty code is never applied to the thread cultures. Lookups with it
                    // normally find no matching language, so the data access returns null and the
                    // UID itself is shown.
                    ChangeLanguage(string.Empty);
                }
                currentLanguageMode = mode;
            }
        }

        /// <summary>
        /// From Native or English this goes to Uids; from Uids it goes back to Native, never to
        /// English.
        /// </summary>
        internal void ToggleResourceStrings()
        {
            if (currentLanguageMode == LanguageMode.Uids)
            {
                SetCurrentLanguageMode(LanguageMode.Native);
                return;
            }
            SetCurrentLanguageMode(LanguageMode.Uids);
        }

        /// <summary>
        /// Raises the event without changing the language, so bound text is looked up again, for
        /// example after edits saved with SetString.
        /// </summary>
        internal void RefreshTranslations()
        {
            CurrentLanguageChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void ToggleEnglish()
        {
            if (currentLanguageMode == LanguageMode.English)
            {
                SetCurrentLanguageMode(LanguageMode.Native);
                return;
            }
            SetCurrentLanguageMode(LanguageMode.English);
        }

        /// <summary>
        /// When either apply flag is on, an unknown name makes GetCultureInfo throw before
        /// currentLanguage is updated, so nothing changes and no event is raised.
        /// </summary>
        private static void ChangeLanguage(string culture)
        {
            if (!string.IsNullOrEmpty(culture))
            {
                if (applyLanguageToCurrentUICulture)
                {
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(culture);
                }
                if (applyLanguageToCurrentCulture)
                {
                    Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo(culture);
                }
            }
            currentLanguage = culture;
            // The sender is null because this method is static; the instance handler ignores it.
            CurrentLanguageChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike SetCurrentLanguageMode, this always raises the event, even when the culture and
        /// mode are unchanged. It also makes the new culture the one that Native mode and
        /// ResetLanguage return to.
        /// </summary>
        public void SetLanguage(string culture)
        {
            nativeCultureString = culture;
            currentLanguageMode = LanguageMode.Native;
            ChangeLanguage(nativeCultureString);
        }

        public List<string> GetCultureOptions()
        {
            return DataAccess.CultureOptions;
        }

        /// <summary>
        /// Uses the current language with English fallback. With args, the result is used as a
        /// format string, so a stored "{0} files" with 3 gives "3 files".
        /// </summary>
        public static string Translate(string uid, params object[] args)
        {
            string translation;
            if (args == null || args.Length == 0)
            {
                translation = GetStringInternal(uid, null, true);
            }
            else
            {
                translation = string.Format(GetStringInternal(uid, null, true), args);
            }
            return translation;
        }

        public string GetString(string uid, string language = null, bool enFallback = true)
        {
            return GetStringInternal(uid, language, enFallback);
        }

        public string GetStringEx(string uid, out string note, string language = null, bool enFallback = true)
        {
            return GetStringInternalEx(uid, out note, language, enFallback);
        }

        internal static string GetStringInternal(string uid, string language = null, bool enFallback = true)
        {
            string note;
            return GetStringInternalEx(uid, out note, language, enFallback);
        }

        /// <summary>
        /// The data access resolves the language and may fall back from a regional code such as
        /// fr-CA to a stored fr column. With enFallback the result is the translation, else the
        /// English text, else the UID. Without it, the stored translation is returned as is,
        /// possibly null or empty, and a missing row or language gives null.
        /// </summary>
        internal static string GetStringInternalEx(string uid, out string note, string language = null, bool enFallback = true)
        {
            // The note stays empty when no item is found.
            note = string.Empty;
            string translation = uid;
            if (language == null)
            {
                language = currentLanguage;
            }
            TranslatedItem translatedItem = DataAccess.GetString(uid, language);
            if (translatedItem != null)
            {
                note = translatedItem.Note;
                if (enFallback)
                {
                    if (!string.IsNullOrEmpty(translatedItem.Translation))
                    {
                        translation = translatedItem.Translation;
                    }
                    else if (!string.IsNullOrEmpty(translatedItem.English))
                    {
                        translation = translatedItem.English;
                    }
                }
                else
                {
                    translation = translatedItem.Translation;
                }
            }
            else if (!enFallback)
            {
                translation = null;
            }
            return translation;
        }

        public void SetString(string uid, string language, string newValue, string note)
        {
            DataAccess.SetString(uid, language, newValue, note);
        }

        /// <summary>
        /// Native shows nativeCultureString, English forces en-US and Uids shows the raw IDs.
        /// </summary>
        private enum LanguageMode
        {
            Native,
            English,
            Uids
        }
    }
}
