using System.IO;

namespace WindowsUtility
{
	public static class UtilFiles
	{
		/// <summary>
		/// Clears the read-only flag of the folder, its files and its sub-folders.
		/// </summary>
		public static void RemoveReadOnly(string folder)
		{
			DirectoryInfo di = new DirectoryInfo(folder);
			di.Attributes &= ~FileAttributes.ReadOnly;
			foreach (FileInfo fi in di.GetFiles())
				fi.Attributes &= ~FileAttributes.ReadOnly;
			foreach (DirectoryInfo sub in di.GetDirectories())
				RemoveReadOnly(sub.FullName);
		}
	}
}
