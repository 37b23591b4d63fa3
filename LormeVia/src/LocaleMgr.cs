using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Windows.Data;
using System.Text;
using System.Globalization;
using System.Threading;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace LormeVia
{
    /// <summary>
    /// Process-wide holder of translation data: one XmlDataProvider per app name, each holding a
    /// tmx document, plus the current culture and the folders derived from it. The static path
    /// properties are cached once non-empty, so later changes to their inputs are not picked up.
    /// </summary>
    public class LocaleMgr
    {
        #region private variables
        // the singleton
        private static LocaleMgr _instance = null;

        private static string _commonLocaleFolder = String.Empty;
        private static string _commonLocaleAppFolder = String.Empty;
        private static string _commonLocaleAppFilePath = String.Empty;
        private static string _localeFolder = String.Empty;
        private static string _localeFile = String.Empty;
        private static string _localeFilePath = String.Empty;
        private string _commonLocaleAppCultureFolder = String.Empty;

        // Windows API calls
        [DllImport("Kernel32.dll", SetLastError = false, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern UInt32 FormatMessage(UInt32 dwFlags, IntPtr lpSource, UInt32 dwMessageId, UInt32 dwLanguageId, out IntPtr lpBuffer, UInt32 nSize, IntPtr pArguments);
        [DllImport("kernel32.dll")]
        private static extern IntPtr LocalFree(IntPtr hMem);
        [DllImport("kernel32.dll")]
        private static extern int GetUserGeoID(int geoId);
        [DllImport("kernel32.dll")]
        private static extern Int32 GetUserDefaultLCID();
        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private static extern int GetGeoInfo(int geoid, int geoType, StringBuilder lpGeoData, int cchData, int langid);
        [DllImport("kernel32.dll")]
        private static extern int GetLocaleInfo(uint Locale, uint LCType, [Out] StringBuilder lpLCData, int cchData);

        // API constants
        private const uint FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
        private const uint FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
        private const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
        private const int GEOCLASS_REGION = 14;
        private const int GEOCLASS_NATION = 16;
        private const int GEO_FRIENDLYNAME = 8;
        private const uint LOCALE_SYSTEM_DEFAULT = 0x00000400;
        private const uint LOCALE_SDECIMAL = 0x0000000E;

        private string _cultureName = String.Empty;
        private string _threeLetterCode = string.Empty;
        /// <summary>
        /// The prefix removed by TrimFilePrefix and LoadLocale: "file:" followed by a single
        /// backslash.
        /// </summary>
        private static string _filePrefix = "file:\\";
        #endregion

        /// <summary>
        /// static constructor
        /// </summary>
        static LocaleMgr()
        {
            // This is the provider key used whenever a call passes no app name. Changing it
            // redirects all such lookups and merges.
            AppName = "Default";
        }

        #region public members
        /// <summary>
        /// accesses the Locale folder under ObsaVio in the Common Program Files folder
        /// </summary>
        public static string CommonLocaleFolder
        {
            get
            {
                if (string.IsNullOrEmpty(_commonLocaleFolder))
                {
                    // On a 64-bit OS the x86 Common Program Files folder is used, so 32-bit and
                    // 64-bit processes resolve the same folder.
                    if (Environment.Is64BitOperatingSystem)
                    {
                        _commonLocaleFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), "ObsaVio", "Locale");
                    }
                    else
                    {
                        _commonLocaleFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "ObsaVio", "Locale");
                    }
                }
                return _commonLocaleFolder;
            }
            // A leading "file:\" marker is removed from assigned values. Null is not accepted,
            // because TrimFilePrefix calls StartsWith on it.
            set
            {
                _commonLocaleFolder = value;
                _commonLocaleFolder = TrimFilePrefix(_commonLocaleFolder);

            }
        }

        /// <summary>
        /// accesses the local app folder under ObsaVio in the Common Program Files folder
        /// </summary>
        public static string CommonLocaleAppFolder
        {
            get
            {
                // This stays empty while the "ProductName" app setting is missing, and is then
                // retried on every read.
                if (string.IsNullOrEmpty(_commonLocaleAppFolder))
                {
                    string appFolder = ConfigurationManager.AppSettings["ProductName"];
                    if (!string.IsNullOrEmpty(appFolder))
                    {
                        _commonLocaleAppFolder = Path.Combine(CommonLocaleFolder, appFolder);
                    }
                }
                return _commonLocaleAppFolder;
            }
            set
            {
                _commonLocaleAppFolder = value;
                _commonLocaleAppFolder = TrimFilePrefix(_commonLocaleAppFolder);
            }
        }

        /// <summary>
        /// accesses the local app translation file under ObsaVio in the Common Program Files folder
        /// </summary>
        public static string CommonLocaleAppFilePath
        {
            get
            {
                // Cached after the first successful build. Later changes to LocaleFile or
                // CommonLocaleAppFolder do not alter it unless this is reset to empty.
                if (string.IsNullOrEmpty(_commonLocaleAppFilePath))
                {
                    if (!string.IsNullOrEmpty(CommonLocaleAppFolder) && !string.IsNullOrEmpty(LocaleFile))
                    {
                        _commonLocaleAppFilePath = Path.Combine(CommonLocaleAppFolder, LocaleFile);
                        _commonLocaleAppFilePath = TrimFilePrefix(_commonLocaleAppFilePath);
                    }
                }
                return _commonLocaleAppFilePath;
            }
            set
            {
                _commonLocaleAppFilePath = value;
            }
        }

        /// <summary>
        /// accessor for the app locale directory that contains the culture folders
        /// </summary>
        public static string LocaleFolder
        {
            get
            {
                return _localeFolder;
            }
            set
            {
                _localeFolder = value;
                _localeFolder = TrimFilePrefix(_localeFolder);

            }
        }

        /// <summary>
        /// accessor for the top level tmx file
        /// </summary>
        public static string LocaleFile
        {
            get
            {
                return _localeFile;
            }
            set
            {
                _localeFile = value;
            }
        }

        /// <summary>
        /// accessor for the full path to the the top level tmx file
        /// </summary>
        public static string LocaleFilePath
        {
            get
            {
                // Same caching rule. GetPaths fills LocaleFolder and LocaleFile, so before the
                // singleton exists this is empty unless they were set by hand.
                if (string.IsNullOrEmpty(_localeFilePath))
                {
                    if (!string.IsNullOrEmpty(LocaleFolder) && !string.IsNullOrEmpty(LocaleFile))
                    {
                        _localeFilePath = Path.Combine(LocaleFolder, LocaleFile);
                        _localeFilePath = TrimFilePrefix(_localeFilePath);
                    }
                }
                return _localeFilePath;
            }
            set
            {
                _localeFilePath = value;
            }
        }

        /// <summary>
        /// singleton constructor
        /// </summary>
        public static LocaleMgr Instance 
        {
            get 
            {
                // Creates the singleton lazily with file-based defaults.
                if (_instance == null)
                    CreateLocalInstance();
                return _instance;
            }
        }

        /// <summary>
        /// Three Part CultureName
        /// </summary>
        public string CultureName 
        {
            get 
            {
                return this._cultureName;
            }
        }

        /// <summary>
        /// xx_XX.lproj formatted CultureName for the current Culture Folder
        /// </summary>
        public string CultureFolder
        {
            get
            {
                // Example: "pt-BR" becomes "pt_BR.lproj". This reads the singleton's culture, not
                // this object's.
                return string.Format("{0}.lproj", Instance._cultureName.Replace('-', '_'));
            }
        }

        /// <summary>
        /// Three Letter Code as in ENG, DEU
        /// </summary>
        public string ThreeLetterCode
        {
            get { return _threeLetterCode; }
            private set { _threeLetterCode = value; }
        }

        /// <summary>
        /// Culture specific Locale Directory
        /// </summary>
        public string LocaleDir
        {
            get;
            set;
        }

        /// <summary>
        /// accessor for the culture folder within the localeFolder
        /// </summary>
        public string LocaleCultureFolder
        {
            get
            {
                return LocaleDir;
            }
            set
            {
                LocaleDir = value;
            }
        }

        /// <summary>
        /// accesses the local app-culture folder under the common Lang folder for a 3 part culture name - xx-XX
        /// </summary>
        public string CommonLocaleAppCultureFolder
        {
            get
            {
                // Built only once while empty. The marker is stripped on every read, so values
                // given to the setter are trimmed too.
                if (string.IsNullOrEmpty(_commonLocaleAppCultureFolder))
                {
                    _commonLocaleAppCultureFolder = Path.Combine(CommonLocaleAppFolder, CultureFolder);
                }
                _commonLocaleAppCultureFolder = TrimFilePrefix(_commonLocaleAppCultureFolder);
                return _commonLocaleAppCultureFolder;
            }
            set
            {
                _commonLocaleAppCultureFolder = value;
            }
        }

        /// <summary>
        /// returns the FontFamily associated with the non-latin language Culture - or Arial 
        /// for latin character sets
        /// </summary>
        public FontFamily Font
        {
            get
            {
                try
                {
                    // The match is case-sensitive. GetCultureName keeps the caller's spelling for
                    // ja and ko, so "ja-jp" yields "ja_jp.lproj" and falls through to the default.
                    switch (Instance.CultureFolder)
                    {
                        case "zh_CN.lproj":
                            return new FontFamily("SimSun");
                        case "zh_TW.lproj":
                            return new FontFamily("MingLiU");
                        case "ja_JP.lproj":
                            return new FontFamily("MS UI Gothic");
                        case "ko_KR.lproj":
                            return new FontFamily("Gulim");
                    }
                }
                catch
                {
                }

                return new FontFamily("Arial");
            }// end - get
        }// end - Font

        /// <summary>
        /// Use the English Text if the requested culture does not exist in the Tmx
        /// </summary>
        public bool UseEnglishIfKeyNotFound
        {
            get;
            set;
        }

        /// <summary>
        /// the set of XmlDataProviders to search when looking up condition code strings
        /// </summary>
        public Dictionary<string, XmlDataProvider> Providers
        {
            get;
            private set;
        }

        /// <summary>
        /// returns whether the last call to LookupString actually found the key in the tmx file
        /// </summary>
        public bool IsLastKeyFound { get; set; }

        /// <summary>
        /// set to true if the initial localization content could not be loaded
        /// </summary>
        public bool InvalidLocalizationContent { get; protected set; }

        /// <summary>
        /// Static interface for the Native Client to indicate the path to the tmx file
        /// </summary>
        public static bool LoadLocale(string localeKey, string folderName, string fileName)
        {
            bool result = false;
            try
            {
                // the correct locale xml file for the native clients is in the 'common' folder and named fileName param
                string testLocaleFile = Path.Combine(CommonLocaleFolder, folderName, fileName);
                // Fallback order: the common folder under folderName first, then a Locale folder
                // beside the executable. localeKey becomes the provider key, so this content is
                // merged with anything loaded earlier under that key.
                if (!System.IO.File.Exists(testLocaleFile))
                {
                    // but for the nativeClient, the locale file may be at the location where the executable is
                    string executableDir = GetExecutableDirectory();
                    // The directory is used as a file-system path, so a leading "file:\" marker is
                    // removed.
                    if (executableDir.StartsWith(_filePrefix))
                    {
                        executableDir = executableDir.Substring(_filePrefix.Length);
                    }
                    testLocaleFile = Path.Combine(executableDir, "Locale", fileName);
                }
                // If neither file exists, the path still goes to AddLocalizationContent, which
                // then fails to parse it and returns false.
                result = AddLocaleFromXmlFile(testLocaleFile, localeKey);
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// initialize the localized string source that is wrapped by the LocaleMgr singleton
        /// </summary>
        /// <param name="tmxXml">a valid Locale xml string with a root element of /tmx</param>
        public static void CreateInstance(string tmxXml, string appName = null)
        {
            // If the singleton already exists, this only merges tmxXml into it. The culture and
            // paths are not recomputed.
            CreateLocalInstance(tmxXml, false, appName);
        }

        /// <summary>
        /// add another locale file to the Instance
        /// </summary>
        /// <param name="tmxXml"></param>
        /// <returns></returns>
        public static bool AddLocaleFromXmlString(string tmxXml, string appName = null)
        {

            return LocaleMgr.Instance.AddLocalizationContent(tmxXml, false, appName);
        }

        /// <summary>
        /// add another locale file to the Instance
        /// </summary>
        /// <param name="localeFilePath"></param>
        /// <returns></returns>
        public static bool AddLocaleFromXmlFile(string localeFilePath, string appName = null)
        {
            return LocaleMgr.Instance.AddLocalizationContent(localeFilePath, true, appName);
        }

        /// <summary>
        /// returns the current appName
        /// </summary>
        public static string AppName { get; set; }

        /// <summary>
        /// return the full path and filename to the executing assembly, taken from its CodeBase
        /// without the leading file marker
        /// </summary>
        /// <returns></returns>
        public static string GetExecutablePathName()
        {
            string result = Assembly.GetExecutingAssembly().CodeBase;
            string fileMarker = "file:///";
            if (result.StartsWith(fileMarker))
            {
                result = result.Substring(fileMarker.Length);
            }
            return result;
        }

        /// <summary>
        /// return the directory part of the path and filename to the running executable
        /// </summary>
        /// <returns></returns>
        public static string GetExecutableDirectory()
        {
            return Path.GetDirectoryName(LocaleMgr.GetExecutablePathName());
        }
        #region FriendlyCountryName
        /// <summary>
        /// Gets the current Geographical ID
        /// </summary>
        /// <returns>integer</returns>
        public static int GetUserGeoID()
        {
            return GetUserGeoID(GEOCLASS_NATION);
        }

        /// <summary>
        /// Gets a language friendly country name in the language/os country name
        /// </summary>
        /// <returns>string</returns>
        public static string GetFriendlyCountryName()
        {
            string result = String.Empty;
            try
            {
                int geoid = GetUserGeoID();
                int langid = GetUserDefaultLCID();
                StringBuilder text = new StringBuilder(100);
                // The return value is not checked. On failure the builder stays empty and an empty
                // string is returned.
                GetGeoInfo(geoid, GEO_FRIENDLYNAME, text, text.Capacity, langid);
                result = text.ToString().Trim();
            }
            catch
            {
            }
            return result;
        }// end- GetFriendlyCountryName()
        #endregion
        #region IsChinese
        /// <summary>
        /// Gets a bool indicating whether the culture is one of the three Chinese variants
        /// </summary>
        /// <returns>true or false</returns>
        public static bool IsChinese(CultureInfo culture)
        {
            bool result = false;
            // Only names with a part after "zh-" match; a bare "zh" does not. Any other culture
            // falls through to the user's geo id, so a non-Chinese UI culture can still return
            // true.
            if (culture.Name.ToLower().StartsWith("zh-"))
            {
                result = true;
            }
            else
            {
                int geoId = GetUserGeoID();
                switch (geoId)
                {
                    case 45:
                    case 104:
                    case 237:
                        result = true;
                        break;
                }
            }
            return result;
        }// end- IsChinese()
        #endregion
        #region GetCultureName
        /// <summary>
        /// Gets a culture name given a language name
        /// </summary>
        /// <returns>string</returns>
        public static string GetCultureName(string name)
        {
            string result = name;

            try
            {
                result = result.Replace('_', '-');
                // Appending "-" lets bare codes match ("de" becomes "de-"). PadRight(3) keeps
                // Substring from throwing on short input ("" becomes "-  ", which falls to en-US).
                // Only the language prefix is checked, so "de-AT" also becomes "de-DE".
                switch ((result + "-").PadRight(3).Substring(0, 3).ToLower())
                {
                    case "de-":
                        result = "de-DE";
                        break;
                    case "es-":
                        result = "es-ES";
                        break;
                    case "fr-":
                        result = "fr-FR";
                        break;
                    case "it-":
                        result = "it-IT";
                        break;
                    case "nb-":
                    case "nn-":
                        result = "nb-NO";
                        break;
                    case "nl-":
                        result = "nl-NL";
                        break;
                    case "pt-":
                        result = "pt-BR";
                        break;
                    case "sv-":
                        result = "sv-SE";
                        break;
                    // zh-TW, zh-HK and zh-MO map to zh-TW. Every other Chinese name, including
                    // "zh-Hant", maps to zh-CN.
                    case "zh-":
                        if (result.StartsWith("zh-TW", StringComparison.CurrentCultureIgnoreCase) || result.StartsWith("zh-HK", StringComparison.CurrentCultureIgnoreCase) || result.StartsWith("zh-MO", StringComparison.CurrentCultureIgnoreCase))
                            result = "zh-TW";
                        else
                            result = "zh-CN";
                        break;
                    // These languages are kept as given after '_' is turned into '-', with no case
                    // normalization.
                    case "cs-":
                    case "hu-":
                    case "ja-":
                    case "ko-":
                    case "pl-":
                    case "ru-":
                    case "tr-":
                        break;
                    // Any language not listed, including "en-GB", becomes en-US. A null name
                    // throws inside the try and null is returned.
                    default:
                        result = "en-US";
                        break;
                }
            }
            catch
            {
            }
            return result;
        }// end- GetCultureName()
        #endregion
        #region ConvertThreeLetterWindowsLanguageName
        /// <summary>
        /// Convert a language name into a 3 letter lower case abbreviation
        /// </summary>
        /// <returns>string</returns>
        public static string ConvertThreeLetterWindowsLanguageName(string name)
        {
            string result = "ENG";	// default
            try
            {
                // Recognized codes are returned unchanged; only CSY is rewritten.
                switch (name)
                {
                    case "CSY":
                        return "CZE";
                    case "CES":
                    case "CZE":
                    case "CHS":
                    case "CHT":
                    case "DEU":
                    case "DUT":
                    case "NLD":
                    case "ELL":
                    case "GRE":
                    case "ENG":
                    case "ESN":
                    case "FRA":
                    case "HUN":
                    case "ITA":
                    case "JPN":
                    case "KOR":
                    case "NOR":
                    case "PLK":
                    case "POL":
                    case "POR":
                    case "PBR":
                    case "RUS":
                    case "SWE":
                    case "TUR":
                    case "TRK":
                        return name;
                    default:
                        // Other codes fall back on their first two letters, for example "DES"
                        // becomes "DEU". A null or one-letter name throws here and the default
                        // "ENG" is returned.
                        switch (name.Substring(0, 2).ToLower())
                        {
                            case "de":
                                result = "DEU";
                                break;
                            case "es":
                                result = "ESN";
                                break;
                            case "fr":
                                result = "FRA";
                                break;
                            case "it":
                                result = "ITA";
                                break;
                            case "nl":
                                result = "NLD";
                                break;
                            case "no":
                                result = "NOR";
                                break;
                            case "pt":
                                result = "PTB";
                                break;
                            case "sv":
                                result = "SVE";
                                break;
                            case "zh":
                                result = "CHT";
                                break;
                        }
                        break;
                }
            }
            catch
            {
            }
            return result;
        }// end- ConvertThreeLetterWindowsLanguageName()
        #endregion

        #region GetErrorMessage
        /// <summary>
        /// wrapper:  Get an error message given an error code
        /// </summary>
        /// <returns>string</returns>
        public static string GetErrorMessage(int errorCode)
        {
            try
            {
                // GetExceptionForHR returns null for codes that are not failures (zero or
                // positive), so .Message throws and an empty string is returned.
                return System.Runtime.InteropServices.Marshal.GetExceptionForHR(errorCode).Message;
            }
            catch
            {
                return string.Empty;
            }            
        }// end- GetErrorMessage()
        /// <summary>
        /// wrapper:  Get an error message given an error code in the language of the given locale
        /// </summary>
        /// <returns>string</returns>
        public static string GetErrorMessage(int errorCode, string locale)
        {
            string text = "";
            try
            {
                IntPtr buffer = IntPtr.Zero;

                CultureInfo ci = new CultureInfo(locale);
                // IGNORE_INSERTS leaves "%1"-style placeholders in the text, since no arguments
                // are passed. ALLOCATE_BUFFER makes the system allocate the buffer, which has to
                // be released with LocalFree.
                if (FormatMessage(FORMAT_MESSAGE_FROM_SYSTEM | FORMAT_MESSAGE_ALLOCATE_BUFFER | FORMAT_MESSAGE_IGNORE_INSERTS,
                        IntPtr.Zero, (UInt32)errorCode, (UInt32)ci.LCID, out buffer, 0, IntPtr.Zero) == 0)
                {
                    // FormatMessage returns 0 when no message is found, for example in the
                    // requested language. The culture-neutral wrapper is used instead.
                    return GetErrorMessage(errorCode);
                }

                text = Marshal.PtrToStringUni(buffer);
                LocalFree(buffer);
            }
            catch
            {
            }
            // System messages end with a line break, and TrimEnd with null removes trailing
            // whitespace. An unknown locale name throws in the CultureInfo constructor and gives
            // "".
            return text.TrimEnd((char[])null);
        }// end- GetErrorMessage()
        #endregion

        /// <summary>
        /// sets the culture for the application
        /// </summary>
        /// <param name="name">this may be specified as any one of the following:
        /// 	en-us, en_us
        /// 	EN-US, EN_US
        /// </param>
        public void SetCulture(string name)
        {
            // Changes only the current thread's culture and UI culture. A name that normalizes to
            // the current culture does nothing, not even the thread update.
            SetLocaleInfo(name, true);
        }
        /// <summary>
        /// lookup a string in the tmx file given a tuid key
        /// </summary>
        /// <param name="tuid">string key</param>
        /// <returns>string</returns>
        public string LookupString(string tuid, string appName = null)
        {
           // Uses the stored culture, which GetCultureName has already normalized.
           return LookupString(tuid, _cultureName, appName);
        }

        /// <summary>
        /// lookup a string in the tmx file given a tuid key
        /// </summary>
        /// <param name="tuid">string key</param>
        /// <returns>string</returns>
        public string LookupString(string tuid, string locale, string appName = null)
        {
            string result = tuid;

            // sanity check
            if (String.IsNullOrEmpty(appName))
            {
                appName = LocaleMgr.AppName;
            }

            try
            {
                XmlDataProvider tmxProvider = null;
                if (LocaleMgr.Instance.Providers.ContainsKey(appName))
                {
                    tmxProvider = LocaleMgr.Instance.Providers[appName];
                }
                // IsLastKeyFound is left unchanged on this path.
                if (tmxProvider == null)
                {
                    // we didn't find a locale file, so just provide the tuid back and hope the carpenter likes it
                    // also we don't set anything for this instance as if we did then we'd set all get attempts to
                    // return the tuid forever, which is bad news
                    return tuid;
                }

                // set up the Xpath command string
                string xpath = String.Format("/tmx/body/tu[@tuid={0}]/tuv[@xml:lang={1}]/seg", XPathLiteral(tuid), XPathLiteral(locale.ToUpper()));

                // execute the Xpath query
                XPathNavigator tmxNav = tmxProvider.Document.CreateNavigator();
                // The locale is upper-cased, so xml:lang values in the tmx must be stored
                // upper-case with a hyphen, as "DE-DE". XPathLiteral keeps quotes in a tuid from
                // breaking the query.
                XPathExpression expr = tmxNav.Compile(xpath);
                XmlNamespaceManager nsman = new XmlNamespaceManager(tmxNav.NameTable);
                nsman.AddNamespace("xml", "http://www.w3.org/XML/1998/namespace");
                // Binds the xml prefix used by xml:lang in the compiled expression.
                expr.SetContext(nsman);
                // Every body element of a merged document is searched, and the first match in
                // document order wins. Content loaded earlier under the same app name therefore
                // takes precedence for a duplicate tuid.
                XPathNavigator resultNav = tmxNav.SelectSingleNode(expr);

                // record state in the singleton indicating whether the key was found or not
                IsLastKeyFound = (resultNav == null ? false : true);
                // Any completed query clears the flag that was set when the initial content failed
                // to load.
                InvalidLocalizationContent = false;

                // pull the string out of the node
                if (IsLastKeyFound)
                {
                    result = resultNav.Value;
                }
                else if (UseEnglishIfKeyNotFound)
                {
                    // if the requested value could not be found for the requested culture and the client requested the
                    // english string if the requested was not found then search for the english string for the requested id
                    xpath = String.Format("/tmx/body/tu[@tuid={0}]/tuv[@xml:lang={1}]/seg", XPathLiteral(tuid), XPathLiteral("EN-US"));

                    // execute the Xpath query
                    expr = tmxNav.Compile(xpath);
                    expr.SetContext(nsman);
                    // When the English entry is also missing, the flag stays false and the tuid
                    // itself is returned.
                    resultNav = tmxNav.SelectSingleNode(expr);

                    // record state in the singleton indicating whether the key was found or not
                    IsLastKeyFound = (resultNav == null ? false : true);

                    // pull the string out of the node
                    if (IsLastKeyFound)
                    {
                        result = resultNav.Value;
                    }
                }

                // adjust the result as necessary
                if (!string.IsNullOrEmpty(result))
                {
                    // This also runs on the tuid when nothing was found. An empty segment skips it
                    // and "" is returned. Any exception, for example from a null locale, returns
                    // the tuid or the text found before the failure.
                    result = AdjustString(result);
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Get the list of cultures from the data source
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public CultureInfo[] GetCultures(XmlDataProvider provider = null)
        {
            List<CultureInfo> cultures = new List<CultureInfo>();
            try
            {
                // try to get cultures from the locale
                if (provider == null)
                {
                    // Throws when no content is registered under AppName, and the catch turns that
                    // into an empty array.
                    provider = Instance.Providers[AppName];
                }
                // Only the first tu element is inspected; its tuv languages are taken as the full
                // list.
                XmlNode tu = provider.Document.SelectSingleNode("/tmx/body/tu");
                if (tu != null)
                {
                    List<string> supportedTmxLcids = new List<string>();
                    foreach (XmlNode tuv in tu.SelectNodes("tuv"))
                    {
                        // A tuv without xml:lang throws here, and the whole result is empty
                        // because nothing has been added yet.
                        supportedTmxLcids.Add(tuv.Attributes["xml:lang"].Value.Replace('_', '-'));
                    }
                    supportedTmxLcids.Sort(StringComparer.OrdinalIgnoreCase);
                    foreach (string lcId in supportedTmxLcids)
                    {
                        try
                        {
                            // Names that CultureInfo rejects are skipped one by one.
                            CultureInfo ci = new CultureInfo(lcId);
                            cultures.Add(ci);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            return cultures.ToArray();
        }
        #endregion

        #region private members
        /// <summary>
        /// create the singleton
        /// </summary>
        private static void CreateLocalInstance(string xmlSource = null, bool isFilePath = true, string appName = null)
        {
            if (_instance != null)
            {
                // the singleton exists already: add the given content to it
                _instance.AddLocalizationContent(xmlSource, isFilePath, appName);
                return;
            }

            if (string.IsNullOrEmpty(appName))
            {
                appName = LocaleMgr.AppName;
            }

            try
            {
                // this only executes if the _instance == null, just to be safe
                _instance = new LocaleMgr();

                // initialize the provider dictionary
                _instance.Providers = new Dictionary<string, XmlDataProvider>();

                // get the paths for the tmx file
                _instance.GetPaths();

                // now set the locale info - which is necessary to find the culture specific directory for the tmx file
                _instance.SetLocaleInfo(CultureInfo.CurrentUICulture.Name, false);
                // English fallback is on by default.
                _instance.UseEnglishIfKeyNotFound = true;

                // set up access to the Xml file 
                if (string.IsNullOrEmpty(xmlSource))
                {
                    // With no source given, the configured file is used only if it exists.
                    // Otherwise xmlSource stays empty, loading fails and
                    // InvalidLocalizationContent becomes true.
                    if (!string.IsNullOrEmpty(LocaleMgr.LocaleFilePath))
                    {
                        if (System.IO.File.Exists(LocaleMgr.LocaleFilePath))
                        {
                            xmlSource = LocaleMgr.LocaleFilePath;
                        }
                    }
                }
                bool success = _instance.AddLocalizationContent(xmlSource, isFilePath, appName);
                _instance.InvalidLocalizationContent = !success;
            }
            catch
            {
            }
        }// end- CreateLocalInstance()

        /// <summary>
        /// add some xml content to the singleton's XmlDataProviders list to be searched
        /// </summary>
        /// <param name="xmlSource">the xml to be parsed into the singleton's data structures</param>
        /// <param name="isFilePath">indicates whether the xml is a file path</param>
        /// <returns>true or false indicating success</returns>
        private bool AddLocalizationContent(string xmlSource, bool isFilePath, string appName)
        {
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(xmlSource))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(appName))
                {
                    appName = LocaleMgr.AppName;
                }
                XmlDataProvider provider;
                // There is one provider per app name. It is created with an empty document the
                // first time the name is seen, and it stays registered even when loading into it
                // fails.
                if (Providers.ContainsKey(appName))
                {
                    provider = Providers[appName];
                }
                else
                {
                    provider = new XmlDataProvider();
                    provider.Document = new XmlDocument();
                    Providers.Add(appName, provider);
                }
                // An empty document takes the new content as is. A failed first load leaves it
                // empty, so the next call loads directly again.
                if (provider.Document.DocumentElement == null)
                {
                    // this is the first set of locale data, or we can replace the existing Current Culture Document, so load it directly
                    LoadXML(provider.Document, xmlSource, isFilePath);
                }
                else
                {
                    XmlDocument additionalDoc = new XmlDocument();
                    // If this load throws, the method returns false and the existing document is
                    // unchanged.
                    LoadXML(additionalDoc, xmlSource, isFilePath);
                    // Each child of the new root (for example its header and body) is appended
                    // under the existing root, so the document can hold several body elements.
                    // Nodes that fail to import are skipped, and the call still returns true.
                    foreach (XmlNode node in additionalDoc.DocumentElement.ChildNodes)
                    {
                        try
                        {
                            XmlNode importedNode = provider.Document.ImportNode(node, true);
                            provider.Document.DocumentElement.AppendChild(importedNode);
                        }
                        catch
                        {
                        }
                    }
                }
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }// end - AddLocalizationContent()

        /// <summary>
        /// load the xml into the document
        /// </summary>
        private void LoadXML(XmlDocument xmlDocument, string xmlSource, bool isFilePath)
        {
            // A path that does not exist is handed to LoadXml as xml text. That throws, so callers
            // report failure instead of loading nothing.
            if (isFilePath && File.Exists(xmlSource))
            {
                xmlDocument.Load(xmlSource);
            }
            else
            {
                xmlDocument.LoadXml(xmlSource);
            }
        }// end - LoadXML()

        /// <summary>
        /// set the locale folder and file - unless some code has set the values using the methods within this class to set
        /// the values
        /// </summary>
        private void GetPaths()
        {
            try
            {
                // default the locale folder to the Locale folder beside the executable
                if (string.IsNullOrEmpty(LocaleFolder))
                {
                    // Defaults apply only when unset, so values assigned before the singleton is
                    // created take precedence.
                    LocaleFolder = Path.Combine(GetExecutableDirectory(), "Locale");
                }
                // the locale file name comes from the "Locale" app setting of the .config
                if (string.IsNullOrEmpty(LocaleFile))
                {
                    // This is empty when the "Locale" setting is missing, and LocaleFilePath then
                    // stays empty.
                    LocaleFile = ConfigurationManager.AppSettings["Locale"];
                }
            }
            catch
            {
            }
        }// end - GetPaths()
        /// <summary>
        /// set the member variables that indicate the current culture
        /// </summary>
        /// <param name="name">culture as a string</param>
        private void SetLocaleInfo(string name, bool changeThreadCulture = false)
        {
            // validate the name, and make sure it's different form the _cultureName
            string lName = GetCultureName(name);
            // Exact, case-sensitive comparison of normalized names. An equal name returns before
            // the thread culture or any folder is touched.
            if (string.Compare(lName, _cultureName) == 0)
                return;

            // store the _cultureName
            _cultureName = lName;

            try
            {
                if (changeThreadCulture)
                {
                    // set the thread's culture - so that the framework DateTime, DayOfWeek extensions Tostring gets the correct culture
                    System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(lName);
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(lName);
                }

                // finish up the instance properties - initially set some instance fields related to the Current Culture for this app
                LocaleDir = System.IO.Path.Combine(LocaleFolder, CultureFolder);

                // gather the Common Locale Application culture folder - things like Htmls tmx files live here
                CommonLocaleAppCultureFolder = Path.Combine(CommonLocaleAppFolder, CultureFolder);

                // new up a three letter code for this CultureInfo
                ThreeLetterCode = ConvertThreeLetterWindowsLanguageName(CultureInfo.CurrentUICulture.ThreeLetterWindowsLanguageName);

            }
            catch
            {
            }
        }// end - SetLocaleInfo()
        /// <summary>
        /// Adjust strings for things like XML compatability issues - like new lines,
        /// and string format parameters
        /// </summary>
        /// <param name="stringToAdjust"></param>
        /// <returns></returns>
        private static string AdjustString(string stringToAdjust)
        {
            string result = stringToAdjust;
            try
            {
                // replace this string with a new line
                if (stringToAdjust.Contains("\\n"))
                {
                    // "\\n" here is the two characters backslash and n, as stored in the tmx.
                    result = stringToAdjust.Replace("\\n", Environment.NewLine);
                }

                // replace this string with a new line
                if (stringToAdjust.Contains("/n"))
                {
                    // Works on result so both replacements apply; the Contains check still uses
                    // the original text.
                    result = result.Replace("/n", Environment.NewLine);
                }

                // replace '%1$@' type strings
                result = result.Replace("%1$@", "{0}");
                result = result.Replace("%2$@", "{1}");
                result = result.Replace("%3$@", "{2}");
                result = result.Replace("%4$@", "{3}");
                result = result.Replace("%5$@", "{4}");
                result = result.Replace("%6$@", "{5}");
                result = result.Replace("%7$@", "{6}");
                result = result.Replace("%8$@", "{7}");
                result = result.Replace("%9$@", "{8}");
            }
            catch
            {
            }
            // Trailing whitespace is trimmed, including a newline produced from a trailing "\n".
            return result.TrimEnd((char[])null);
        }

        private static string TrimFilePrefix(string path)
        {
            if (path.StartsWith(_filePrefix))
            {
                path = path.Substring(_filePrefix.Length);
            }
            return path;
        }

        /// <summary>
        /// quote a value as an XPath string literal
        /// </summary>
        private static string XPathLiteral(string value)
        {
            // Null becomes the empty literal.
            if (value == null)
                return "''";
            // XPath 1.0 literals have no escape character, so the value is wrapped in whichever
            // quote it does not contain.
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            // When both quote kinds occur, the value is split on apostrophes and rejoined with
            // concat, so a'b"c becomes concat('a',"'",'b"c').
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        #endregion// end - private members
    }// end - class LocaleMgr
}
