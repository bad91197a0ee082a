/*
 * Handles a web-hosted component's calls to download files over HTTP or HTTPS, pick a client
 * certificate and proxy credentials, and read layout, input, print-data, printer and certificate
 * details. Every internal entry point holds the controller's single lock for its whole body, and
 * most also switch the thread to the component culture and restore it in a finally block.
 * SetProxyCredential and SetClientCertificate store the proxy credential and the chosen
 * certificate's serial number, and later GetFile calls read them. GetFile passes the response
 * stream to DownloadFile. DownloadFile asks IsNeededDownloadFile whether to write, lets
 * ExecuteDownloadFile copy and timestamp the file, then can extract it as a cabinet.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Cache;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLWebComponent.Settings;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLWebComponent.Web
{
    /// <summary>
    /// Builds on ComponentController, whose culture controller, layout file, input-field and
    /// print-data helpers the methods below call, and reports results to the caller as integer
    /// codes or strings.
    /// </summary>
    class WebController: ComponentController
    {
        #region Error Definitions

        /// <summary>
        /// GetFile returns these negative codes in the same int as positive HTTP status codes, so
        /// the sign tells a local failure from a server answer; 0 means success.
        /// </summary>
        private class Error
        {
            public class GetFile
            {
                public const int OK = 0;
                public const int InvalidLayoutName = -1;
                public const int NotHttpUrl = -2;
                public const int InvalidUrl = -3;
                public const int FailedGotHttpStatus = -5;
                public const int FailedOpenDownloadFile = -6;
            }
        }

        #endregion

        /// <summary>
        /// GetFile casts its Param straight to this enum, and the switches only test 1 and 3 for
        /// extraction and 2 and 3 for the date check, so any other number, such as 7, behaves like
        /// Standard.
        /// </summary>
        private enum EnumGetFileParam
        {
            Standard				= 0,		// Standard
            ExtractCab				= 1,		// Download and extract cab file.
            LastAccessDateTime		= 2,		// Download only when lateest file.
            LastAccessDateTimeAndExtractCab	= 3	// Download only when lateest file and extract cab file.
        }

        /// <summary>
        /// Chooses whether GetDriverNameList keeps only printers whose driver name begins with the
        /// prefix below or returns every installed printer.
        /// </summary>
        private enum EnumDriverNameList
        {
            TelriviaOnly	= 0,
            All			= 1,
        }

        #region Private Const Definitions

        /// <summary>Telrivia Printer Driver Prefix Name</summary>
        private const string TelriviaPrinterDriverPrefix = "TELRIVIA";

        #endregion

        #region Private Member Variables

        /// <summary>Version</summary>
        private string m_sVersion;

        /// <summary>Thread Lock</summary>
        private object m_oLock;

        /// <summary>
        /// Null until SetProxyCredential runs; GetFile attaches it to the system proxy on every
        /// request, so one SetProxyCredential call affects all later downloads.
        /// </summary>
        private NetworkCredential m_oProxyCredential;

        /// <summary>Client Certificate Info</summary>
        private string m_sCertifSerialNumber;

        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ComponentType">Component Type</param>
        /// <param name="oWebComponentSettings">WebComponent Settings</param>
        /// <param name="oComponentException">Exception Module</param>
        internal WebController(EnumComponentType ComponentType, MLWebComponentSettings oWebComponentSettings, IComponentException oComponentException)
            : base(ComponentType, oWebComponentSettings, oComponentException)
        {
            // Initialize private member variables
            m_sVersion = "Multi LABELIST Web Component, Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Version and every internal method hold this lock for their whole body, so calls on
            // one controller run one at a time and the stored credential and certificate serial
            // are never read mid-update.
            m_oLock = new Object();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Returns the version string built in the constructor, under the same lock and culture
        /// switch as the other entry points.
        /// </summary>
        internal override string Version
        {
            get
            {
                Monitor.Enter(m_oLock);
                bool blnChgCulture = false;
                try { blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture(); return m_sVersion; }
                finally { if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture(); Monitor.Exit(m_oLock); }
            }
        }

        /// <summary>
        /// Downloads Url into the folder LocalPath and returns 0 on success or when the download is
        /// skipped, a negative Error.GetFile code, or an HTTP status code when the server answered
        /// with one. A blank Url or LocalPath gives -1 before any network access.
        /// </summary>
        internal int GetFile(string Url, string UserName, string Password, string Domain, string LocalPath, int Param)
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;
            try
            {
                // Change culture proccessing for this thread  to the component one
                blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                // 関数戻り値初期化
                int nReturnValue = 0; 

                // Local folder parameter format check
                if (string.IsNullOrWhiteSpace(Url) || string.IsNullOrWhiteSpace(LocalPath)) { return Error.GetFile.InvalidLayoutName;}

                Uri oURI = null;
                try
                {
                    // A relative or malformed string throws UriFormatException and yields -3, and
                    // a well-formed URI with another scheme, such as ftp, yields -2; Uri keeps the
                    // scheme in lower case, so an upper-case HTTPS prefix still passes.
                    oURI = new Uri(Url);
                    if ((oURI.Scheme.Equals("http") == false) &&
                        (oURI.Scheme.Equals("https") == false))
                    {
                        return Error.GetFile.NotHttpUrl;
                    }
                }
                catch(UriFormatException)
                {
                     return Error.GetFile.InvalidUrl;
                }

                #region HTTP Getting
                HttpWebRequest oWebRequest;
                HttpWebResponse oWebResponse;
                // Everything from the protocol setting to the file write runs inside this try, so
                // a WebException maps to its HTTP status or -5 and any other exception maps to -5.
                try
                {
                    // SSL/TLSセキュリティ設定
                    System.Net.ServicePointManager.SecurityProtocol =
                        System.Net.SecurityProtocolType.Tls
                        | System.Net.SecurityProtocolType.Tls11
                        | System.Net.SecurityProtocolType.Tls12;

                    // The TLS choice above is set on ServicePointManager for the whole process, so
                    // it also applies to other requests in the process; Create yields an
                    // HttpWebRequest because the scheme was already checked as http or https.
                    oWebRequest = WebRequest.Create(oURI) as HttpWebRequest;

                    //Credentials Use for WebRequest class.
                    oWebRequest.UseDefaultCredentials = true;  
                    // NetworkCredential Use for HTTP connection.
                    if ( ! string.IsNullOrEmpty(UserName) || 
                        ! string.IsNullOrEmpty(Password) || 
                        ! string.IsNullOrEmpty(Domain))
                    {
                        // Explicit credentials replace the default ones only when at least one of
                        // user, password or domain is non-empty; otherwise the default credentials
                        // of the current security context are sent.
                        oWebRequest.Credentials = new NetworkCredential(UserName, Password, Domain);
                    }
                            
                    // Proxy Settings
                    oWebRequest.Proxy = WebRequest.GetSystemWebProxy();

                    // The system proxy gets the credential stored by SetProxyCredential, or null
                    // if that method has not been called.
                    if (oWebRequest.Proxy != null) 
                    {
                        oWebRequest.Proxy.Credentials = m_oProxyCredential;
                    }

                    // Client Certificate Request
                    if (!string.IsNullOrWhiteSpace(m_sCertifSerialNumber))
                    {
                        // The store is opened again on each request and searched for the serial
                        // that SetClientCertificate saved; with validOnly true, a certificate that
                        // has since expired or fails validation is not found, and the request goes
                        // out without a client certificate.
                        X509Store oCertifStore = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                        oCertifStore.Open(OpenFlags.OpenExistingOnly);

                        X509Certificate2Collection oFoundCerts = oCertifStore.Certificates;
                        X509Certificate2Collection oMyClientCerts = oFoundCerts.Find(X509FindType.FindBySerialNumber, m_sCertifSerialNumber, true);
                        if ( oMyClientCerts != null && oMyClientCerts.Count > 0)
                        {
                            oWebRequest.ClientCertificates = oMyClientCerts;
                        }
                        oCertifStore.Close();
                    }

                    // Send the HTTP request.
                    using(oWebResponse = oWebRequest.GetResponse() as HttpWebResponse)
                    {
                        // Http Status
                        int nHttpStatus = (int)oWebResponse.StatusCode;
                        // A response that reaches this point with a status outside 200–299 becomes
                        // the return value, and nothing is written to disk.
                        if (nHttpStatus < 200 || nHttpStatus > 299) { return nReturnValue = nHttpStatus; }

                        DateTime oLastModified = oWebResponse.LastModified;
                        Uri oResponseUri = oWebResponse.ResponseUri;
                        // The name comes from the final response URI, so after a redirect the
                        // saved name follows the redirected path; a path ending in /files/a.cab
                        // gives a.cab and any query string is ignored.
                        string sServerFileName = Path.GetFileName(oResponseUri.LocalPath);
                                    
                        // Download the file.
                        using(Stream oStrwebResponse = oWebResponse.GetResponseStream())
                        {
                            // Param is cast without a range check; see EnumGetFileParam for how
                            // unknown values behave.
                            nReturnValue = DownloadFile(LocalPath, oStrwebResponse, sServerFileName, oLastModified, (EnumGetFileParam)Param);
                        }
                    }
                }
                catch (WebException ex)
                {
                    // A WebException that carries an HTTP response, such as a 404, returns that
                    // status; one without a response, such as a name-resolution or timeout
                    // failure, returns -5.
                    HttpWebResponse oWebExceptionResponse = ex.Response as HttpWebResponse;
                    if (oWebExceptionResponse != null)
                    {
                        nReturnValue = (int)oWebExceptionResponse.StatusCode;
                    }
                    else
                    {
                        nReturnValue = Error.GetFile.FailedGotHttpStatus;
                    }
                }
                catch (Exception)
                {
                    // Any other failure also returns -5, including the certificate store failing
                    // to open or cabinet extraction throwing inside DownloadFile.
                    nReturnValue = Error.GetFile.FailedGotHttpStatus;
                }
                #endregion

                return nReturnValue;
            }
            finally 
            { 
                // Restore culture info for this thread
                if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture();

                // Monitor releasing
                Monitor.Exit(m_oLock);
            }
        }
        /// <summary>
        /// Stores a proxy credential for later GetFile calls and returns 0; if building it throws,
        /// the exception goes to the event log as a warning and 202 is returned.
        /// </summary>
        internal int SetProxyCredential(string UserName, string Password, string Domain)
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;
            try
            {
                blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                m_oProxyCredential = new NetworkCredential(UserName, Password, Domain);

                return 0;
            }
            catch(Exception e) 
            { 
                EventLog.TryWriteEntry(e, System.Diagnostics.EventLogEntryType.Warning); 
                return 202; 
            }
            finally 
            { 
                if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture();
                Monitor.Exit(m_oLock);
            }

        }
        /// <summary>
        /// Picks a client certificate from the current user's personal store for later GetFile
        /// calls. It keeps time-valid certificates and narrows them by subject and issuer when
        /// those are non-blank. It returns 80 if none remain, 81 if several remain and IsMultiErr
        /// is set, 0 after choosing one, or 202 after logging an exception.
        /// </summary>
        internal int SetClientCertificate(string SubjectName, string IssuerName, bool IsMultiErr)
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;

            try
            {
                // Cleared first, so that after a return of 80 or 81 no certificate stays selected
                // and GetFile sends none.
                m_sCertifSerialNumber = string.Empty;

                X509Store oCertifStore = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                oCertifStore.Open(OpenFlags.OpenExistingOnly);

                X509Certificate2Collection oFoundCerts = oCertifStore.Certificates;

                // validOnly true drops certificates outside their validity period or failing
                // validation, before any name filter is applied.
                X509Certificate2Collection oCertList = oFoundCerts.Find(X509FindType.FindByTimeValid, DateTime.Now, true);
                X509Certificate2Collection oCertListBySubject;
                if (!string.IsNullOrWhiteSpace(SubjectName))
                {
                    oCertListBySubject = oCertList.Find(X509FindType.FindBySubjectName, SubjectName, true);
                }
                else
                {
                    oCertListBySubject = oCertList;
                }

                X509Certificate2Collection oCertListByIssuer;
                if (!string.IsNullOrWhiteSpace(IssuerName))
                {
                    oCertListByIssuer = oCertListBySubject.Find(X509FindType.FindByIssuerName, IssuerName, true);
                }
                else
                {
                    oCertListByIssuer = oCertListBySubject;
                }


                if (oCertListByIssuer == null || oCertListByIssuer.Count == 0)
                {
                    // Nothing fund.
                    return 80;
                }
                else if (IsMultiErr && oCertListByIssuer.Count > 1)
                {
                    // Many certif were fund.
                    return 81;
                }
                else
                {
                    // Client certif fund.
                    // Latest client certif should be selected.
                    X509Certificate2 oTargetCert = null;
                    // Keeps the certificate with the latest NotAfter calendar day, which is also
                    // how one is chosen among several when IsMultiErr is false. Only the date part
                    // is compared and a tie keeps the one found first, so for matches expiring on
                    // days 10, 30 and 30 of one month the second is kept.
                    foreach (X509Certificate2 oFundCert in oCertListByIssuer)
                    {
                        if (oTargetCert != null)
                        {
                            if (oTargetCert.NotAfter.Date.CompareTo(oFundCert.NotAfter.Date) >= 0)
                            {
                                continue;
                            }
                        }

                        m_sCertifSerialNumber = oFundCert.GetSerialNumberString();
                        oTargetCert = oFundCert;
                    }

                    oCertifStore.Close();
                    return 0;
                }
            }
            catch (Exception e)
            {
                EventLog.TryWriteEntry(e, System.Diagnostics.EventLogEntryType.Warning);
                return 202;
            }
            finally
            {
                if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture();
                Monitor.Exit(m_oLock);
            }

        }
        /// <summary>
        /// Returns how many time-valid certificates the helper lists, or 0 when it reports failure;
        /// the list is rebuilt on every call.
        /// </summary>
        internal int GetClientCertCount()
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;

            try
            {
                blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                int nCertCount = 0;
                object oCertInfo = null;
                int nResult = GetClientCertInfo(ref nCertCount, ref oCertInfo);

                if (nResult != 0)
                {
                    nCertCount = 0;
                }

                return nCertCount;
            }
            finally
            {
                if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture();
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Returns the CSV record at zero-based Index from a freshly built list, or an empty string
        /// on failure or when Index is outside 0 to count−1; with three certificates, Index 3 gives
        /// an empty string. Each call rebuilds the list, so indexes match GetClientCertCount only
        /// while the store is unchanged.
        /// </summary>
        internal string GetClientCertInfo(int Index)
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;

            try
            {
                blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                int nCertCount = 0;
                object oCertInfo = null;
                int nResult = GetClientCertInfo(ref nCertCount, ref oCertInfo);

                string[] oCertList = oCertInfo as string[];
                if (nResult != 0 || oCertList == null)
                {
                    return string.Empty;
                }

                if (Index < 0 || nCertCount-1 < Index)
                {
                    return string.Empty;
                }

                return oCertList[Index];
            }
            finally
            {
                if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture();
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Describes the loaded layout as "sensor,width,length,across,gif". It returns an empty
        /// string when no layout file is set, when GetLayoutFile returns null, or when anything
        /// throws, because the inner catch swallows every exception.
        /// </summary>
        internal string GetLayoutFileProperty()
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;
            try
            {
                // Change culture proccessing for this thread  to the component one
                blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                string sRecipe = string.Empty;

                try
                {
                    // Label Data Getting
                    int nLabelSensor = -1;
                    // Sensor stays -1 for non-label devices and for sensor types outside the six
                    // mapped; across stays 1 unless the layout uses multiple labels.
                    int nAcross      = 1;

                    if (!string.IsNullOrEmpty(LayoutFile))
                    {
                        MLFile oMLFile = this.GetLayoutFile();
                        if (oMLFile != null)
                        {
                            if (oMLFile.DesignSettings.DeviceType == EnumDeviceType.Label)
                            {
                                switch (oMLFile.DesignSettings.SheetSettings.SensorType)
                                {
                                    case EnumSensorTypes.IMarkLabel: nLabelSensor = 0; break;
                                    case EnumSensorTypes.GapLabel: nLabelSensor = 1; break;
                                    case EnumSensorTypes.CenterHoleTag: nLabelSensor = 2; break;
                                    case EnumSensorTypes.SideHoleTag: nLabelSensor = 3; break;
                                    case EnumSensorTypes.IMarkTag: nLabelSensor = 4; break;
                                    case EnumSensorTypes.RoundRectTag: nLabelSensor = 5; break;
                                }
                            }

                            int nPitch;
                            // For multiple layouts, the sheet height from m_oLayoutFile is
                            // converted by Library.MmToDot with PrinterDpm, and GetSheetAll turns
                            // that pitch into the across count.
                            if (oMLFile.DesignSettings.MultipleSettings.IsMultiple == true)
                            {
                                // The number of labels in the width direction
                                nPitch = Library.MmToDot(m_oLayoutFile.DesignSettings.PrinterDpm,
                                    m_oLayoutFile.DesignSettings.SheetSettings.SheetHeight);
                                nAcross = oMLFile.DesignSettings.MultipleSettings.GetSheetAll(nPitch);
                            }

                            // GIF File Getting
                            string sGIfFile = oMLFile.DesignSettings.GlobalInformationFile;
                            // A relative GIF path is passed with LayoutFile to
                            // LibString.GetRootedPathFromBasePath; a rooted or empty value is used
                            // as it stands, and an empty one leaves the last field blank.
                            if (!string.IsNullOrEmpty(sGIfFile) && !System.IO.Path.IsPathRooted(sGIfFile))
                            {
                                sGIfFile = LibString.GetRootedPathFromBasePath(LayoutFile, sGIfFile);
                            }

                            // Format Type Sensor,Width,Length,Across,GIF
                            sRecipe = string.Format("{0},{1},{2},{3},{4}",
                                nLabelSensor,
                                Math.Round(oMLFile.DesignSettings.SheetSettings.SheetWidth, 1),
                                Math.Round(oMLFile.DesignSettings.SheetSettings.SheetHeight, 1),
                                nAcross,
                                sGIfFile);
                        }
                    }
                }
                catch { }

                // Width and length are rounded to one decimal and formatted under the component
                // culture set above, so the decimal separator follows that culture; a gap label
                // 60.04 wide and 40 long, not multiple and without a GIF, gives "1,60,40,1,".
                return sRecipe;
            }
            finally
            {
                // Restore culture info for this thread
                if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture();

                // Monitor releasing
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Counts input fields through the base ref overload and returns 0 whenever that overload
        /// reports a non-zero result.
        /// </summary>
        internal int GetInputCount()
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;
            try
            {
                blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                int nInpCount = 0;
                object oInpData = null;
                int nResult = GetInputFields(ref nInpCount, ref oInpData);
                if (nResult != 0)
                {
                    nInpCount = 0;
                }
                return nInpCount;
            }
            finally
            {
                if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture();
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Returns one input-field entry by zero-based Index from a freshly fetched list; failure
        /// or an out-of-range Index gives an empty string instead of an exception.
        /// </summary>
        internal string GetInputFields(int Index)
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;
            try
            {
                blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                int nInpCount = 0;
                object oInpData = null;
                int nResult = GetInputFields(ref nInpCount, ref oInpData);

                string[] sInpList = oInpData as string[];
                if (nResult != 0 || sInpList == null)
                {
                    return string.Empty;
                }

                if (Index < 0 || nInpCount - 1 < Index)
                {
                    return string.Empty;
                }
                return sInpList[Index];
            }
            finally
            {
                if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture();
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Counts the rows GetPrnDataArray returns; a null array counts as 0.
        /// </summary>
        internal int GetPrnDataRowCount()
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;
            try
            {
                blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                int nRowCount = 0;
                string[] sPrnData = GetPrnDataArray();
                if (sPrnData != null) { nRowCount = sPrnData.Count(); }
                return nRowCount;
            }
            finally
            {
                if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture();
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Returns the print-data row at zero-based Index, or an empty string when there is no data
        /// or Index lies outside the array.
        /// </summary>
        internal string GetPrnDataRow(int Index)
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;
            try
            {
                blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                string[] sPrnData = GetPrnDataArray();
                if (sPrnData == null) { return string.Empty; }
                if (Index < 0 || sPrnData.Count() - 1 < Index) { return string.Empty; }
                return sPrnData[Index];
            }
            finally
            {
                if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture();
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Wraps the base implementation in the controller's lock and culture switch and returns
        /// its result unchanged.
        /// </summary>
        internal override int SetPrnDataRow(string RowData)
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;
            try
            {
                blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                return base.SetPrnDataRow(RowData);
            }
            finally
            {
                // Restore culture info for this thread
                if (blnChgCulture) { m_oCultureController.RestoreCurrentThreadCulture(); }

                // Monitor releasing
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Returns installed printer captions (the dictionary keys) as one text built by
        /// LibString.MakeSeparatorText with ',' and '"', keeping only prefixed drivers when Param
        /// is 0. A Param other than 0 or 1, a query failure, no printers or a formatting failure
        /// each give an empty string.
        /// </summary>
        internal string GetDriverNameList(int Param)
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;
            try
            {
                blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                if (Param != (int)EnumDriverNameList.TelriviaOnly && Param != (int)EnumDriverNameList.All)
                {
                    return string.Empty;
                }

                Dictionary<string, string> oPrinters = new Dictionary<string, string>();
                try
                {
                    EnumDriverNameList eList = (Param == (int)EnumDriverNameList.TelriviaOnly) ? EnumDriverNameList.TelriviaOnly : EnumDriverNameList.All;
                    oPrinters = GetInstalledPrinterCaptions(eList);
                }
                catch
                {
                    // Any error while querying, including a repeated caption, becomes an empty
                    // result instead of reaching the caller.
                    oPrinters = new Dictionary<string, string>();
                }

                if (oPrinters == null || oPrinters.Count < 1)
                {
                    return string.Empty;
                }

                string sPrinterCaptionList = string.Empty;
                try
                {
                    sPrinterCaptionList = LibString.MakeSeparatorText(oPrinters.Keys.ToList<string>(), ',', '"', false, false);
                }
                catch
                {
                    sPrinterCaptionList = string.Empty;
                }

                return sPrinterCaptionList;
            }
            finally 
            { 
                // Restore culture info for this thread
                if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture();

                // Monitor releasing
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Cancels jobs on the named printer through PrintJob.CancelPrintJob and returns 0 on
        /// success, 22 when clearing failed, and 21 when the queues could not be read, the call
        /// threw, or the result is not recognised.
        /// </summary>
        internal int ClearPrintJob(string DriverName)
        {
            Monitor.Enter(m_oLock);
            bool blnChgCulture = false;
            try
            {
                blnChgCulture = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                
                PrintJob.EnumClearResult eResult = PrintJob.EnumClearResult.OK;
                try{ eResult = PrintJob.CancelPrintJob(DriverName, false); }
                catch{ eResult = PrintJob.EnumClearResult.FailedGotPrintQueues; }

                switch (eResult)
                {
                    case PrintJob.EnumClearResult.OK:                   return 0;
                    case PrintJob.EnumClearResult.FailedClearJob:       return 22;
                    case PrintJob.EnumClearResult.FailedGotPrintQueues:
                    default:
                        return 21;
                }
            }
            finally 
            { 
                // Restore culture info for this thread
                if (blnChgCulture) m_oCultureController.RestoreCurrentThreadCulture();

                // Monitor releasing
                Monitor.Exit(m_oLock);
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Writes the stream to LocalPath joined with the server file name unless the date check
        /// finds the local copy current, then extracts it as a cabinet for ExtractCab and
        /// LastAccessDateTimeAndExtractCab. It returns 0 or -6; exceptions from extraction are not
        /// caught here and reach GetFile's handler.
        /// </summary>
        private int DownloadFile(string sLocalFolder, Stream oStream, string sDownLoadFileName, DateTime oServerFileDate, EnumGetFileParam eParam)
        {
            #region Local File Checking

            int nReturn = Error.GetFile.OK;

            // Local full path join
            string sLocalFullPath = System.IO.Path.Combine(sLocalFolder, sDownLoadFileName);

            // An exception while checking the local file, such as an invalid path, returns -6
            // before anything is read from the stream.
            try
            {
                // Is need downloading ?
                if (IsNeededDownloadFile(sLocalFullPath, oServerFileDate, eParam) == false)
                {
                    // A skipped download returns before the extraction step, so with
                    // LastAccessDateTimeAndExtractCab an unchanged cabinet is not extracted again.
                    nReturn = Error.GetFile.OK;
                    return nReturn;
                }
            }
            catch{ nReturn = Error.GetFile.FailedOpenDownloadFile;  return nReturn;}

            #endregion


            #region Download File

            try
            {
                nReturn = ExecuteDownloadFile(oStream, sLocalFullPath, oServerFileDate);
            }
            catch { nReturn = Error.GetFile.FailedOpenDownloadFile;  return nReturn; }

            // Extraction only follows a complete write, so a failed copy is never unpacked.
            if (nReturn != Error.GetFile.OK)
            {
                return nReturn;
            }

            // Is only need Downloaded file.
            switch (eParam)
            {
                case EnumGetFileParam.ExtractCab:
                case EnumGetFileParam.LastAccessDateTimeAndExtractCab:
                    CabinetFile oCabFile = new CabinetFile(sLocalFullPath);
                    oCabFile.ExtractAll();
                    break;
            }
            return nReturn;
            #endregion
        }
        /// <summary>
        /// Returns true when no local file exists, when eParam asks for no date check, or when the
        /// local last-write time is earlier than the server's. ExecuteDownloadFile stamps each
        /// saved file with the server time, so an unchanged server file compares equal next time
        /// and is skipped.
        /// </summary>
        private bool IsNeededDownloadFile(string sLocalFullPath, DateTime oServerFileDate, EnumGetFileParam eParam)
        {
            // Is exist local file?
            if (!System.IO.File.Exists(sLocalFullPath))
            {
                return true;
            }

            // Is need last modified datetime checking?
            if (eParam != EnumGetFileParam.LastAccessDateTime && eParam != EnumGetFileParam.LastAccessDateTimeAndExtractCab)
            {
                return true;
            }

            // Is need download because this file is later?
            DateTime dateLocalFile = System.IO.File.GetLastWriteTime(sLocalFullPath);
            if (DateTime.Compare(dateLocalFile, oServerFileDate) >= 0)
            {
                // Not need download because the local file is up to date.
                return false;
            }
            else
            {
                // Need download because this file is previous.
                return true;
            }
        }
        /// <summary>
        /// Copies the stream to the file in 1024-byte blocks until Read returns 0 and returns 0, or
        /// -6 on any exception.
        /// </summary>
        private int ExecuteDownloadFile(Stream oStream, string sLocalFullPath, DateTime oServerFileDate)
        {
            int nReturn = Error.GetFile.OK;
            FileStream oFileStrm = null;

            try
            {
                // Overwrite Local Folder to Local File.

                // Create if not exists directory.
                string sLocalDir = Path.GetDirectoryName(sLocalFullPath);
                // The folder is created when missing, so LocalPath may name a folder that does not
                // exist yet; FileMode.Create then replaces any existing file, and FileShare.None
                // keeps other opens out until finally closes it.
                bool isExistsLocalDir = Directory.Exists(sLocalDir);
                if (!isExistsLocalDir)
                {
                    Directory.CreateDirectory(sLocalDir);
                }

                // Create or Overwrite for local file.
                oFileStrm = new FileStream(sLocalFullPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);

                if (oFileStrm == null)
                {
                    nReturn = Error.GetFile.FailedOpenDownloadFile;
                    return nReturn;
                }

                // Downloading file from WEB.
                Byte[] oBuf = new Byte[1024];
                int nReadSize = 0;
                while (true)
                {
                    // Block each read 1024 bytes.
                    System.Array.Clear(oBuf, 0, oBuf.Length);

                    // Reading server file.
                    nReadSize = oStream.Read(oBuf, 0, oBuf.Length);
                    // Read returns 0 only at end of stream; a shorter non-zero read is written
                    // with its actual length, so blocks are never padded.
                    if (nReadSize == 0) { break; }

                    // writeing local file.
                    oFileStrm.Write(oBuf, 0, nReadSize);
                }
                // Success is recorded before finally runs, so finally closes the file and then
                // stamps it with the server's time; a failure to set that time is ignored and the
                // download still counts as successful.
                nReturn = Error.GetFile.OK;
                return nReturn;
            }
            catch
            {
                nReturn = Error.GetFile.FailedOpenDownloadFile;
                return nReturn;
            }
            finally
            {
                // Close local file
                if (oFileStrm != null){ oFileStrm.Close(); }

                // Is Successful downloaded?
                if (nReturn == Error.GetFile.OK)
                {
                    // Right, need to set this file updated datetime.
                    try{ System.IO.File.SetLastWriteTime(sLocalFullPath, oServerFileDate); }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Maps a print-data type to its field delimiter: comma for Csv, space for Prn, tab for
        /// Tsv, and NUL for any other type.
        /// </summary>
        private char PrnDataTypeString(PrnDataTypes oDataType)
        {
            char cDelimiter = '\0';
            switch (oDataType)
            {
                case PrnDataTypes.Csv: cDelimiter = ','; break;
                case PrnDataTypes.Prn: cDelimiter = ' '; break;
                case PrnDataTypes.Tsv: cDelimiter = '\x0009'; break;
                default: cDelimiter = '\x0000'; break;
            }
            return cDelimiter;
        }

        /// <summary>
        /// Queries WMI Win32_Printer and maps each printer's Caption to its DriverName. A repeated
        /// or null caption makes Add throw; the exception leaves this method, and GetDriverNameList
        /// then returns an empty string.
        /// </summary>
        private Dictionary<string, string> GetInstalledPrinterCaptions()
        {
            Dictionary<string, string> oPrinters = new Dictionary<string, string>();
            using (ManagementObjectSearcher oMngObjSearcher = new ManagementObjectSearcher("Select Caption,DriverName From Win32_Printer"))
            {
                using (ManagementObjectCollection oMngObjCollection = oMngObjSearcher.Get())
                {
                    foreach (ManagementObject oMngObj in oMngObjCollection)
                    {
                        // Each ManagementObject is disposed even when Add throws.
                        try { oPrinters.Add(oMngObj["Caption"] as string, oMngObj["DriverName"] as string); }
                        finally { oMngObj.Dispose(); }
                    }
                }
            }
            return oPrinters;
        }
        private Dictionary<string, string> GetInstalledPrinterCaptions(EnumDriverNameList eList)
        {
            Dictionary<string, string> oPrinters = GetInstalledPrinterCaptions();

            switch (eList)
            {
                case EnumDriverNameList.TelriviaOnly:
                    // Keeps entries whose driver name starts with the prefix; this string.Compare
                    // overload is culture-sensitive and case-sensitive, so a driver named
                    // "TELRIVIA XYZ" passes and one starting "Telrivia" does not.
                    return oPrinters
                        .Where(oItem => string.Compare(oItem.Value, 0, TelriviaPrinterDriverPrefix, 0, TelriviaPrinterDriverPrefix.Length) == 0)
                        .ToDictionary(oItem => oItem.Key, oItem => oItem.Value);
                case EnumDriverNameList.All:
                default:
                    return oPrinters;
            }
        }

        /// <summary>
        /// Lists every time-valid certificate in the current user's personal store as one quoted
        /// CSV record each and returns 0, or returns 1 with count 0 and null data when none
        /// qualify.
        /// </summary>
        private int GetClientCertInfo(ref int nCertCount, ref object oCertInfo)
        {
            nCertCount = 0;
            oCertInfo = null;
            List<string> oCertList = new List<string>();

            X509Store oCertifStore = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            oCertifStore.Open(OpenFlags.OpenExistingOnly);

            X509Certificate2Collection oFoundCerts = oCertifStore.Certificates;
            X509Certificate2Collection oAllClientCerts = oFoundCerts.Find(X509FindType.FindByTimeValid, DateTime.Now, true);

            if (oAllClientCerts == null)
            {
                return 1;
            }
            if (oAllClientCerts.Count < 1)
            {
                return 1;
            }

            string sCertifInfoTmp;
            string sSubjectTmp;
            string sIssuerTmp;
            string sExpireAtTmp;
            string sFriendlyNameTmp;
            string sHasPrivateKeyTmp;

            // Each record has five quoted fields: subject simple name, issuer simple name, expiry
            // text, friendly name, and True or False for a private key, as in
            // "Device01","IssuingCA","expiry","","True".
            foreach (X509Certificate2 oCert in oAllClientCerts)
            {
                // Client cert field : SubjectName,IssuerName,ExpireAt,FriendlyName,HasPrivateKey
                sCertifInfoTmp = string.Empty;

                // Get Client certif info
                sSubjectTmp = oCert.GetNameInfo(X509NameType.SimpleName, false);
                sIssuerTmp = oCert.GetNameInfo(X509NameType.SimpleName, true);
                sExpireAtTmp = oCert.GetExpirationDateString();
                sHasPrivateKeyTmp = oCert.HasPrivateKey.ToString();
                sFriendlyNameTmp = oCert.FriendlyName;

                // Make a CSV record
                sCertifInfoTmp = "\"" + sSubjectTmp + "\"";
                sCertifInfoTmp = sCertifInfoTmp + ",\"" + sIssuerTmp + "\"";
                sCertifInfoTmp = sCertifInfoTmp + ",\"" + sExpireAtTmp + "\"";
                sCertifInfoTmp = sCertifInfoTmp + ",\"" + sFriendlyNameTmp + "\"";
                sCertifInfoTmp = sCertifInfoTmp + ",\"" + sHasPrivateKeyTmp + "\"";

                // Build certif info list
                oCertList.Add(sCertifInfoTmp);
            }

            // Count and array are filled only on this success path; the callers check the return
            // value before using them.
            nCertCount = oCertList.Count;
            oCertInfo = oCertList.ToArray();
            return 0;
        }

        #endregion
    } 
}
