/*
 * Code-behind for the translation resource dictionary, supplying hot keys, Ctrl-click editing of
 * translated strings, and combo box item template selectors that follow UidMemberPath. The state
 * these handlers act on lives in the dictionary's translationViewModel resource, which is fetched
 * once and cached. LoadStyle merges the dictionary into an application's resources. Editing goes
 * through EditTranslation, which reads, shows and saves one string through the view model.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace WpfTranslationLibrary
{
    public partial class TranslationStyles : ResourceDictionary
    {
        TranslationViewModel tvm;
        /// <summary>
        /// Looked up in this dictionary on first access and cached; while the key is missing the
        /// indexer gives null, so the lookup is tried again on the next access.
        /// </summary>
        private TranslationViewModel TranslationViewModel
        {
            get
            {
                if (tvm == null)
                {
                    tvm = (TranslationViewModel)this["translationViewModel"];
                }
                return tvm;
            }
        }

        /// <summary>
        /// Apply the translation styles to the given application.
        /// </summary>
        /// <param name="app"></param>
        public static void LoadStyle(System.Windows.Application app)
        {
            // Each call loads a new instance from this assembly's compiled XAML and merges it, so
            // calling it twice merges the dictionary twice.
            Uri uri = new Uri("/WpfTranslationLibrary;component/TranslationStyles.xaml", UriKind.Relative);
            ResourceDictionary resources = (ResourceDictionary)Application.LoadComponent(uri);                        
            resources.Source = uri;
            app.Resources.MergedDictionaries.Add(resources);            
        }

        #region Hot Key events

        /// <summary>
        /// Hot keys act only while HotKeysEnabled: F2 resets the language, F3 toggles English and
        /// F4 toggles resource strings. The event is never marked handled, so the key still reaches
        /// its target.
        /// </summary>
        protected void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (this.TranslationViewModel.HotKeysEnabled)
            {
                if (e.Key == Key.F2)
                {
                    this.TranslationViewModel.ResetLanguage();
                }
                else if (e.Key == Key.F3)
                {
                    this.TranslationViewModel.ToggleEnglish();
                }
                else if (e.Key == Key.F4)
                {
                    this.TranslationViewModel.ToggleResourceStrings();
                }
            }
        }

        #endregion

        #region Edit Translation events

        protected void UIElement_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.TranslationViewModel.EditTranslationsEnabled)
            {
                // Only the left Ctrl key counts; holding right Ctrl alone does not start editing.
                KeyStates state = Keyboard.GetKeyStates(Key.LeftCtrl);

                if (state.HasFlag(KeyStates.Down))
                {
                    FrameworkElement frameworkElement = sender as FrameworkElement;
                    if (frameworkElement != null)
                    {
                        // For an items control, each item that is itself a UIElement is hit-tested
                        // in order, and the first one hit is edited.
                        ItemsControl control = sender as ItemsControl;
                        if (control != null)
                        {
                            HitTestResult hit = null;
                            foreach (object item in control.Items)
                            {
                                System.Windows.UIElement uiObj = item as System.Windows.UIElement;
                                if (uiObj != null)
                                {
                                    // The click point is taken relative to the item before hit
                                    // testing it.
                                    Point point = e.GetPosition(uiObj);
                                    hit = VisualTreeHelper.HitTest(uiObj, point);
                                    if (hit != null)
                                    {
                                        // Handling the preview event keeps the click from also
                                        // acting as a normal click.
                                        e.Handled = true;
                                        this.EditTranslation((FrameworkElement)uiObj);
                                        break;
                                    }
                                }
                            }
                            // When no element item was hit, or the items are data objects, or
                            // there are none, the control itself is edited.
                            if (hit == null)
                            {
                                e.Handled = true;
                                this.EditTranslation(frameworkElement);
                            }
                        }
                        else
                        {
                            // Any other element is edited only when it has a Uid; otherwise the
                            // click goes on as usual.
                            if (!string.IsNullOrEmpty(frameworkElement.Uid))
                            {
                                e.Handled = true;
                                this.EditTranslation(frameworkElement);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prefills the dialog with the current-language text and note, the en-US text, and the
        /// current UI culture name as Language, e.g. "de-DE".
        /// </summary>
        private void EditTranslation(FrameworkElement sender)
        {
            Debug.WriteLine("Edit Requested for: " + sender.ToString());

            string uid = sender.Uid;
            if (string.IsNullOrEmpty(uid))
            {
                // Reached when the clicked items control, or its hit item, has no Uid.
                MessageBox.Show("That UI string value is not translated;  it is hard coded.");
                return;                
            }

            string note;
            string stringValue = this.TranslationViewModel.GetStringEx(uid, out note);

            EditTranslationViewModel objectToEdit = new EditTranslationViewModel()
            {
                Uid = uid,
                Note = note,
                English = this.TranslationViewModel.GetString(uid, "en-US", true),
                Language = System.Threading.Thread.CurrentThread.CurrentUICulture.Name,
                Translation = stringValue,
                NewValue = stringValue
            };

            EditTranslationDialog dialog = new EditTranslationDialog();
            dialog.DataContext = objectToEdit;
            // ShowDialog returns a nullable bool that holds a value once the modal dialog closes;
            // on true the new text is saved for that language and translations are refreshed.
            if (dialog.ShowDialog().Value)
            {
                this.TranslationViewModel.SetString(objectToEdit.Uid, objectToEdit.Language, objectToEdit.NewValue, objectToEdit.Note);
                this.TranslationViewModel.RefreshTranslations();
            }
        }

        #endregion

        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The descriptor reports changes to the attached property on this combo box instance.
            var uidMemberPathDescriptor = DependencyPropertyDescriptor.FromProperty(ComboBox.UidMemberPathProperty, typeof(System.Windows.Controls.ComboBox));
            uidMemberPathDescriptor.AddValueChanged(sender, OnUidMemberPathChanged);
            // Applying the current value now covers a path set before the box loaded.
            OnUidMemberPathChanged(sender, e);
        }

        private void ComboBox_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes what ComboBox_Loaded added, so an unloaded combo box is not kept referenced
            // and a reload does not add the handler twice.
            var uidMemberPathDescriptor = DependencyPropertyDescriptor.FromProperty(ComboBox.UidMemberPathProperty, typeof(System.Windows.Controls.ComboBox));
            uidMemberPathDescriptor.RemoveValueChanged(sender, OnUidMemberPathChanged);
        }

        private void OnUidMemberPathChanged(object sender, EventArgs e)
        {
            var comboBox = sender as System.Windows.Controls.ComboBox;
            if (comboBox != null)
            {
                string uidMemberPath = ComboBox.GetUidMemberPath(comboBox);

                if (uidMemberPath != null)
                {
                    comboBox.ItemTemplateSelector = new UidTemplateSelector(uidMemberPath);
                }
                else
                {
                    // A null path removes the selector only if it is a UidTemplateSelector,
                    // leaving any other selector alone; an empty path still counts as set.
                    if (comboBox.ItemTemplateSelector is UidTemplateSelector)
                    {
                        comboBox.ItemTemplateSelector = null;
                    }
                }
            }
        }
    }
}
