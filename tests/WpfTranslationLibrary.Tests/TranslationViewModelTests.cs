/*
 * Tests TranslationViewModel over a fresh database seeded with a noted English and French greeting
 * and an English-only entry. Every test starts in fr-FR. The static Translate and any other
 * instance see the language viewModel sets. The tests cover lookup fallback, change notifications,
 * thread culture, hot-key toggles and culture options.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Xunit;

namespace WpfTranslationLibrary.Tests
{
    // TranslationViewModel's state is static: every test that touches it stays in this class.
    public class TranslationViewModelTests
    {
        private readonly TranslationViewModel viewModel;

        public TranslationViewModelTests()
        {
            var db = new TranslationDataAccess(TranslationDataAccessTests.NewDatabasePath(), true);
            db.PopulateTable(new[]
            {
                TranslationDataAccessTests.Localized("greeting", "a note", "en-US", "Hello {0}", "fr-FR", "Bonjour {0}"),
                TranslationDataAccessTests.Localized("englishOnly", null, "en-US", "Only English"),
            }, "Main.xaml");
            // The database is injected here. The instance in the notification test is built
            // without one and still shares this state.
            viewModel = new TranslationViewModel(db);
            viewModel.SetLanguage("fr-FR");
        }

        [Fact]
        public void TranslateUsesCurrentLanguageThenEnglishThenUid()
        {
            // The fr-FR text fills {0} with "Ann". englishOnly has no French, so English is used.
            // An unknown UID returns the UID itself.
            Assert.Equal("Bonjour Ann", TranslationViewModel.Translate("greeting", "Ann"));
            Assert.Equal("Only English", TranslationViewModel.Translate("englishOnly"));
            Assert.Equal("missing", TranslationViewModel.Translate("missing"));

            string note;
            // An explicit language reads en-US even though the current language is fr-FR, and the
            // note comes back through the out parameter.
            Assert.Equal("Hello {0}", viewModel.GetStringEx("greeting", out note, "en-US"));
            Assert.Equal("a note", note);
        }

        [Fact]
        public void GetStringWithoutEnglishFallbackGivesNullWhenMissing()
        {
            Assert.Equal("Bonjour {0}", viewModel.GetString("greeting", enFallback: false));
            // With enFallback false, a missing French text gives null instead of the English one.
            Assert.Null(viewModel.GetString("englishOnly", enFallback: false));
            Assert.Null(viewModel.GetString("missing", enFallback: false));
        }

        [Fact]
        public void SetLanguageNotifiesEveryViewModelAndSetsTheUICulture()
        {
            var other = new TranslationViewModel();
            var changed = new List<string>();
            viewModel.PropertyChanged += (s, e) => changed.Add("first " + e.PropertyName);
            other.PropertyChanged += (s, e) => changed.Add("other " + e.PropertyName);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;

            viewModel.SetLanguage("de-DE");

            Assert.Equal("de-DE", other.Language);
            // One change raises a single Language notification on each instance, in the order the
            // handlers were subscribed.
            Assert.Equal(new[] { "first Language", "other Language" }, changed);
            // App.config: ApplyLanguageToCurrentUICulture true, ApplyLanguageToCurrentCulture false
            Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
            // The culture settings in App.config let only the UI culture follow the language.
            Assert.Equal(culture, Thread.CurrentThread.CurrentCulture);
        }

        [Fact]
        public void HotKeyModesSwitchBetweenNativeEnglishAndUids()
        {
            // ToggleEnglish switches to en-US, and a second call returns to the previous fr-FR.
            viewModel.ToggleEnglish();
            Assert.Equal("en-US", viewModel.Language);
            Assert.Equal("Hello Ann", TranslationViewModel.Translate("greeting", "Ann"));
            viewModel.ToggleEnglish();
            Assert.Equal("fr-FR", viewModel.Language);

            // In resource-string mode, Translate returns UIDs instead of text.
            viewModel.ToggleResourceStrings();
            Assert.Equal("greeting", TranslationViewModel.Translate("greeting"));
            viewModel.ToggleEnglish();
            // Reset leaves both English and resource-string mode: Translate gives native fr-FR
            // text again.
            viewModel.ResetLanguage();
            Assert.Equal("Bonjour {0}", TranslationViewModel.Translate("greeting"));

            viewModel.ToggleResourceStrings();
            viewModel.HotKeysEnabled = false;
            // Turning resource-string mode on again and then disabling hot keys leaves Language at
            // fr-FR.
            Assert.Equal("fr-FR", viewModel.Language);
        }

        [Fact]
        public void CultureOptionsListOnlyLanguageColumns()
        {
            // Exactly the two seeded languages are listed, in the order they were added.
            Assert.Equal(new[] { "en-US", "fr-FR" }, viewModel.GetCultureOptions());
        }
    }
}
