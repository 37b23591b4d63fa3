using System;
using System.Windows.Markup;
using System.ComponentModel;
using System.Windows;

namespace LormeVia
{
    [MarkupExtensionReturnType(typeof(string))]
    public class LocaleExtension : MarkupExtension
    {
        #region public members
        /// <summary>
        /// constructor
        /// </summary>
        public LocaleExtension()
        {
            // The default constructor leaves the key empty. It is expected to be set through the
            // tuid property in markup.
            tuid = String.Empty;
            // Unless set, strings come from the application named by LocaleMgr.AppName.
            AppName = LocaleMgr.AppName;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="id">Id of string to fetch</param>
        public LocaleExtension(string id)
        {
            tuid = id;
            AppName = LocaleMgr.AppName;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="id">Id of string to fetch</param>
        /// <param name="appName">Application Name</param>
        public LocaleExtension(string id, string appName)
        {
            tuid = id;
            AppName = appName;
        }

        /// <summary>
        /// looks up and returns a locale string given the IserviceProvider passed to the function
        /// </summary>
        /// <param name="serviceProvider">IserviceProvider</param>
        /// <returns>string</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
          // Reads the default of IsInDesignModeProperty, which is true only inside a designer.
          // There the key itself is shown, so no LocaleMgr lookup runs at design time.
          if (((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue))
          {
            if (!String.IsNullOrEmpty(this.tuid))
            {
              return tuid;
            }
            // Visible placeholder so an extension left without a key stands out in the designer.
            return "{missing tuid}";
          }

            string result = LocaleMgr.Instance.LookupString(tuid, AppName);

            if (ReplacePercent)
            {
                // Applied after the lookup, so stored text such as "50%%" displays as "50%".
                return result.Replace("%%", "%");
            }

            return result;
        }// end - ProvideValue()
        /// <summary>
        /// when true, each "%%" in the looked up string is rendered as a single "%"
        /// </summary>
        public bool ReplacePercent
        {
            get;
            set;
        }

        /// <summary>
        /// The Locale Key that is to be converted to a string
        /// </summary>
        public string tuid
        {
            get;
            set;
        }
        /// <summary>
        /// The application whose locale content is searched for the key
        /// </summary>
        public string AppName
        {
            get;
            set;
        }
        #endregion
    }// end - class LocaleExtension
}
