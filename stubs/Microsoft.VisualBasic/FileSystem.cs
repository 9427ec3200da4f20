// Stand-in for the part of the framework's Microsoft.VisualBasic that the program calls, which Mono
// lacks: "the Recycle Bin" here is the freedesktop Trash under the user's data folder.
using System;
using System.IO;

namespace Microsoft.VisualBasic.FileIO
{
    public enum UIOption { OnlyErrorDialogs }

    public enum RecycleOption { SendToRecycleBin }

    public static class FileSystem
    {
        /// <summary>
        /// Both option arguments are ignored here, so a failure throws without any dialog, unlike
        /// the framework's method, which shows an error dialog for OnlyErrorDialogs.
        /// </summary>
        public static void DeleteDirectory(string directory, UIOption showUI, RecycleOption recycle)
        {
            string source = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar);
            string trash = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Trash");
            string files = Path.Combine(trash, "files"), info = Path.Combine(trash, "info");
            Directory.CreateDirectory(files);
            Directory.CreateDirectory(info);
            string name = Path.GetFileName(source);
            for (int n = 1; Directory.Exists(Path.Combine(files, name)) || File.Exists(Path.Combine(files, name))
                || File.Exists(Path.Combine(info, name + ".trashinfo")); n++)
            {
                name = Path.GetFileName(source) + "." + n;
            }
            File.WriteAllText(Path.Combine(info, name + ".trashinfo"), "[Trash Info]\nPath=" + source
                + "\nDeletionDate=" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "\n");
            try
            {
                Directory.Move(source, Path.Combine(files, name));
            }
            catch (Exception)
            {
                File.Delete(Path.Combine(info, name + ".trashinfo"));
                throw;
            }
        }
    }
}
