/*
 * Drives the product registration page. It collects first name, last name and email, and lets the
 * register command run only when both names are present and the email passes a simple format
 * check. It then sends these details, plus serial number, OS version and region, as a query string
 * to a registration web service. The service's XML reply decides the page text and whether
 * registering stays possible; on "success", the device's unique ID is also recorded under a
 * registry key supplied as the command parameter. Lack of a network and exceptions are reported
 * through the application's error dialog.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using MVVM;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceViewModel
{
    public class DASRegistrationViewModel : DeviceCapabilityBase
    {
        #region CONSTUCTORS
        public DASRegistrationViewModel(IDeviceViewModel model) : base(model)
        {
            // PerferredLanguage is fixed to en-US here and only feeds the lang parameter of the
            // query. OptIn starts true, so optin=1 is sent unless it is changed.
            this.PerferredLanguage = new CultureInfo("en-US");
            this.InformationText = LormeVia.LocaleMgr.Instance.LookupString("REGISTER_DRIVE_inf", "Default");
            this.OptIn = true;
            this.CanRegister = true;
        }
        #endregion //CONSTUCTORS

        #region INTERFACE IDeviceCapability
        /// <summary>
        /// Gets the title of the page that homes this capability
        /// </summary>
        public override string CapabilityName
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("REGISTRATION_tab","Default"); }
        }

        /// <summary>
        /// Gets the URI to the image that represents the page that homes this capability
        /// </summary>
        public override Uri CapabilityImage
        {
            get { return new Uri("pack://application:,,,/DeviceViewModel;component/Resources/Registration_64x64.png", UriKind.Absolute); }
        }

        /// <summary>
        /// Gets the kind of page that is associated with this capability
        /// </summary>
        public override DeviceCapabilityKind Kind
        {
            get { return DeviceCapabilityKind.InformationalCapability; }
        }

        /// <summary>
        /// Gets the status of device capability (service, feature or tool) associated with this page.
        /// </summary>
        public override bool IsEnabled
        {
            // Registration is offered only when the device has no dummy disk LUN, is not locked
            // and has no security mismatch.
            get { return !Model.ApolloDeviceModel.HasAnyDummyDiskLUN && !Model.ApolloDeviceModel.IsLocked && !Model.ApolloDeviceModel.IsSecurityMismatched; }
        }

        /// <summary>
        /// Gets or sets the capability page visibility status.
        /// </summary>
        /// <remarks>
        /// Used to indicate if this capability is visible (ie. supported by the connected device).
        /// </remarks>
        public override bool IsVisible
        {
            // Always visible; the setter discards any value assigned.
            get { return true; }
            set { ; }
        }

        #endregion // INTERFACE IDeviceCapability

        #region INFORMATION
        public CultureInfo PerferredLanguage
        {
            get;
            set;
        }

        /// <summary>
        /// Information text shown on the registration page
        /// </summary>
        protected string _informationText;
        public string InformationText
        {
            get { return _informationText; }
            set
            {
                _informationText = value;
                NotifyPropertyChanged(() => InformationText);
            }
        }

        protected string _firstName;
        /// <summary>
        /// The name and email setters raise no property change; they only ask RegisterDriveCommand
        /// to re-run CanRegisterDrive, so the command's enabled state follows the input.
        /// </summary>
        public string FirstName
        {
            get { return _firstName; }
            set 
            { 
                _firstName = value; 
                RegisterDriveCommand.RaiseCanExecuteChanged();
            }
        }

        protected string _lastName;
        public string LastName
        {
            get { return _lastName; }
            set 
            { 
                _lastName = value; 
                RegisterDriveCommand.RaiseCanExecuteChanged();
            }
        }

        protected string _email;
        public string Email
        {
            get { return _email; }
            set 
            {
                _email = value;
                RegisterDriveCommand.RaiseCanExecuteChanged();
            }
        }

        public bool OptIn
        {
            get;
            set;
        }

        protected bool _canRegister;
        /// <summary>
        /// Cleared after a "success" or "registered" reply; a failed reply or an exception leaves
        /// it as it was. CanRegisterDrive does not read it.
        /// </summary>
        public bool CanRegister
        {
            get
            {
                return _canRegister;
            }
            set
            {
                _canRegister = value;
                NotifyPropertyChanged(() => CanRegister);
            }
        }

        /// <summary>
        /// Appends the current culture's three-letter Windows language name to the full URI (for
        /// en-US this is "ENU") and hands the string to Process.Start.
        /// </summary>
        protected virtual void ViewPrivacyPolicy(Uri uri)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(uri.AbsoluteUri + CultureInfo.CurrentCulture.ThreeLetterWindowsLanguageName);
            Process.Start(startInfo);  
        }

        protected RelayCommand<Uri> viewPrivacyPolicyCommand;
        /// <summary>
        /// Created once on first access, with no can-execute check, so it always runs with the URI
        /// given as its parameter.
        /// </summary>
        public virtual RelayCommand<Uri> ViewPrivacyPolicyCommand
        {
            get
            {
                if (viewPrivacyPolicyCommand == null)
                {
                    viewPrivacyPolicyCommand = new RelayCommand<Uri>(param => this.ViewPrivacyPolicy(
                        param));
                }
                return viewPrivacyPolicyCommand;
            }
        }

        /// <summary>
        /// Always appends fn, ln, e and optin (1 or 0). It appends lang, sn, os and cc only when
        /// their value is non-empty, and ends with an empty mac parameter. lang comes from
        /// PerferredLanguage rather than the current culture, while cc comes from the current
        /// region. The whole URL is then passed through Uri.EscapeUriString, which encodes
        /// characters such as spaces in the OS version text but not reserved characters like
        /// '&amp;' or '='.
        /// </summary>
        private string GetRegisterServerQueryString()
        {
            StringBuilder queryString = new StringBuilder("https://support.example/app/registration/register.asmx/RegisterProduct?");

            queryString.Append("fn="); queryString.Append(FirstName);
            queryString.Append("&ln="); queryString.Append(LastName);
            queryString.Append("&e="); queryString.Append(Email);

            string perferedLanguage = LormeVia.LocaleMgr.ConvertThreeLetterWindowsLanguageName(this.PerferredLanguage.ThreeLetterWindowsLanguageName);
            if (!string.IsNullOrEmpty(perferedLanguage))
            {
                queryString.Append("&lang="); queryString.Append(perferedLanguage);
            }
            queryString.Append("&optin="); if (OptIn == true) { queryString.Append("1"); } else { queryString.Append("0"); }
            if (!string.IsNullOrEmpty(this.DeviceViewModel.SerialNumber))
            {
                queryString.Append("&sn="); queryString.Append(this.DeviceViewModel.SerialNumber);
            }
            if (!string.IsNullOrEmpty(Environment.OSVersion.ToString()))
            {
                queryString.Append("&os="); queryString.Append(Environment.OSVersion.ToString());
            }
            if (!string.IsNullOrEmpty(RegionInfo.CurrentRegion.TwoLetterISORegionName))
            {
                queryString.Append("&cc="); queryString.Append(RegionInfo.CurrentRegion.TwoLetterISORegionName);
            }
            queryString.Append("&mac=");

            return Uri.EscapeUriString(queryString.ToString());
        }

        /// <summary>
        /// Sends a GET with the built URL, reads the whole reply as UTF-8, parses it as XML and
        /// returns the root element's text in lower case; e.g. a root holding "Success" yields
        /// "success". Errors are not caught here: GetResponse throws for error status codes,
        /// LoadXml throws on malformed text, and RegisterDrive handles both.
        /// </summary>
        protected string DoRegisterDrive()
        {
			HttpWebRequest webRequest = null;
			Encoding enc = Encoding.GetEncoding("utf-8");

			XmlDocument xmlResults = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the reply are not
            // fetched.
            xmlResults.XmlResolver = null;
            string rc = "exception";

            string registerDriveQueryString = GetRegisterServerQueryString();
            webRequest = (HttpWebRequest)WebRequest.Create(registerDriveQueryString);
            webRequest.KeepAlive = true;

            using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
            {
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader readStream = new StreamReader(stream, enc);
                    string resultsStr = readStream.ReadToEnd();

                    xmlResults.LoadXml(resultsStr);

                    XmlElement xmlRoot = xmlResults.DocumentElement;
                    rc = xmlRoot.InnerText;
                }
            }

            return rc.ToLower();
        }

        /// <summary>
        /// registryKey is the command parameter and names the registry key that receives the
        /// registered flag. Nothing is sent when no network is available; the not-connected dialog
        /// then appears only if AppDataModel is set.
        /// </summary>
        protected void RegisterDrive(string registryKey)
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                try
                {
                    string response = DoRegisterDrive();
                    // Only the exact lower-cased replies "success" and "registered" stop further
                    // registration; any other text shows the failure message.
                    switch (response)
                    {
                        case "success":
                            this.InformationText = LormeVia.LocaleMgr.Instance.LookupString("THANKS_FOR_REGISTERING_inf", "Default");
                            this.CanRegister = false;

                            // try to set registered flag in local registry      
                            try
                            {
                                // Writes an empty string value named by the device's unique ID
                                // under registryKey. Registry.SetValue creates the key if it is
                                // missing and throws if the path does not start with a valid root
                                // such as HKEY_CURRENT_USER; the empty catch absorbs that.
                                Registry.SetValue(registryKey, this.DeviceViewModel.DeviceUniqueID, string.Empty, RegistryValueKind.String);
                            }
                            catch
                            {
                                // just eat exception when registry can't be written to since this feature is really not core functionality
                            }
                            break;

                        case "registered":
                            this.InformationText = LormeVia.LocaleMgr.Instance.LookupString("ALREADY_REGISTERED_inf", "Default");
                            this.CanRegister = false;
                            break;

                        default:
                            this.InformationText = LormeVia.LocaleMgr.Instance.LookupString("REGISTRATION_FAILED_inf", "Default");
                            break;
                    }

                }
                catch (Exception ex)
                {
                    // Logs to standard error, then maps the exception's HRESULT to a localized
                    // message for the dialog; with no AppDataModel the error is only logged.
                    Console.Error.WriteLine(ex.Message);
                    if (Model.AppDataModel != null)
                    {
                        this.Model.AppDataModel.ShowDialog(new ErrorViewModel(
                            this.Model.AppDataModel.ApplicationTitle,
                            LormeVia.LocaleMgr.GetErrorMessage(Marshal.GetHRForException(ex))));
                        return;
                    }
                }
            }
            else if (Model.AppDataModel != null)
            {
                this.Model.AppDataModel.ShowDialog(new ErrorViewModel(
                        this.Model.AppDataModel.ApplicationTitle,
                    LormeVia.LocaleMgr.Instance.LookupString("NOT_CONNECTED_inf", "Default")));
                return;
            }
        }

        protected bool IsValidEmail()
        {
            if (!string.IsNullOrWhiteSpace(Email))
            {
                string [] parts = Email.Split(new char[] { '@' });
                if (parts.Length == 2)
                {
                    if (!string.IsNullOrWhiteSpace(parts[0]))
                    {
                        parts = parts[1].Split(new char[] { '.' });
                        if (parts.Length >= 2)
                        {
                            bool isValid = true;
                            foreach (string tld in parts)
                            {
                                isValid &= !string.IsNullOrWhiteSpace(tld);
                            }
                            return isValid;
                        }
                    }
                }
            }
            return false;
        }

        protected bool CanRegisterDrive
        {
            get
            {
                // True when both names are non-empty and the email passes IsValidEmail.
                // Whitespace-only names count as non-empty, because IsNullOrEmpty is used.
                return (!(string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName) || !IsValidEmail()));
            }
        }

        protected RelayCommand<string> registerDriveCommand;
        /// <summary>
        /// Created once on first access. The string parameter is the registry key passed on to
        /// RegisterDrive, and the can-execute check is CanRegisterDrive.
        /// </summary>
        public virtual RelayCommand<string> RegisterDriveCommand
        {
            get
            {
                if (registerDriveCommand == null)
                {
                    registerDriveCommand = new RelayCommand<string>(param => this.RegisterDrive(
                        param),
                        param => this.CanRegisterDrive
                        );
                }
                return registerDriveCommand;
            }
        }
        #endregion // INFORMATION
    }
}
