using System;
using System.Collections.Generic;

namespace WpfTranslationLibrary
{
    public class LocalizedString
    {
        /// <summary>
        /// UID defaults to "None" and Translations is never null on a new instance.
        /// </summary>
        public LocalizedString()
        {
            UID = "None";
            // Language codes ignore case, as the table's column names do.
            Translations = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
        public string UID { get; set; }
        public string Note { get; set; }
        public Dictionary<string, string> Translations { get; set; }
    }
}
