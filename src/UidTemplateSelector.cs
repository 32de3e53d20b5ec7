/*
 * Gives items a template of one TextBlock whose Uid is bound to the member path passed in, so each
 * item carries its own string id; only Uid is bound.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WpfTranslationLibrary
{
    public class UidTemplateSelector : DataTemplateSelector
    {
        string _uidMemberPath;
        DataTemplate _clrNodeContentTemplate;

        public UidTemplateSelector(string uidMemberPath)
        {
            _uidMemberPath = uidMemberPath;
        }
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item, or a container that is not a FrameworkElement, gets null, which leaves
            // WPF's default template.
            if (container is FrameworkElement && item != null)
            {
                // Built on first use and sealed so every item can share it, then reused for the
                // selector's lifetime.
                if (_clrNodeContentTemplate == null)
                {
                    _clrNodeContentTemplate = new DataTemplate();

                    var contentFactory = new FrameworkElementFactory(typeof(TextBlock));
                    contentFactory.SetBinding(FrameworkElement.UidProperty, new Binding { Path = new PropertyPath(_uidMemberPath) });

                    _clrNodeContentTemplate.VisualTree = contentFactory;
                    _clrNodeContentTemplate.Seal();
                }

                return _clrNodeContentTemplate;
            }
            return null;
        }
    }
}
