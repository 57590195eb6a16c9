using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace TelneVex
{
    /// <summary>
    /// Identifies this computer for the server's ban list.
    /// </summary>
    public static class ComputerIdentification
    {
        /// <summary>
        /// The physical address of the first network interface that has one, loopback left out;
        /// empty when there is none.
        /// </summary>
        public static string MacAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(Interface => Interface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(Interface => Interface.GetPhysicalAddress().ToString())
                .FirstOrDefault(Address => Address.Trim('0').Length > 0) ?? "";
        }

        /// <summary>
        /// A SHA-1 over the machine's name, processor count, operating system and physical address.
        /// </summary>
        public static string UniqueID()
        {
            string SFacts = string.Join("|", Environment.MachineName, Environment.ProcessorCount,
                                        Environment.OSVersion, Environment.Is64BitOperatingSystem, MacAddress());
            using (SHA1 SHash = SHA1.Create())
                return Hashing.ToHex(SHash.ComputeHash(Encoding.UTF8.GetBytes(SFacts)));
        }
    }
}
