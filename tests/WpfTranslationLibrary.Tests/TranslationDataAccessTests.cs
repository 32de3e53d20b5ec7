/*
 * Tests TranslationDataAccess against throwaway database files. They cover opening the configured
 * path only once it exists, and adding or updating rows and language columns through SetString and
 * PopulateTable. They also cover neutral-language fallback in GetString and insertion-ordered
 * listing in GetAllStrings. NewDatabasePath gives each test its own file so rows never leak
 * between tests. TranslationViewModelTests reuses Localized to build its seed entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace WpfTranslationLibrary.Tests
{
    public class TranslationDataAccessTests
    {
        internal static string NewDatabasePath()
        {
            // A new GUID per call yields a distinct file name in the temp folder.
            return Path.Combine(Path.GetTempPath(), "translations-" + Guid.NewGuid() + ".db");
        }

        internal static LocalizedString Localized(string uid, string note, params string[] languageAndText)
        {
            var localized = new LocalizedString { UID = uid, Note = note };
            // languageAndText alternates culture name and text, e.g. ("en-US", "OK", "fr-FR",
            // "D'accord") adds two translations. An odd-length array throws
            // IndexOutOfRangeException at languageAndText[i + 1].
            for (int i = 0; i < languageAndText.Length; i += 2)
            {
                localized.Translations.Add(languageAndText[i], languageAndText[i + 1]);
            }
            return localized;
        }

        [Fact]
        public void ConfiguredDatabaseIsOpenedOnlyOnceItExists()
        {
            // App.config: TranslationDatabase = configured.db
            File.Delete("configured.db");
            // The parameterless constructor uses the configured path. With that file deleted, it
            // stays disconnected and reads and writes fail quietly with null or false.
            var missing = new TranslationDataAccess();
            Assert.False(missing.IsConnected);
            Assert.Null(missing.GetString("id", "en-US"));
            Assert.False(missing.SetString("id", "en-US", "text", null));
            // A failed write must not create the database as a side effect.
            Assert.False(File.Exists("configured.db"));

            // Passing true creates the database. A new one starts with en-US as its only culture.
            var created = new TranslationDataAccess("configured.db", true);
            Assert.True(created.IsConnected);
            Assert.Equal(new[] { "en-US" }, created.CultureOptions);
            Assert.True(created.SetString("id", "en-US", "text", null));

            // Now that the file exists, the configured path opens and sees the row written through
            // the other instance.
            var opened = new TranslationDataAccess();
            Assert.True(opened.IsConnected);
            Assert.Equal("text", opened.GetString("id", "en-US").Translation);
            // The lookup holds no lock on the file, so the other connection can still write.
            Assert.True(created.SetString("id", "en-US", "changed", null));
        }

        [Fact]
        public void SetStringUpdatesOrAddsRowAndLanguageColumn()
        {
            var db = new TranslationDataAccess(NewDatabasePath(), true);
            db.SetString("greeting", "en-US", "Hello", null);
            db.SetString("greeting", "fr-FR", "Salut", "first");
            // Writing the same UID and language again updates the one row: translation and note
            // are replaced, and the English text is kept.
            db.SetString("greeting", "fr-FR", "Bonjour", "informal");

            Assert.Contains("fr-FR", db.CultureOptions);
            TranslatedItem item = db.GetString("greeting", "fr-FR");
            Assert.Equal("Bonjour", item.Translation);
            Assert.Equal("Hello", item.English);
            Assert.Equal("informal", item.Note);
            Assert.Single(db.GetAllStrings());

            // Column names ignore case: "fr-fr" is the fr-FR column.
            Assert.True(db.SetString("greeting", "fr-fr", "Coucou", null));
            Assert.Equal("Coucou", db.GetString("greeting", "fr-FR").Translation);
        }

        [Fact]
        public void GetStringFallsBackToNeutralLanguageElseNull()
        {
            var db = new TranslationDataAccess(NewDatabasePath(), true);
            db.SetString("greeting", "fr", "Bonjour", null);

            // fr-CA has no column, so the lookup falls back to neutral fr. Language reports which
            // column answered.
            TranslatedItem neutral = db.GetString("greeting", "fr-CA");
            Assert.Equal("Bonjour", neutral.Translation);
            Assert.Equal("fr", neutral.Language);
            // Neither de-DE nor de has a column, so both give null rather than another language.
            // An unknown UID gives null too.
            Assert.Null(db.GetString("greeting", "de-DE"));
            Assert.Null(db.GetString("greeting", "de"));
            Assert.Null(db.GetString("unknown", "fr"));
        }

        [Fact]
        public void GetAllStringsListsRowsInInsertionOrderWithEveryLanguage()
        {
            var db = new TranslationDataAccess(NewDatabasePath(), true);
            db.SetString("b", "en-US", "Bee", "second letter");
            db.SetString("a", "de-DE", "A", null);

            List<LocalizedString> all = db.GetAllStrings().ToList();
            // Rows come back in insertion order, not sorted by UID.
            Assert.Equal(new[] { "b", "a" }, all.Select(s => s.UID));
            Assert.Equal("second letter", all[0].Note);
            Assert.Null(all[1].Note);
            // Each row carries every language column. Cells never written read as null, e.g. row
            // "b" gets a null de-DE from the column added by the later write.
            Assert.Equal(new Dictionary<string, string> { { "en-US", "Bee" }, { "de-DE", null } }, all[0].Translations);
            Assert.Equal(new Dictionary<string, string> { { "en-US", null }, { "de-DE", "A" } }, all[1].Translations);
        }

        [Fact]
        public void PopulateTableAddsLanguagesAndInsertsOrOverwritesRows()
        {
            var db = new TranslationDataAccess(NewDatabasePath(), true);
            db.PopulateTable(new[] { Localized("ok", "button", "en-US", "OK", "fr-FR", "D'accord") }, "Main.xaml");
            // The second call replaces the whole "ok" row. Its Note becomes null and its fr-FR
            // cell is cleared because the new entry has neither. "fr-fr" for "cancel" lands in the
            // existing fr-FR column.
            db.PopulateTable(new[]
            {
                Localized("ok", null, "en-US", "Okay", "de-DE", "Gut"),
                Localized("cancel", null, "en-US", "Cancel", "fr-fr", "Annuler"),
            }, "Main.xaml");

            // Culture options follow the order in which columns were first added.
            Assert.Equal(new[] { "en-US", "fr-FR", "de-DE" }, db.CultureOptions);
            List<LocalizedString> all = db.GetAllStrings().ToList();
            Assert.Equal(new[] { "ok", "cancel" }, all.Select(s => s.UID));
            Assert.Equal(new Dictionary<string, string> { { "en-US", "Okay" }, { "fr-FR", null }, { "de-DE", "Gut" } }, all[0].Translations);
            Assert.Null(all[0].Note);
            Assert.Equal("Cancel", all[1].Translations["en-US"]);
            Assert.Equal("Annuler", all[1].Translations["fr-FR"]);
        }
    }
}
