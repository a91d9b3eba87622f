/*
 * Keeps a client session with a server over one registered GenuineTcp remoting channel. Login
 * registers the channel once, builds a gtcp URL, sets up a zero-proof-authorization key provider
 * under a global key name, and sends a serialized, compressed DXLogin over the "dxchs" direct
 * exchange inside that security context. If asked, it then creates a TripleDES key and IV and
 * sends them RSA-encrypted with the parameters the server returned. Relogin and Logout reuse the
 * URL, host and key that Login stored, so Login must run first. Instance creates the object
 * lazily, and Reset unregisters the channel and clears the instance.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Channels;
using System.Windows.Forms;
using System.Security.Cryptography;

using Belikov.GenuineChannels;
using Belikov.GenuineChannels.DotNetRemotingLayer;
using Belikov.GenuineChannels.GenuineTcp;
using Belikov.GenuineChannels.Security;
using Belikov.GenuineChannels.Security.ZeroProofAuthorization;
using Belikov.GenuineChannels.TransportContext;

using LanveViaCompressor;
using DXChannels;
using DXChannels.DXQueries;

namespace MelraVan
{
    public class RemoteServices
    {
        private GenuineTcpChannel _genuineTcpChannel = null;
        private KeyProvider_ZpaClient _keyProvider_ZpaClient = null;
        private DXServerLoginResult _serverLoginResult = null;
        private SplashForm _splash;
        private string _strLogin;
        /// <summary>
        /// Created on first use of Instance and cleared by Reset.
        /// </summary>
        private static RemoteServices _instance;
        private HostInformation _hostInfo;
        private string _strServerUrl;
        /// <summary>
        /// Session key; null after a login without encryption. Relogin and InternalLogout check it
        /// to choose between the encrypted and plain paths.
        /// </summary>
        private TripleDESCryptoServiceProvider _tdes;

        private string _serverName;
        private string _serverDescription;

        public RemoteServices()
        {
        }


        public static RemoteServices Instance
        {
            get
            {
                if (null == _instance)
                    _instance = new RemoteServices();
                return _instance;
            }
        }

        /// <summary>
        /// After Reset, the next use of Instance yields a new object with no channel or login
        /// state, so Login must run again. Any reference to the old object still held elsewhere has
        /// a null channel.
        /// </summary>
        public void Reset()
        {
            System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(_genuineTcpChannel); 
            _genuineTcpChannel = null;

            _instance = null;
        }

        public GenuineTcpChannel GenuineTcpChannel
        {
            get
            {
                return _genuineTcpChannel;
            }
        }

        public void ShowSplash()
        {
            if (_splash == null)
                _splash = new SplashForm();
            _splash.Show();
        }

        public void CloseSplash()
        {
            if (_splash != null)
            {
                _splash.Close();
                _splash = null;
            }
        }

        public string LoginName
        {
            get
            {
                return _strLogin;
            }
        }

        public string ServerName
        {
            get
            {
                return _serverName;
            }
        }

        public string ServerDescription
        {
            get
            {
                return _serverDescription;
            }
        }

        public HostInformation HostInformation
        {
            get
            {
                return _hostInfo;
            }
        }

        /// <summary>
        /// Returns null until Login has created the channel.
        /// </summary>
        public ITransportContext ITransportContext
        {
            get
            {
                ITransportContext context = null;
                if (null != _genuineTcpChannel)
                {
                    context = _genuineTcpChannel.ITransportContext;
                }
                return context;
            }
        }

        public DXServerLoginResult ServerLoginResult
        {
            get
            {
                return _serverLoginResult;
            }
        }


        public TripleDESCryptoServiceProvider TDes
        {
            get
            {
                return _tdes;
            }
        }

        public void Login(string strServer, string strServerDescription, string strPort, string strLogin, string strPwd, bool bCrypt, Form parent)
        {
            // Only the first Login on an instance creates and registers the channel; later calls
            // reuse it.
            if (null == _genuineTcpChannel)
            {
                System.Collections.Hashtable properties = new System.Collections.Hashtable();
                properties["InvocationTimeout"] = "30000";
                properties["Name"] = "LanveViaChannel";
                properties["MaxQueuedItems"] = "10000";
                properties["Compression"] = "false";
                _genuineTcpChannel = new GenuineTcpChannel(properties, null, null);

                System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(_genuineTcpChannel);
            }

            _strServerUrl = String.Format("gtcp://{0}:{1}", strServer, strPort);
            _hostInfo = _genuineTcpChannel.ITransportContext.KnownHosts[_strServerUrl];
            // The key provider is registered globally once, and later logins only replace its
            // credentials.
            if (null == _keyProvider_ZpaClient)
            {
                _keyProvider_ZpaClient = new KeyProvider_ZpaClient(ZpaFeatureFlags.None, null, null);
                SecuritySessionServices.SetGlobalKey("/LanveVia/Login/ZPA", _keyProvider_ZpaClient);
            }

            _keyProvider_ZpaClient.Login = strLogin;
            _keyProvider_ZpaClient.Password = strPwd;
            // Requests sent inside this block use the session parameters named by the same key as
            // the provider above, so the login travels under ZPA with the credentials just set.
            using (SecurityContextKeeper sck = new SecurityContextKeeper(new SecuritySessionParameters("/LanveVia/Login/ZPA")))
            {
                _serverLoginResult = InternalLogin(bCrypt);
            }
            _strLogin = strLogin;
            _serverName = strServer;
            _serverDescription = strServerDescription;
        }

        /// <summary>
        /// Returns at once; the logout message is sent on a new thread.
        /// </summary>
        public void Logout()
        {
            System.Threading.Thread th = new System.Threading.Thread(InternalLogout);
            th.Start();
        }

        private void InternalLogout()
        {
            // Any failure while sending is caught and dropped, so the caller gets no signal about
            // whether the server received the logout.
            try
            {
                ICryptoTransform encrypt = null;
                Stream response = new MemoryStream();
                BinaryWriter response_writer = new BinaryWriter(response);
                DXChannelData channelData = new DXChannelData(new DXLogout());
                channelData.Serialize(response_writer);
                response.Seek(0, SeekOrigin.Begin);
                // With no session key the transform stays null, and Compress gets null, the same
                // as on the unencrypted login path.
                if (_tdes != null)
                {
                    encrypt = _tdes.CreateEncryptor(_tdes.Key, _tdes.IV);
                }
                _genuineTcpChannel.ITransportContext.DirectExchangeManager.SendSync(_hostInfo, "dxchs", LanveViaDataCompressor.Compress(response, encrypt));
            }
            catch
            {
            }
        }

        /// <summary>
        /// The reply starts with a boolean. If it is true, the rest is a BinaryFormatter-serialized
        /// exception, which is rethrown with the same message and the original as the inner
        /// exception. If it is false, an Int32 follows, then the login result. The result's
        /// type-name map is then given to DXQueryTypesHolder.
        /// </summary>
        private DXServerLoginResult InternalLogin(bool bCrypt)
        {
            Stream request = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(request);
            DXLogin login = new DXLogin("2.1.20.10");
            DXChannelData channelData = new DXChannelData(login);
            channelData.Serialize(writer);
            request.Seek(0, SeekOrigin.Begin);
            Stream response = _genuineTcpChannel.ITransportContext.DirectExchangeManager.SendSync(_hostInfo, "dxchs", LanveViaDataCompressor.Compress(request, null));
            Logger.Instance.WriteDescriptionString(login.GetDescriptionString(Logger.Instance), null);
            BinaryReader br = new BinaryReader(LanveViaDataCompressor.Decompress(response, null));
            if (br.ReadBoolean())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new ServerExceptionBinder();
                Exception ex = (Exception)formatter.Deserialize(br.BaseStream);
                throw new Exception(ex.Message, ex);
            }
            // The Int32 is read and discarded so the reader is positioned at the start of the
            // login result.
            br.ReadInt32();
            DXServerLoginResult loginResult = new DXServerLoginResult(br);
            DXQueryTypesHolder.SetTypeNamesToTypeId(loginResult.TypeNameToTypeId);
            // Cleared before the check, so a login without encryption drops any key left from an
            // earlier login, and later calls then take the plain path.
            _tdes = null;
            if (bCrypt)
            {
                Stream crypt_request = new MemoryStream();
                _tdes = new TripleDESCryptoServiceProvider();
                _tdes.GenerateKey();
                _tdes.GenerateIV();
                // Key and IV are each RSA-encrypted with the server's parameters from this login.
                // The message is compressed with a null transform because the server does not hold
                // the session key yet, and the reply is not read.
                DXChannelData cryptData = new DXChannelData(new DXSetSessionKey(CryptHelper.RSAEncrypt(_tdes.Key, loginResult.RSAParameters), CryptHelper.RSAEncrypt(_tdes.IV, loginResult.RSAParameters)));
                crypt_request = new MemoryStream();
                writer = new BinaryWriter(crypt_request);
                cryptData.Serialize(writer);
                crypt_request.Seek(0, SeekOrigin.Begin);
                _genuineTcpChannel.ITransportContext.DirectExchangeManager.SendSync(_hostInfo, "dxchs", LanveViaDataCompressor.Compress(crypt_request, null));
            }
            return loginResult;
        }

        /// <summary>
        /// Requires an earlier Login for the URL, channel and credentials. It rereads the host for
        /// the same URL, and if a session key existed it negotiates a new one through
        /// InternalLogin(true).
        /// </summary>
        public void Relogin()
        {
            using (SecurityContextKeeper sck = new SecurityContextKeeper(new SecuritySessionParameters("/LanveVia/Login/ZPA")))
            {
                _hostInfo = _genuineTcpChannel.ITransportContext.KnownHosts[_strServerUrl];
                if (_tdes != null)
                {
                    _serverLoginResult = InternalLogin(true); // relogin with encryption
                }
                else
                {
                    _serverLoginResult = InternalLogin(false); // relogin without encryption
                }
            }
        }

    }
}
