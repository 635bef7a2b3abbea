/*
 * Works out once, in the static constructor, whether the app counts as a trial, and builds a
 * version string marked with its license state. A trial license counts as a tryout unless IsOffer
 * finds that the stored code matches a hash built from the device ID. IsOffer also sets the offer
 * flag that Version reads, and it clears a stored code that does not match.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Phone.Marketplace;
using TVShow.ViewModels;

namespace TVShow
{
    public class AppVersion
    {
        const string v = "2.6";
        private static bool isoffer = false;
        private static bool isTryout = false;

        static AppVersion()
        {
            // Because of the short-circuit, IsOffer runs only under a trial license, so isoffer
            // stays false on a full license.
            isTryout = new LicenseInformation().IsTrial() && !IsOffer();
        }

        private static bool IsOffer()
        {
            if (!string.IsNullOrEmpty(TVShow.ViewModels.ViewModelLocator.MainStatic.Code))
            {
                SHA1Managed sha = new SHA1Managed();
                string deviceUniqueID = Utils.GetDeviceUniqueID();
                var s2 = String.Format("€$£{0}§~", new string(deviceUniqueID.Reverse().ToArray()));
                // The device ID is reversed, wrapped in the fixed characters, and SHA-1 hashed
                // over its UTF-16 bytes.
                byte[] mykey = sha.ComputeHash(Encoding.Unicode.GetBytes(s2));

                string deviceHashed = "";
                // The digest is written in reverse byte order as two-digit lowercase hex, so its
                // 20 bytes give 40 characters before the trailing "2".
                foreach (byte b in mykey.Reverse())
                {
                    if (b < 16)
                    {
                        deviceHashed += "0" + b.ToString("x");
                    }
                    else
                    {
                        deviceHashed += b.ToString("x");
                    }
                }
                deviceHashed += "2";
                isoffer = deviceHashed == ViewModelLocator.MainStatic.Code;
                // A code that does not match is cleared rather than kept.
                if (!isoffer) 
                    ViewModelLocator.MainStatic.Code = null;
                return isoffer;
            }
            else
            {
                return false;
            }
        }


        public static bool IsTryout
        {
            get { return isTryout; }
        }        

        public static String Version
        {
            get
            {
                // Gives "2.6" plus "o" for a matched code, otherwise "t" for a trial, e.g. "2.6t".
                return v + (isoffer ? "o" : (new Microsoft.Phone.Marketplace.LicenseInformation().IsTrial())?"t":"");
            }
        }
    }
}
