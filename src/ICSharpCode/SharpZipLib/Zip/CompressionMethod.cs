using System;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace ICSharpCode.SharpZipLib.Zip{
	/// <summary>
	/// Defines the contents of the general bit flags field for an archive entry.
	/// </summary>
	[Flags]
	public enum GeneralBitFlags {
		///<summary>
		/// Bit 0 if set indicates that the file is encrypted
		///</summary>
		Encrypted 			= 0x0001,
		
		/// <summary>
		/// Bits 1 and 2 - Two bits defining the compression method (only for Method 6 Imploding and 8,9 Deflating)
		/// </summary>
		Method				= 0x0006,
		
		/// <summary>
		/// Bit 3 if set indicates a trailing data descriptor is appended to the entry data
		/// </summary>
		Descriptor			= 0x0008,
		
		/// <summary>
		/// This is reserved by PKware for use in the central directory.
		/// </summary>
		ReservedPKware4 	= 0x0010,
		
		/// <summary>
		/// Bit 5 if set indicates a compressed patched data file.
		/// </summary>
		Patched				= 0x0020,
		
		/// <summary>
		/// Bit 6 if set indicates strong encryption has been used for this entry.
		/// </summary>
		StrongEncryption	= 0x0040,
		
		/// <summary>
		/// Bit 7 is currently unused.
		/// </summary>
		Unused7				= 0x0080,
		
		/// <summary>
		/// Bit 8 is currently unused.
		/// </summary>
		Unused8				= 0x0100,
		
		/// <summary>
		/// Bit 9 is currently unused.
		/// </summary>
		Unused9				= 0x0200,
		
		/// <summary>
		/// Bit 10 is currently unused.
		/// </summary>
		Unused10			= 0x0400,

		/// <summary>
		/// Bit 11 if set indicates the filename and
		/// comment fields for this file must be encoded using UTF-8.
		/// </summary>
		UnicodeText			= 0x0800,

		/// <summary>
		///	Bit 12 is documented as being reserved by PKware for enhanced compression.
		/// </summary>
		EnhancedCompress	= 0x1000,
		
		/// <summary>
		/// Bit 13 if set indicates that values in the local header are masked to hide
		/// their actual values, and the central directory is encrypted.
		///
		/// Used when encrypting the central directory contents.
		/// </summary>
		HeaderMasked		= 0x2000,

		/// <summary>
		/// Bit 14 is reserved by PKware for alternative streams and other internal uses
		/// </summary>
		ReservedPkware14	= 0x4000,
		
		/// <summary>
		/// Bit 15 is reserved by PKware for alternative streams and other internal uses
		/// </summary>
		ReservedPkware15   = 0x8000

	}
	
	/// <summary>
	/// Identifies the encryption algorithm used for an entry
	/// </summary>
	public enum EncryptionAlgorithm
	{
		/// <summary>
		/// No encryption has been used.
		/// </summary>
		None			= 0,
		/// <summary>
		/// Encrypted using PKZIP 2.0 or 'classic' encryption.
		/// </summary>
		PkzipClassic	= 1,
		/// <summary>
		/// Strong encryption algorithm ids as stored in the archive header.
		/// </summary>
		Des = 0x6601,
		RC2 = 0x6602,
		TripleDes168 = 0x6603,
		TripleDes112 = 0x6609,
		Aes128 = 0x660e,
		Aes192 = 0x660f,
		Aes256 = 0x6610,
		RC2Corrected = 0x6702,
		Blowfish = 0x6720,
		Twofish = 0x6721,
		RC4 = 0x6801,
		/// <summary>
		/// An unknown algorithm
		/// </summary>
		Unknown = 0xffff
	}

    /// <summary>
    /// Compression methods for zip entries.
    /// </summary>
    public enum CompressionMethod
	{
		/// <summary>
		/// A direct copy of the file contents is held in the archive.
		/// </summary>
		Stored = 0,
		/// <summary>
		/// Common Zip compression method using a sliding dictionary
		/// of up to 32KB and secondary compression from Huffman/Shannon-Fano trees.
		/// </summary>
		Deflated = 8,
        /// <summary>
        /// An extension to deflate with a 64KB window.
        /// </summary>
        Deflate64 = 9,
        /// <summary>
        /// The BZip2 compression method.
        /// </summary>
        BZip2 = 11,
		/// <summary>
		/// WinZip special for AES encryption.
		/// </summary>
		WinZipAES = 99,
	}
	
	/// <summary>
	/// Identifies the host system and thus the ability to unpack the external file attributes
	/// </summary>
	public enum HostSystemID
	{
		/// <summary>
		/// The high byte of the archive entry's version-made-by field holds this value and decides
		/// how external attributes are read.
		/// </summary>
		Msdos		= 0,  		// MS/DOS
		Amiga		= 1,		// Amiga
		OpenVms		= 2,		// OpenVMS
		Unix		= 3,		// Unix
		VMCms		= 4,		// VM/CMS
		AtariST		= 5,		// Atari ST
		OS2			= 6,		// OS/2 H.P.F.S.
		Macintosh	= 7,		// Macintosh
		ZSystem		= 8,		// Z-System
		Cpm			= 9,		// CP/M
		WindowsNT	= 10,		// Windows NT/TOS
		MVS			= 11,		// MVS (OS/390 - Z/OS)
		Vse			= 12,		// VSE
		AcornRisc	= 13,		// Acorn Risc
		Vfat		= 14,		// VFAT
		AlternateMvs = 15, 		// Alternate MVS
		BeOS		= 16, 		// BeOS
		Tandem		= 17, 		// Tandem
		OS400		= 18, 		// OS400
		OSX			= 19, 		// OS/X (Darwin)
		WinZipAES	= 99, 		// WinZip - AES encrypted
	}
}
