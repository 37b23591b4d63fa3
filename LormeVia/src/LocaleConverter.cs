/*
 * Binding converter that looks up the bound value, as text, as a key among LocaleMgr strings; as a
 * markup extension it supplies itself as the converter.
 */
using System;
using System.Windows.Markup;
using System.Windows.Data;
using System.Globalization;

namespace LormeVia
{
    public class LocaleConverter : MarkupExtension, IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string appName = parameter as string;
            // An empty or non-string converter parameter falls back to the shared
            // LocaleMgr.AppName.
            if (String.IsNullOrEmpty(appName))
            {
                appName = LocaleMgr.AppName;
            }
            return LocaleMgr.Instance.LookupString(System.Convert.ToString(value), appName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only source-to-target binding is supported.
            throw new NotSupportedException();
        }

        #endregion

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
