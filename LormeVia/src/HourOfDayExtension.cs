using System;
using System.Windows.Markup;
using System.Globalization;

namespace LormeVia
{
    [MarkupExtensionReturnType(typeof(string))]
    public class HourOfDayExtension : MarkupExtension
    {
        /// <summary>
        /// constructor
        /// </summary>
        public HourOfDayExtension()
        {
            // With no arguments in markup, the time shown is 9:00.
            Minute = 0;
            Hour = 9;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="hour">hour</param>
        public HourOfDayExtension(int hour)
        {
            Minute = 0;
            Hour = hour;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="hour">hour</param>
        /// <param name="minute">minute</param>
        public HourOfDayExtension(int hour, int minute)
        {
            Minute = minute;
            Hour = hour;
        }

        /// <summary>
        /// static method to format a hour value
        /// </summary>
        /// <param name="value">hour value to format</param>
        /// <returns>formatted hour string</returns>
        public static string FormattedValue(int value)
        {
            try
            {
                DateTimeFormatInfo dateFormat = new CultureInfo(LocaleMgr.Instance.CultureName, false).DateTimeFormat;
                DateTime now = DateTime.Now;
                // Today's date only carries the hour. A value outside 0–23 throws, and the catch
                // returns the bare number. "t" is the short time pattern: 9 gives "9:00 AM" under
                // en-US and "09:00" under de-DE.
                DateTime dt = new DateTime(now.Year, now.Month, now.Day, value, 0, 0);
                return dt.ToString("t", dateFormat);
            }
            catch
            {
                return value.ToString();
            }
        }// end - FormattedValue()
        #region public members
        /// <summary>
        /// provide the formatted time value to be displayed when used as a Markup Extension
        /// </summary>
        /// <param name="serviceProvider">IServiceProvider</param>
        /// <returns>formatted time value</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
		    try
            {
                DateTimeFormatInfo dateFormat = new CultureInfo(LocaleMgr.Instance.CultureName, false).DateTimeFormat;
                DateTime now = DateTime.Now;
                // An hour outside 0–23 or a minute outside 0–59 throws here and falls through to
                // the catch.
                DateTime dt = new DateTime(now.Year, now.Month, now.Day, this.Hour, this.Minute, 0);
                return dt.ToString("t", dateFormat);
            }
            catch
            {
                // The fallback shows only the hour as a number, so any minute is dropped.
                return this.Hour.ToString();
            }
        }// end - ProvideValue()
        #endregion
        /// <summary>
        /// the hour to format
        /// </summary>
        public int Hour
        {
            get;
            set;
        }

        public int Minute
        {
            get;
            set;

        }
    }
}
