/*
 * At startup, reads the database path from the TranslationDatabase app setting. If no file exists
 * there, it creates one and seeds four English and French strings tagged with MainWindow.xaml. It
 * then loads the translation styles and shows the main window. Text builds each seeded entry.
 */
using System.Configuration;
using System.IO;
using System.Windows;
using WpfTranslationLibrary;

namespace Example
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            string path = ConfigurationManager.AppSettings["TranslationDatabase"];
            // Seeding runs only when the file is missing, so later starts keep the existing
            // database and any edits made to it.
            if (!File.Exists(path))
            {
                new TranslationDataAccess(path, true).PopulateTable(new[]
                {
                    Text("MainWindow.Heading", "Choose a language", "Choisissez une langue"),
                    Text("MainWindow.Greeting", "Hello, {0}!", "Bonjour, {0} !"),
                    Text("Fruit.Apple", "Apple", "Pomme"),
                    Text("Fruit.Pear", "Pear", "Poire"),
                }, "MainWindow.xaml");
            }

            TranslationStyles.LoadStyle(this);
            new MainWindow().Show();
        }

        /// <summary>
        /// Keys each translation by culture name, e.g. "en-US" and "fr-FR".
        /// </summary>
        private static LocalizedString Text(string uid, string english, string french)
        {
            var text = new LocalizedString { UID = uid };
            text.Translations.Add("en-US", english);
            text.Translations.Add("fr-FR", french);
            return text;
        }
    }
}
