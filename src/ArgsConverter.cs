using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace WpfTranslationLibrary
{
    /// <summary>
    /// Convert abitrary multiple bindings into an object array.
    /// <para>
    /// This is especially useful for designing a property that can 
    /// be set via some complex binding syntax.  For example 
    /// the use of a converter that always returns null or DoNothing 
    /// can define a property with arbitray binding syntax since the 
    /// converter can ignore the value of the binding.  Instead a 
    /// multi value converter can be used but with no secondary 
    /// dependencies and the property does not need to be of a 
    /// specific type.
    /// </para>
    /// </summary>
    public class ArgsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any target that can hold an object[] (object, object[], ...) receives the values; any
            // other target type gets DoNothing, so the bound property keeps its current value.
            if (targetType.IsAssignableFrom(typeof(object[])))
            {
                // ToArray returns a fresh array, so the caller never holds the array the binding
                // engine passed in.
                return values.ToArray();
            }

            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One DoNothing per target leaves every source binding unchanged, making the binding
            // effectively one way.
            List<object> list = new List<object>();
            for (int i = 0; i < targetTypes.Length; i++)
            {
                list.Add(Binding.DoNothing);
            }
            return list.ToArray();
        }
    }
}
