/* Stand-in for kernel32's GetVolumeInformation, which Telririx.Unit.Library.Computer imports and
   Mono does not have. Built as libkernel32.so beside Bits.exe, so that Mono's DllImport of
   "kernel32.dll" finds it. It answers from the file system that holds the root it is given: the
   serial number is statvfs's f_fsid, the name and file system name are left empty. */
#include <sys/statvfs.h>

int GetVolumeInformation(const char *rootPathName, char *volumeNameBuffer, int volumeNameSize,
                         unsigned int *volumeSerialNumber, unsigned int *maximumComponentLength,
                         unsigned int *fileSystemFlags, char *fileSystemNameBuffer, int fileSystemNameSize)
{
    struct statvfs st;
    if (statvfs(rootPathName, &st) != 0)
        return 0;
    if (volumeNameBuffer && volumeNameSize > 0)
        volumeNameBuffer[0] = '\0';
    if (fileSystemNameBuffer && fileSystemNameSize > 0)
        fileSystemNameBuffer[0] = '\0';
    if (volumeSerialNumber)
        *volumeSerialNumber = (unsigned int)st.f_fsid;
    if (maximumComponentLength)
        *maximumComponentLength = (unsigned int)st.f_namemax;
    if (fileSystemFlags)
        *fileSystemFlags = 0;
    return 1;
}
