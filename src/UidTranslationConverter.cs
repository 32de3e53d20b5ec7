/*
 * Turns a multi-binding into display text: values[0] is a culture name, values[1] a string id, and
 * an optional object[] in values[2] holds format arguments. The provider fetches the text, and
 * string.Format fills it in using that culture. ConvertBack sends nothing back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Data;

namespace WpfTranslationLibrary
{
    public class UidTranslationConverter : IMultiValueConverter
    {
        private readonly ITranslationStringProvider provider;
        
        public UidTranslationConverter() : this(new TranslationStringSqliteProvider())
        {
        }

        /// <summary>
        /// Shared empty array, used when no arguments are bound.
        /// </summary>
        private object[] emptyArgs = new object[0];
        public UidTranslationConverter(ITranslationStringProvider provider)
        {       
            this.provider = provider;
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object[] args = emptyArgs;

            // With fewer than three values, or a third value that is not an object[], no format
            // arguments are used.
            if (values.Length >= 3)
            {
                object[] formatArgs = values[2] as object[];
                if (formatArgs != null)
                {
                    args = formatArgs;
                }
            }

            return Lookup(values[1] as string, values[0] as string, args);
        }

        private object Lookup(string id, string lang, params object[] args)
        {
            // An empty or null language shows the raw id.
            if (string.IsNullOrEmpty(lang))
            {
                return id;
            }

            if (!string.IsNullOrEmpty(id))
            {
                CultureInfo culture = lang == null ? Thread.CurrentThread.CurrentUICulture : CultureInfo.GetCultureInfo(lang);
                string text = provider.GetString(id, culture.Name);

                // With no stored text, the id itself is shown.
                if (text == null)
                {
                    return id;
                }

                if (args == null || args.Length == 0)
                {
                    return text;
                }
                // Example: text "{0} files" with args {3} in "de-DE" gives "3 files"; the culture
                // governs number and date formatting.
                return string.Format(culture, text, args);
            }

            // A language paired with an empty or null id leaves the target unchanged.
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            List<object> list = new List<object>();
            for (int i = 0; i < targetTypes.Length; i++)
            {
                list.Add(Binding.DoNothing);
            }
            return list.ToArray();
        }
    }
}
