/*
 * Lists a directory's files (as names without extension or as full paths) or subfolder names,
 * returning an empty array when the directory does not exist, and checks a proposed folder name.
 */
using System;
using System.IO;
using System.Linq;

namespace Utils
{
	public static class DirUtils
	{
		public static string[] GetFileNames(string path, string filter = "*")
		{
			var directory = new DirectoryInfo(path);
			try
			{
				// Only the last extension is stripped, so "a.b.txt" yields "a.b".
				return directory.GetFiles(filter).Select(f => Path.GetFileNameWithoutExtension(f.FullName)).ToArray();
			}
			catch (DirectoryNotFoundException)
			{
				// Only a missing directory is caught; other IO errors propagate.
				return Array.Empty<string>();
			}
		}

		public static string[] GetFolderNames(string path)
		{
			var directory = new DirectoryInfo(path);
			try
			{
				return directory.GetDirectories().Select(f => f.Name).ToArray();
			}
			catch (DirectoryNotFoundException)
			{
				return Array.Empty<string>();
			}
		}

		public static string[] GetFilePathes(string path, string filter = "*")
		{
			var directory = new DirectoryInfo(path);
			try
			{
				return directory.GetFiles(filter).Select(f => f.FullName).ToArray();
			}
			catch (DirectoryNotFoundException)
			{
				return Array.Empty<string>();
			}
		}

		public static bool IsDirectoryNameValid(string DirectoryName)
		{
			// The "con" check is case-sensitive, so "CON" passes.
			return !(Path.GetInvalidFileNameChars().Any(DirectoryName.Contains) || DirectoryName == "con" || DirectoryName == "") ;
		}
	}
}
