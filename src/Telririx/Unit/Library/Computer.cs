using System.Runtime.InteropServices;
using System.Text;

namespace Telririx.Unit.Library
{
    public class Computer
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize, out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemNameBuffer, int fileSystemNameSize);

        /// <summary>
        /// Returns the serial number of the volume holding root as hex text, or null when the
        /// volume cannot be read.
        /// </summary>
        public string GetVolumeSerialNumber(string root)
        {
            StringBuilder volumeName = new StringBuilder(261);
            StringBuilder fileSystemName = new StringBuilder(261);
            uint serialNumber, maximumComponentLength, fileSystemFlags;
            if (!GetVolumeInformation(root, volumeName, volumeName.Capacity, out serialNumber, out maximumComponentLength, out fileSystemFlags, fileSystemName, fileSystemName.Capacity))
                return null;
            return serialNumber.ToString("X");
        }
    }
}
