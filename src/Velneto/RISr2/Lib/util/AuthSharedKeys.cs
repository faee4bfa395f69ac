/*
 * Holds one process-wide instance, built on the first read of Instance. It reads the SecurityKey
 * app setting and stores its MD5 hash as 32 uppercase hex characters. A missing or empty setting
 * throws; the failure is logged and rethrown, and _instance stays null, so the next access tries
 * again.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using Velneto.RISr2.Lib.DAO;
using Velneto.RISr2.Lib.LogWriter;

namespace Velneto.RISr2.Lib.util
{
    //getting SecurityKey 
    public class AuthSharedKeys
    {
        private AuthSharedKeys(string securityKey) 
        {
            SecurityKey = securityKey;
        }

        /// <summary>
        /// The public setter lets callers replace or reset the cached instance directly.
        /// </summary>
        public static AuthSharedKeys _instance { get; set; }
        public static AuthSharedKeys Instance
        {
            get
            {
                if (_instance == null)
                {
                    try
                    {
                        var securityKey = ConfigurationManager.AppSettings["SecurityKey"];
                        if(String.IsNullOrEmpty(securityKey))
                        {
                            throw new Exception("securityKey is empty");
                        }

                        var hashStr = CalculateMD5Hash(securityKey);
                        _instance = new AuthSharedKeys(hashStr);
                    }
                    catch (Exception exp)
                    {
                        LogManager.GetCachedLogger("Authentication").Info("AuthSharedKeys: Failed to get security key. " + exp);
                        //If for any reason the security key has some invalid value,
                        //then raise the  exception.
                        throw;
                    }
                }
                return _instance;
            }
        }
        public string SecurityKey { get; private set; }

        /// <summary>
        /// Constant identifiers, unrelated to SecurityKey.
        /// </summary>
        public string RISAppResource
        {
            get { return "http://LanvirioRISResourceApp.example"; }
        }

        public string RISAppIssuer
        {
            get { return "LanvirioVueRISIssuer"; }
        }

        private static string CalculateMD5Hash(string input)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            // ASCII turns any non-ASCII character into '?', so keys differing only in such
            // characters hash the same.
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // Each of the 16 hash bytes becomes two uppercase hex digits, giving 32
                // characters; for example, byte 0x0A becomes "0A".
                sb.Append(hash[i].ToString("X2"));
            }      
            return sb.ToString();
        }
    }
}
