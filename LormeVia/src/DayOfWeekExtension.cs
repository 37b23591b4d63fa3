using System;
using System.Windows.Markup;
using System.Globalization;

namespace LormeVia
{
    [MarkupExtensionReturnType(typeof(string))]
    public class DayOfWeekExtension : MarkupExtension
    {
        /// <summary>
        /// constructor
        /// </summary>
        public DayOfWeekExtension()
        {
            // With no argument in markup, the extension shows Monday.
            DOW = DayOfWeek.Monday;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="dow">DayOfWeek</param>
        public DayOfWeekExtension(DayOfWeek dow)
        {
            DOW = dow;
        }

        /// <summary>
        /// static method to format a DayOfWeek value
        /// </summary>
        /// <param name="value">DayOfWeek to format</param>
        /// <returns>formatted DayOfWeek string</returns>
        public static string FormattedValue(DayOfWeek value)
        {
            try
            {
                // useUserOverride is false, so day names follow the culture's defaults and ignore
                // the user's regional settings. An unknown culture name throws, which the catch
                // below handles.
                DateTimeFormatInfo dateFormat = new CultureInfo(LocaleMgr.Instance.CultureName, false).DateTimeFormat;
                return dateFormat.GetDayName(value);
            }
            catch
            {
                // Falls back to the enum name, e.g. "Monday", so a bad culture name still gives
                // readable text.
                return value.ToString();
            }
        }// end - FormattedValue()
        #region public members
        /// <summary>
        /// provide the formatted day name to be displayed when used as a Markup Extension
        /// </summary>
        /// <param name="serviceProvider">IServiceProvider</param>
        /// <returns>formatted day name</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
		    try
            {
                DateTimeFormatInfo dateFormat = new CultureInfo(LocaleMgr.Instance.CultureName, false).DateTimeFormat;
                return dateFormat.GetDayName(this.DOW);
            }
            catch
            {
                return this.DOW.ToString();
            }
        }// end - ProvideValue()
        #endregion
        /// <summary>
        /// the day of the week to format
        /// </summary>
        public DayOfWeek DOW
        {
            get;
            set;
        }

    }
}
