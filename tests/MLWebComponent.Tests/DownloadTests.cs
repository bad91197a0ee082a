/*
 * Drives MLWebComponent's download, client-certificate and Windows-printer methods against a small
 * HTTP or HTTPS server on the loopback address inside the test process. The server answers each
 * connection once, with text a test builds from the request head, so status, headers and body
 * depend on what the component sent. The certificate test makes a CA and two client certificates
 * with BouncyCastle. It puts them into Mono's certificate stores through reflection and removes
 * them again afterwards. Each test gets its own temp folder, and Dispose deletes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Xunit;
using BcBigInteger = Org.BouncyCastle.Math.BigInteger;
using BcCertificateGenerator = Org.BouncyCastle.X509.X509V3CertificateGenerator;
using BcName = Org.BouncyCastle.Asn1.X509.X509Name;

namespace TELRIVIA.MLWebComponent.Tests
{
    /// <summary>
    /// J12 (GetFile, GetFileCredential, SetProxyCredential), J13 (client certificates) and J14
    /// (Windows printers), from new MLWebComponent(), against a small web server on 127.0.0.1.
    /// </summary>
    public class DownloadTests : IDisposable
    {
        /// <summary>
        /// xunit creates a new instance for each test, so every test gets its own folder name. The
        /// folder is not created here: the downloads write into it.
        /// </summary>
        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            // Only deleted when it exists, because a test may finish without anything having been
            // written there.
            if (Directory.Exists(m_sFolder)) Directory.Delete(m_sFolder, true);
        }

        [Fact]
        public void GetFile_SavesUnderTheServersNameAndDate_AndParam2WritesOnlyOverAnOlderFile()
        {
            // A fixed UTC time with whole seconds, sent as Last-Modified in RFC 1123 form ("R").
            // That form holds no fractions, so the saved file's write time can be compared for
            // exact equality.
            var oDate = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            using (var oServer = new WebServer(sHead => Answer("200 OK", "label", "Last-Modified: " + oDate.ToString("R") + "\r\n")))
            {
                var oComponent = new MLWebComponent();
                string sUrl = "http://127.0.0.1:" + oServer.Port + "/files/a.mllayx?v=1";
                string sFile = Path.Combine(m_sFolder, "a.mllayx");

                Assert.Equal(0, oComponent.GetFile(sUrl, m_sFolder, 0));
                Assert.Equal("label", System.IO.File.ReadAllText(sFile));
                Assert.Equal(oDate, System.IO.File.GetLastWriteTimeUtc(sFile));

                // Writing the file now makes it newer than the server's date. With 2 as the last
                // argument the download leaves the file alone, while 0 writes over it anyway.
                System.IO.File.WriteAllText(sFile, "local");                        // newer than the server's
                Assert.Equal(0, oComponent.GetFile(sUrl, m_sFolder, 2));
                Assert.Equal("local", System.IO.File.ReadAllText(sFile));
                Assert.Equal(0, oComponent.GetFile(sUrl, m_sFolder, 0));
                Assert.Equal("label", System.IO.File.ReadAllText(sFile));

                System.IO.File.WriteAllText(sFile, "local");
                // Ten seconds older than the server's date, so the same call with 2 now replaces
                // the local file.
                System.IO.File.SetLastWriteTimeUtc(sFile, oDate.AddSeconds(-10));  // older
                Assert.Equal(0, oComponent.GetFile(sUrl, m_sFolder, 2));
                Assert.Equal("label", System.IO.File.ReadAllText(sFile));

                // A .cab goes on to CabinetFile.ExtractAll, whose setupapi is missing here: the
                // download stays and the unpacking's failure gives FailedGotHttpStatus.
                Assert.Equal(-5, oComponent.GetFile("http://127.0.0.1:" + oServer.Port + "/b.cab", m_sFolder, 1));
                // The downloaded .cab is still there even though the call returned -5.
                Assert.True(System.IO.File.Exists(Path.Combine(m_sFolder, "b.cab")));
            }
        }

        [Theory]
        [InlineData("ftp://127.0.0.1/a.txt", true, -2)]                // NotHttpUrl
        [InlineData("127.0.0.1/a.txt", true, -3)]                      // InvalidUrl
        [InlineData("http://127.0.0.1:{port}/a.txt", false, -1)]       // no folder: InvalidLayoutName
        [InlineData("http://127.0.0.1:{port}/missing.txt", true, 404)] // the HTTP status
        [InlineData("http://127.0.0.1:1/a.txt", true, -5)]             // no answer: FailedGotHttpStatus
        public void GetFile_GivesItsCodeForEachBadRequest(string sUrl, bool bFolder, int nExpected)
        {
            // Every path except /missing gets a 200 answer with body "x", so each row's code comes
            // from the URL or the folder alone.
            using (var oServer = new WebServer(sHead => sHead.Contains("/missing") ? Answer("404 Not Found", "") : Answer("200 OK", "x")))
            {
                // A folder of a single space stands for "no folder" and gives -1. The row with
                // port 1 expects no server to be listening there.
                int nResult = new MLWebComponent().GetFile(sUrl.Replace("{port}", oServer.Port.ToString()), bFolder ? m_sFolder : " ", 0);
                Assert.Equal(nExpected, nResult);
            }
        }

        [Fact]
        public void GetFileCredential_SendsUserPasswordAndDomain_ToBasicAuthentication()
        {
            string sAuthorization = "Authorization: Basic " + Base64("DOM\\user:pass");
            // Without the right header the server sends 401 with a Basic challenge, so the client
            // has to send the request again with its credentials after the challenge.
            using (var oServer = new WebServer(sHead => sHead.Contains(sAuthorization) ? Answer("200 OK", "ok") : Answer("401 Unauthorized", "", "WWW-Authenticate: Basic realm=\"labels\"\r\n")))
            {
                var oComponent = new MLWebComponent();
                string sUrl = "http://127.0.0.1:" + oServer.Port + "/c.txt";
                // Without credentials GetFile returns the HTTP status itself, 401.
                Assert.Equal(401, oComponent.GetFile(sUrl, m_sFolder, 0));
                Assert.Equal(0, oComponent.GetFileCredential(sUrl, "user", "pass", "DOM", m_sFolder, 0));
                Assert.Equal("ok", System.IO.File.ReadAllText(Path.Combine(m_sFolder, "c.txt")));
            }
        }

        [Fact]
        public void SetProxyCredential_GoesWithLaterDownloadsToTheSystemProxy()
        {
            string sAuthorization = "Proxy-Authorization: Basic " + Base64("puser:ppass");
            using (var oProxy = new WebServer(sHead => sHead.Contains(sAuthorization) ? Answer("200 OK", "via proxy") : Answer("407 Proxy Authentication Required", "", "Proxy-Authenticate: Basic realm=\"proxy\"\r\n")))
            {
                string sOldProxy = Environment.GetEnvironmentVariable("http_proxy");
                // The test relies on the runtime taking its default proxy from http_proxy, which
                // points at the local server here.
                Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + oProxy.Port);
                try
                {
                    var oComponent = new MLWebComponent();
                    // Names under .invalid never resolve, so any answer can only come through the
                    // proxy. Without proxy credentials that answer is 407.
                    Assert.Equal(407, oComponent.GetFile("http://printer.invalid/p.txt", m_sFolder, 0));
                    // With an empty domain the header is just "puser:ppass", with no backslash
                    // part.
                    Assert.Equal(0, oComponent.SetProxyCredential("puser", "ppass", ""));
                    Assert.Equal(0, oComponent.GetFile("http://printer.invalid/p.txt", m_sFolder, 0));
                    Assert.Equal("via proxy", System.IO.File.ReadAllText(Path.Combine(m_sFolder, "p.txt")));
                }
                finally
                {
                    // The old value is put back even on failure, because the environment belongs
                    // to the whole test process.
                    Environment.SetEnvironmentVariable("http_proxy", sOldProxy);
                }
            }
        }

        [Fact]
        public void ClientCertificates_AreListed_ChosenBySubjectAndIssuer_AndGoWithTheNextDownload()
        {
            // The clients expire after 10 and 20 days, so aoClients[1] has the latest NotAfter;
            // the assert at the end checks that this is the one sent.
            X509Certificate2 oCA = MakeCertificate("MLWebTest CA", null, 30);
            X509Certificate2[] aoClients = { MakeCertificate("MLWebTest Client", oCA, 10), MakeCertificate("MLWebTest Client", oCA, 20) };
            MonoStore(oCA, aoClients, true);
            try
            {
                var oComponent = new MLWebComponent();
                int nCount = oComponent.GetClientCertCount();
                List<string> asInfo = Enumerable.Range(0, nCount).Select(oComponent.GetClientCertInfo).ToList();
                // Each entry is a line of quoted, comma-separated fields, starting with subject
                // and issuer and ending with "True". The store may hold other certificates, so the
                // count only includes entries with the test's names.
                Assert.Equal(2, asInfo.Count(sInfo => sInfo.StartsWith("\"MLWebTest Client\",\"MLWebTest CA\",\"") && sInfo.EndsWith("\",\"True\"")));
                // An index equal to the count is one past the end and gives an empty string.
                Assert.Equal("", oComponent.GetClientCertInfo(nCount));

                // A subject that is not in the store gives 80, and so does a known subject with
                // another issuer. With true as the third argument, the pair that works with false
                // gives 81.
                Assert.Equal(80, oComponent.SetClientCertificate("MLWebTest Nobody", "", false));
                Assert.Equal(80, oComponent.SetClientCertificate("MLWebTest Client", "MLWebTest Other CA", false));
                Assert.Equal(81, oComponent.SetClientCertificate("MLWebTest Client", "MLWebTest CA", true));
                Assert.Equal(0, oComponent.SetClientCertificate("MLWebTest Client", "MLWebTest CA", false));

                // The chosen one (latest NotAfter) goes with the next download over https.
                using (var oServer = new WebServer(sHead => Answer("200 OK", "secret"), oCA))
                {
                    // Accepts the server's certificate, which is signed by the test CA. The
                    // callback is process-wide, so it is reset to null in finally.
                    ServicePointManager.ServerCertificateValidationCallback = (oSender, oCert, oChain, eErrors) => true;
                    try { Assert.Equal(0, oComponent.GetFile("https://127.0.0.1:" + oServer.Port + "/s.txt", m_sFolder, 0)); }
                    finally { ServicePointManager.ServerCertificateValidationCallback = null; }
                    // The serial number the server captured during the handshake shows which
                    // client certificate went with the download.
                    Assert.Equal(aoClients[1].SerialNumber, oServer.ClientCertificate.SerialNumber);
                }
            }
            finally
            {
                MonoStore(oCA, aoClients, false);
            }
        }

        [Fact]
        public void WindowsPrinters_WithoutWmiAndSystemPrinting_GiveNoListAndNotFound()
        {
            var oComponent = new MLWebComponent();
            // Each list type gives an empty string, and clearing the jobs of a printer gives 21,
            // as the test name describes.
            Assert.Equal("", oComponent.GetDriverNameList(0));
            Assert.Equal("", oComponent.GetDriverNameList(1));
            Assert.Equal("", oComponent.GetDriverNameList(2));
            Assert.Equal(21, oComponent.ClearPrintJob("MLWebTest Printer"));
        }

        #region Helpers

        private static string Base64(string sText) { return Convert.ToBase64String(Encoding.ASCII.GetBytes(sText)); }

        /// <summary>
        /// Content-Length uses the string length, which matches the byte count because the answer
        /// is sent as ASCII. Connection: close matches the server, which answers once and then
        /// closes the socket.
        /// </summary>
        private static string Answer(string sStatus, string sBody, string sHeaders = "")
        {
            return "HTTP/1.1 " + sStatus + "\r\n" + sHeaders + "Content-Length: " + sBody.Length + "\r\nConnection: close\r\n\r\n" + sBody;
        }

        /// <summary>
        /// A web server on 127.0.0.1: each connection gets one answer made from the request head.
        /// With a certificate it speaks TLS and asks for the client's certificate.
        /// </summary>
        private sealed class WebServer : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port; Port reads it back from the endpoint after
            /// Start.
            /// </summary>
            private readonly TcpListener m_oListener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// Set on the server thread during the TLS handshake and read by the test after the
            /// download has returned.
            /// </summary>
            public X509Certificate2 ClientCertificate;
            public int Port { get { return ((IPEndPoint)m_oListener.LocalEndpoint).Port; } }

            public WebServer(Func<string, string> fAnswer, X509Certificate2 oServerCertificate = null)
            {
                m_oListener.Start();
                new Thread(() =>
                {
                    while (true)
                    {
                        TcpClient oClient;
                        // After Dispose stops the listener, AcceptTcpClient throws and the thread
                        // ends.
                        try { oClient = m_oListener.AcceptTcpClient(); } catch { return; }
                        try
                        {
                            using (oClient)
                            {
                                Stream oStream = oClient.GetStream();
                                if (oServerCertificate != null)
                                {
                                    var oSsl = new SslStream(oStream, false, (oSender, oCert, oChain, eErrors) =>
                                    {
                                        // Any client certificate is accepted. Its DER bytes are
                                        // copied into a new X509Certificate2 before the connection
                                        // is disposed.
                                        if (oCert != null) ClientCertificate = new X509Certificate2(oCert.Export(X509ContentType.Cert));
                                        return true;
                                    });
                                    // true asks the client for a certificate. TLS 1.2 is the only
                                    // protocol offered, and revocation is not checked.
                                    oSsl.AuthenticateAsServer(oServerCertificate, true, SslProtocols.Tls12, false);
                                    oStream = oSsl;
                                }
                                var oHead = new StringBuilder();
                                while (!oHead.ToString().EndsWith("\r\n\r\n") && oStream.ReadByte() is int nByte && nByte >= 0) oHead.Append((char)nByte);
                                byte[] abAnswer = Encoding.ASCII.GetBytes(fAnswer(oHead.ToString()));
                                oStream.Write(abAnswer, 0, abAnswer.Length);
                                oStream.Flush();
                            }
                        }
                        catch { }
                    }
                }) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Stopping the listener makes the pending accept throw, which ends the server thread.
            /// </summary>
            public void Dispose() { m_oListener.Stop(); }
        }

        /// <summary>
        /// A certificate with its private key, self-signed when oIssuer is null.
        /// </summary>
        private static X509Certificate2 MakeCertificate(string sName, X509Certificate2 oIssuer, int nDays)
        {
            var oGenerator = new RsaKeyPairGenerator();
            oGenerator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            AsymmetricCipherKeyPair oKeys;
            RsaPrivateCrtKeyParameters oKey;
            do
            {
                // A new 2048-bit key pair until all its private numbers fill their full byte
                // length.
                oKeys = oGenerator.GenerateKeyPair();
                oKey = (RsaPrivateCrtKeyParameters)oKeys.Private;
            }
            // Mono's certificate store loses a private key whose D or CRT numbers are shorter
            // than their full byte length (their exported arrays start with a zero byte).
            while (oKey.Exponent.BitLength <= 2040 || oKey.DP.BitLength <= 1016 || oKey.DQ.BitLength <= 1016 || oKey.QInv.BitLength <= 1016);
            var oCertificate = new BcCertificateGenerator();
            // A random 62-bit serial number, so the two client certificates get different serials
            // that the final assert can tell apart.
            oCertificate.SetSerialNumber(new BcBigInteger(62, new SecureRandom()));
            oCertificate.SetSubjectDN(new BcName("CN=" + sName));
            // A self-signed certificate uses its own name as the issuer. Otherwise the issuer's
            // .NET Subject string is parsed back into a name.
            oCertificate.SetIssuerDN(new BcName(oIssuer == null ? "CN=" + sName : oIssuer.Subject));
            // NotBefore is a day in the past, so the certificate is valid as soon as it is made.
            oCertificate.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            oCertificate.SetNotAfter(DateTime.UtcNow.AddDays(nDays));
            oCertificate.SetPublicKey(oKeys.Public);
            // A critical BasicConstraints extension, with CA set only on the self-signed
            // certificate, which is the one that signs the clients.
            oCertificate.AddExtension(Org.BouncyCastle.Asn1.X509.X509Extensions.BasicConstraints, true, new Org.BouncyCastle.Asn1.X509.BasicConstraints(oIssuer == null));
            // For a client, the signing key is the CA's private key. That key can only be read
            // because the CA was itself made here with Exportable.
            AsymmetricKeyParameter oSigningKey = oIssuer == null ? oKeys.Private : DotNetUtilities.GetKeyPair(oIssuer.PrivateKey).Private;
            var oStore = new Pkcs12StoreBuilder().Build();
            // The certificate and its private key are stored together as one PKCS#12 entry, so
            // X509Certificate2 loads both.
            oStore.SetKeyEntry("key", new AsymmetricKeyEntry(oKeys.Private), new[] { new X509CertificateEntry(oCertificate.Generate(new Asn1SignatureFactory("SHA256WITHRSA", oSigningKey))) });
            var oPfx = new MemoryStream();
            oStore.Save(oPfx, "pw".ToCharArray(), new SecureRandom());
            // Exportable keeps PrivateKey readable, which the signing step above and the Mono
            // store import below both need.
            return new X509Certificate2(oPfx.ToArray(), "pw", X509KeyStorageFlags.Exportable);
        }

        /// <summary>
        /// Puts the clients with their keys into Mono's CurrentUser\My and the CA into the trusted
        /// roots that Mono's chain check reads (or takes them out again).
        /// </summary>
        private static void MonoStore(X509Certificate2 oCA, X509Certificate2[] aoClients, bool bAdd)
        {
            // Loads Mono's store manager by its full assembly name. With throwOnError true, the
            // test fails at once when Mono.Security cannot be loaded.
            Type tManager = Type.GetType("Mono.Security.X509.X509StoreManager, Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756", true);
            Type tCertificate = tManager.Assembly.GetType("Mono.Security.X509.X509Certificate");
            Action<string, string, X509Certificate2> fStore = (sStores, sStore, oCert) =>
            {
                object oMonoCert = Activator.CreateInstance(tCertificate, oCert.RawData);
                // The private key goes onto the Mono certificate so that importing into Personal
                // stores the key along with it.
                tCertificate.GetProperty("RSA").SetValue(oMonoCert, oCert.PrivateKey);
                object oStores = tManager.GetProperty(sStores).GetValue(null);
                object oStore = oStores.GetType().GetProperty(sStore).GetValue(oStores);
                // Import or Remove is looked up with the Mono certificate type as its parameter
                // and called through reflection.
                oStore.GetType().GetMethod(bAdd ? "Import" : "Remove", new[] { tCertificate }).Invoke(oStore, new[] { oMonoCert });
                if (!bAdd)
                {
                    // On removal, the key container named by the hex of the certificate's hash,
                    // without dashes, is opened. Disposing it with PersistKeyInCsp false deletes
                    // the stored key.
                    var oKeyName = new System.Security.Cryptography.CspParameters { KeyContainerName = BitConverter.ToString((byte[])tCertificate.GetProperty("Hash").GetValue(oMonoCert)).Replace("-", "") };
                    using (var oKey = new System.Security.Cryptography.RSACryptoServiceProvider(oKeyName)) { oKey.PersistKeyInCsp = false; }
                }
            };
            // The CA goes into the trusted roots of the NewCurrentUser stores, and each client
            // goes into CurrentUser's Personal store.
            fStore("NewCurrentUser", "TrustedRoot", oCA);
            foreach (X509Certificate2 oClient in aoClients) fStore("CurrentUser", "Personal", oClient);
        }

        #endregion
    }
}
