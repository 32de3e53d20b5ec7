using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;

namespace WpfTranslationLibrary
{
    /// <summary>
    /// Wraps one SQLite connection to a Translations table that has one row per UID and one text
    /// column per language code. CultureOptions lists the language columns whose names are also
    /// .NET culture names.
    /// </summary>
    public class TranslationDataAccess : ITranslationDataAccess
    {
        /// <summary>
        /// SQLite connection to the translation database.
        /// </summary>
        private readonly SqliteConnection connection;

        /// <summary>
        /// Constructor that reads the database path from the configuration file.
        /// </summary>
        public TranslationDataAccess() : this(ConfigurationManager.AppSettings["TranslationDatabase"], false)
        {
        }

        /// <summary>
        /// Constructor that opens a TranslationDatabase at a specified location.
        /// </summary>
        /// <param name="create">True to create a new database file at the specified location. Defaults to false.</param>
        public TranslationDataAccess(string dbFileName, bool create = false)
        {
            // The connection stays null when the path is null or empty, or when the file is
            // missing and create is false. In that case CultureOptions is never loaded and stays
            // null.
            connection = CreateConnection(dbFileName, create);
            if (connection != null)
            {
                // CultureOptions must be filled before any lookup, because VerifyLanguage,
                // GetAllStrings and PopulateTable all read it.
                RefreshCultureOptions();
            }
        }

        /// <summary>
        /// Creates a connection to a TranslationDatabase
        /// </summary>
        /// <param name="dbFileName">The path to the database file.</param>
        /// <param name="create">True to create a new database file at the specified location. False fails when the file doesn't exist. Defaults to false.</param>
        private SqliteConnection CreateConnection(string dbFileName, bool create = false)
        {
            SqliteConnection conn = null;

            if (!string.IsNullOrEmpty(dbFileName))
            {
                if (create || File.Exists(dbFileName))
                {
                    // Make a new connection to the database
                    conn = new SqliteConnection("Data Source=" + dbFileName + ";");
                    conn.Open();

                    var cmd = conn.CreateCommand();
                    // Make sure the Translations table exists
                    cmd.CommandText = "SELECT COUNT(*) FROM pragma_table_info('Translations')";
                    if (Convert.ToInt16(cmd.ExecuteScalar()) < 1)
                    {
                        // A new table has en-US as its only language column. Other languages are
                        // added as columns later by SetString or PopulateTable.
                        cmd.CommandText = "CREATE TABLE 'Translations' ('UID' TEXT NOT NULL UNIQUE, 'Note' TEXT DEFAULT NULL,'SourceFile' TEXT DEFAULT NULL, 'en-US' TEXT, PRIMARY KEY('UID'))";
                        cmd.ExecuteNonQuery();
                    }

                    // Set sqlite options
                    cmd.CommandText = "PRAGMA journal_mode = OFF;";
                    // With journal_mode OFF, SQLite keeps no rollback journal, so writes go
                    // straight to the database file.
                    cmd.ExecuteNonQuery();
                }
            }

            return conn;
        }

        /// <summary>
        /// True if the database connection has been initialized.
        /// </summary>
        public bool IsConnected
        {
            get { return connection != null; }
        }

        /// <summary>
        /// Gets a selected TranslatedItem value from the database.
        /// </summary>
        /// <param name="id">UID for the item to be translated.</param>
        /// <param name="lang">Language code, ex en-US. Not validated.</param>
        /// <returns>TranslatedItem object representing the specified data in the DB</returns>
        public TranslatedItem GetString(string id, string lang)
        {
            TranslatedItem translatedItem = null;

            if (connection != null)
            {
                // Verify that an entry for the selected language exists
                lang = VerifyLanguage(lang);
                if (lang != null)
                {
                    var cmd = connection.CreateCommand();
                    // The reads below depend on this column order: 0 is the requested language, 1
                    // is English, 2 is the note.
                    cmd.CommandText = "SELECT `" + lang + "`, `en-US`, `Note` FROM Translations WHERE UID=@uid";
                    // A null id is bound as NULL. UID=NULL matches no row, so the method then
                    // returns null.
                    cmd.Parameters.AddWithValue("@uid", (object)id ?? DBNull.Value);

                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            string translation = reader.IsDBNull(0) ? null : reader.GetString(0);
                            string english = reader.IsDBNull(1) ? null : reader.GetString(1);
                            // A missing note becomes an empty string, while missing translations stay
                            // null.
                            string note = reader.IsDBNull(2) ? String.Empty : reader.GetString(2);

                            translatedItem = new TranslatedItem() { Id = id, Language = lang, Translation = translation, English = english, Note = note };
                        }
                    }
                }
            }

            return translatedItem;
        }

        /// <summary>
        /// Returns lang when it is present in the translation database.
        /// If the supplied lang is not present, tries to return a language of the same type.
        /// Ex: Tries to return fr when fr-CA is not present.
        /// </summary>
        /// <param name="lang">A well-formed langauge code, ex "fr-FR".</param>
        /// <returns>A matching langauge code present in the database, or null if the database does not contain lang or a language of the same type.</returns>
        private string VerifyLanguage(string lang)
        {
            string availableCultureString = null;

            // An exact code is tried first, then its neutral part. For example, if "fr-CA" is
            // absent and "fr" is present, "fr" is returned. A code without '-' that is absent
            // gives null.
            if (CultureOptions.Contains(lang))
            {
                availableCultureString = lang;
            }
            else if (lang.Contains('-'))
            {
                // Get the language type when a match for lang is unavailable
                string langType = lang.Substring(0, lang.IndexOf('-'));
                if (CultureOptions.Contains(langType))
                {
                    availableCultureString = langType;
                }
            }

            return availableCultureString;
        }

        /// <summary>
        /// Gets all translatable strings in the database.
        /// </summary>
        /// <returns>Enumerable set of LocalizedStrings from the database, or null if there is no connection.</returns>
        public IEnumerable<LocalizedString> GetAllStrings()
        {
            if (connection != null)
            {
                // Create a list to populate with all of the database's strings
                var localizedStrings = new List<LocalizedString>();

                // Select all rows of the translations table
                var cmd = connection.CreateCommand();
                // ROWID order returns rows in insertion order.
                cmd.CommandText = "SELECT * FROM Translations ORDER BY ROWID";
                using (cmd)
                using (SqliteDataReader query = cmd.ExecuteReader())
                {
                    while (query.Read())
                    {
                        LocalizedString localizedString = new LocalizedString();
                        localizedString.UID = query.GetString(query.GetOrdinal("UID"));

                        // The note field is NULL by default
                        int ordinal = query.GetOrdinal("Note");
                        localizedString.Note = query.IsDBNull(ordinal) ? null : query.GetString(ordinal);

                        // Add each supported language
                        foreach (string key in CultureOptions)
                        {
                            // Every CultureOptions entry came from table_info, so GetOrdinal finds a
                            // matching column.
                            ordinal = query.GetOrdinal(key);

                            // The column data is NULL by default
                            string translation = (query.IsDBNull(ordinal)) ? null : query.GetString(ordinal);
                            localizedString.Translations.Add(key, translation);
                        }
                        localizedStrings.Add(localizedString);
                    }
                }

                return localizedStrings;
            }
            return null;
        }

        /// <summary>
        /// Update a translation and associated note, and/or create a new translation entry.
        /// </summary>
        /// <param name="id">Unique ID for the translation.</param>
        /// <param name="lang">Language code, ex "fr-FR". Not required to already exist in the TranslationDB.</param>
        /// <param name="newValue">New translation</param>
        /// <param name="note">Note associated with the translation.</param>
        public bool SetString(string id, string lang, string newValue, string note)
        {
            if (connection != null)
            {
                var cmd = connection.CreateCommand();

                // Escape the language column name
                string langEscaped = EscapeForSqlQuery(lang);

                // If the table has no column of that name, add a new column to the table
                if (!columnNames.Contains(lang))
                {
                    cmd.CommandText = "ALTER TABLE Translations ADD " + langEscaped + " TEXT DEFAULT NULL;";
                    cmd.ExecuteNonQuery();
                    RefreshCultureOptions();
                }

                // Pass the values as parameters
                cmd.Parameters.AddWithValue("@uid", (object)id ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@newValue", (object)newValue ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@note", (object)note ?? DBNull.Value);

                // Update an existing entry in the DB, if one exists
                cmd.CommandText = "UPDATE Translations SET " + langEscaped + " = @newValue, Note = @note WHERE UID=@uid;";
                cmd.ExecuteNonQuery();

                // Enter a new database row if one doesn't already exist
                cmd.CommandText = "INSERT INTO Translations (UID, " + langEscaped + ", Note) SELECT @uid, @newValue, @note WHERE NOT EXISTS(SELECT 1 FROM Translations WHERE UID=@uid)";
                cmd.ExecuteNonQuery();

                // True only means a connection existed. It does not mean that any row changed.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes an enumerable collection of LocalizedStrings, adds them to a database.
        /// </summary>
        /// <param name="localizedStrings">Collection from TranslatableString.</param>
        /// <param name="sourceFilename">Source file name for which the collection belongs to.</param>
        public void PopulateTable(IEnumerable<LocalizedString> localizedStrings, string sourceFilename)
        {
            ThrowIfNoConnection();

            // Add a new column to the DB for each foreign language we encounter
            foreach (LocalizedString localized in localizedStrings)
            {
                // All columns are added before the command is built, because its text lists every
                // language currently in CultureOptions.
                foreach (KeyValuePair<string, string> translation in localized.Translations)
                {
                    // If this language column doesn't already exist, create it
                    if (!columnNames.Contains(translation.Key))
                    {
                        var alterCmd = connection.CreateCommand();
                        alterCmd.CommandText = "ALTER TABLE Translations ADD " + EscapeForSqlQuery(translation.Key) + " TEXT DEFAULT NULL;";
                        alterCmd.ExecuteNonQuery();
                        RefreshCultureOptions();
                    }
                }
            }

            // Make and prep a sqlite command
            SqliteCommand cmd = connection.CreateCommand();

            // Create Parameters
            SqliteParameter uidParam = new SqliteParameter("@uid", "");
            SqliteParameter noteParam = new SqliteParameter("@note", "");
            SqliteParameter srcFileParam = new SqliteParameter("@srcFile", sourceFilename);
            var params_dictionary = new Dictionary<string, SqliteParameter>();

            // Add Params
            cmd.Parameters.Add(uidParam);
            cmd.Parameters.Add(noteParam);
            cmd.Parameters.Add(srcFileParam);

            string langColumns = "";
            string langParams = "";
            string onConflictDoStr = "Note = @note, SourceFile = @srcFile";

            // Create Query with param placeholders
            foreach (string key in CultureOptions)
            {
                // '-' is not allowed in a parameter name, so "fr-FR" becomes @fr_FR.
                string cleanedKey = key.Replace('-', '_');
                params_dictionary.Add(key, new SqliteParameter("@" + cleanedKey, ""));
                cmd.Parameters.Add(params_dictionary[key]);

                langColumns = langColumns + ", '" + key + "'";
                langParams = langParams + ", @" + cleanedKey;
                onConflictDoStr = onConflictDoStr + ", '" + key + "' = @" + cleanedKey;
            }

            // With only en-US the text reads: INSERT INTO Translations (UID, Note, SourceFile,
            // 'en-US') VALUES (@uid, @note, @srcFile, @en_US) ON CONFLICT (UID) DO UPDATE SET Note
            // = @note, SourceFile = @srcFile, 'en-US' = @en_US.
            cmd.CommandText = "INSERT INTO Translations (UID, Note, SourceFile" + langColumns + ") VALUES (@uid, @note, @srcFile" + langParams + ") ON CONFLICT (UID) DO UPDATE SET " + onConflictDoStr;
            // One prepared command is reused for every item, and only the parameter values change.
            cmd.Prepare();

            // Populate query placeholder data with sorted Results
            foreach (LocalizedString localized in localizedStrings)
            {
                uidParam.Value = localized.UID;

                if (localized.Note != null)
                {
                    noteParam.Value = localized.Note;
                }
                else
                {
                    // On conflict, a null note clears the note already stored.
                    noteParam.Value = DBNull.Value;
                }

                foreach (string key in CultureOptions)
                {
                    string translation;
                    if (localized.Translations.TryGetValue(key, out translation) && translation != null)
                    {
                        params_dictionary[key].Value = translation;
                    }
                    else
                    {
                        // Languages an item does not carry are written as NULL. On conflict, this
                        // clears existing translations in those columns.
                        params_dictionary[key].Value = DBNull.Value;
                    }
                }

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Verifies the DB is available and access has been successfully initialized.
        /// </summary>
        private void ThrowIfNoConnection()
        {
            // A connection that exists but is not open also fails this check.
            if (connection == null || connection.State != System.Data.ConnectionState.Open)
            {
                throw new Exception("The database connection is not open.");
            }
        }

        private static string EscapeForSqlQuery(string s)
        {
            // Wraps the text in single quotes and doubles any inner quote, so o'k becomes 'o''k'.
            return "'" + s.Replace("'", "''") + "'";
        }

        public List<string> CultureOptions { get; private set; }

        /// <summary>
        /// Every column of the table, languages or not; like SQLite, it ignores case.
        /// </summary>
        private readonly HashSet<string> columnNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Updates list of existing language codes in the DB that have a matching CultureInfo.
        /// </summary>
        private void RefreshCultureOptions()
        {
            ThrowIfNoConnection();

            // Only column names that match a culture name count as languages. This leaves out UID,
            // Note and SourceFile.
            List<string> cultureNames = GetSystemCultureNames();
            List<string> languages = new List<string>();

            // Get schema information as output of PRAGMA, rows where name = the language code
            var cmd = connection.CreateCommand();
            cmd.CommandText = "PRAGMA table_info(Translations);";

            using (SqliteDataReader query = cmd.ExecuteReader())
            {
                while (query.Read())
                {
                    // Copy the possible language options into this list of Strings
                    // Available options are limited to those with with a matching CultureInfo
                    string columnName = query["name"].ToString();
                    columnNames.Add(columnName);
                    if (cultureNames.Contains(columnName))
                    {
                        languages.Add(columnName);
                    }
                }
            }
            CultureOptions = languages;
        }

        /// <summary>
        /// Gets names of all current cultures (not necessarily all that the host machine is capable of running).
        /// </summary>
        private List<string> GetSystemCultureNames()
        {
            List<string> list = new List<string>();
            // AllCultures includes neutral cultures such as "fr", so neutral columns qualify as
            // languages.
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                list.Add(culture.Name);
            }
            return list;
        }
    }
}
