// Stand-in for the PCLCrypto package (not served here): the MAC members that Paynetz calls,
// handing on to System.Security.Cryptography.
using System;
using System.IO;
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum MacAlgorithm { HmacSha512 }

    public static class WinRTCrypto
    {
        public static MacAlgorithmProvider MacAlgorithmProvider { get; } = new MacAlgorithmProvider();
    }

    public class MacAlgorithmProvider
    {
        /// <summary>
        /// The argument is ignored: every hash made here is HMAC-SHA512, the one algorithm this
        /// enum offers.
        /// </summary>
        public MacAlgorithmProvider OpenAlgorithm(MacAlgorithm algorithm)
        {
            return this;
        }

        public CryptographicHash CreateHash(byte[] keyMaterial)
        {
            return new CryptographicHash(new HMACSHA512(keyMaterial));
        }
    }

    public class CryptographicHash
    {
        readonly HMAC hmac;
        readonly MemoryStream data = new MemoryStream();

        internal CryptographicHash(HMAC hmac)
        {
            this.hmac = hmac;
        }

        public void Append(byte[] data)
        {
            this.data.Write(data, 0, data.Length);
        }

        public byte[] GetValueAndReset()
        {
            byte[] value = hmac.ComputeHash(data.ToArray());
            data.SetLength(0);
            return value;
        }
    }
}
