using System;
using System.Windows.Markup;
using System.Globalization;

namespace LormeVia
{
    // This class is used as a usefull Markup Extension to provide a list of CultureInfo names given the open
    // XmlDataProvider for a tmx file
    public class LocaleCulturesExtension : MarkupExtension
    {
        #region public members
        /// <summary>
        /// constructor
        /// </summary>
        public LocaleCulturesExtension()
        {
        }

        /// <summary>
        /// provide a list of CultureInfo objects given the IServiceProvider used by the MarkupExtension
        /// </summary>
        /// <param name="serviceProvider">IServiceProvider</param>
        /// <returns>a array of CultureInfo languages</returns>
        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            // The culture list is fetched once when the markup is loaded. Cultures added to
            // LocaleMgr afterwards do not appear until the element is loaded again.
            return LocaleMgr.Instance.GetCultures();
        }// end - ProvideValue()
        #endregion
    }// end - class LocaleCulturesExtension
}
