/*
 * Works out storage root folders from where the executable lives. Each method starts from a folder
 * under the user's application data and replaces it only when the executable sits below the root
 * of a drive labelled HW1. In that case, the first ready drive with the matching label (VARS, BITS
 * or REG) supplies the root, and the executable's own drive is the fallback. The three methods
 * share this logic and differ only in label and subfolder.
 */
using System;
using System.IO;

namespace Platform.Common {
	public class Paths {
		public static string GetVarsRoot(string exePath, string unitID) {
			string result = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Telririx\" + unitID);
			string exeFolderPath = Path.GetDirectoryName(exePath);

			// The check needs a folder below a drive root: "E:\App" (length 6) qualifies, but an
			// executable at "E:\" (length 3) keeps the application-data default, as do UNC paths,
			// whose second character is not a colon.
			if ((exeFolderPath.Length > 3) && (exeFolderPath[1] == ':')) {
				DriveInfo driveInfo = new DriveInfo(exeFolderPath.Substring(0, 1));
				if (driveInfo.VolumeLabel == "HW1") {
					string driveInfoVars = null;
					// The first ready drive labelled VARS wins, and drives that throw while being
					// queried are skipped. For example, running from E:\App on HW1 with F:
					// labelled VARS gives F:\Vars\Telririx\<unitID>; otherwise the result is
					// E:\Vars\Telririx\<unitID>.
					foreach (DriveInfo dr in DriveInfo.GetDrives()) {
						try {
							if (dr.IsReady && (dr.VolumeLabel == "VARS")) {
								driveInfoVars = Path.Combine(dr.RootDirectory.ToString(), @"Vars\Telririx\" + unitID);
								break;
							}
						} catch {
						}
					}
					if (driveInfoVars != null) {
						result = driveInfoVars;
					} else {
						result = Path.Combine(driveInfo.RootDirectory.ToString(), @"Vars\Telririx\" + unitID);
					}
				}
			}
			return result;
		}

		public static string GetBitsRoot(string exePath) {
			string result = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Telririx\Bits");
			string exeFolderPath = Path.GetDirectoryName(exePath);

			if ((exeFolderPath.Length > 3) && (exeFolderPath[1] == ':')) {
				DriveInfo driveInfo = new DriveInfo(exeFolderPath.Substring(0, 1));
				if (driveInfo.VolumeLabel == "HW1") {
					string driveInfoBits = null;
					foreach (DriveInfo dr in DriveInfo.GetDrives()) {
						try {
							if (dr.IsReady && (dr.VolumeLabel == "BITS")) {
								driveInfoBits = Path.Combine(dr.RootDirectory.ToString(), @"Bits");
								break;
							}
						} catch {
						}
					}
					// For example, running from E:\App on HW1 with G: labelled BITS gives G:\Bits;
					// with no ready BITS drive, the result is E:\Bits.
					if (driveInfoBits != null) {
						result = driveInfoBits;
					} else {
						result = Path.Combine(driveInfo.RootDirectory.ToString(), @"Bits");
					}
				}
			}
			return result;
		}

		public static string GetRegRoot(string exePath) {
			string result = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Telririx\Reg");
			string exeFolderPath = Path.GetDirectoryName(exePath);

			if ((exeFolderPath.Length > 3) && (exeFolderPath[1] == ':')) {
				DriveInfo driveInfo = new DriveInfo(exeFolderPath.Substring(0, 1));
				if (driveInfo.VolumeLabel == "HW1") {
					string driveInfoReg = null;
					foreach (DriveInfo dr in DriveInfo.GetDrives()) {
						try {
							if (dr.IsReady && (dr.VolumeLabel == "REG")) {
								driveInfoReg = Path.Combine(dr.RootDirectory.ToString(), @"Reg");
								break;
							}
						} catch {
						}
					}
					// This is the same choice as above with the REG label: a ready REG drive gives
					// its root plus Reg, and otherwise the executable's drive root plus Reg is
					// used.
					if (driveInfoReg != null) {
						result = driveInfoReg;
					} else {
						result = Path.Combine(driveInfo.RootDirectory.ToString(), @"Reg");
					}
				}
			}
			return result;
		}

	}
}
