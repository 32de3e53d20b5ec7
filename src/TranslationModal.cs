/*
 * Modal dialog base that takes its style from the TranslationModalStyle resource when constructed.
 */
using System.Windows;
using UnifiedUI.Controls;

namespace WpfTranslationLibrary
{
    public class TranslationModal : UUIModal
    {
        public TranslationModal() : base()
        {
            this.Style = (Style)this.FindResource("TranslationModalStyle");
        }
    }
}
