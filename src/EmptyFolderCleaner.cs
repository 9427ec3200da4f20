/*
 * Reads a text file of directory paths and removes each one that exists, either by moving it into
 * a numbered backup subfolder, by sending it to the Recycle Bin, or by deleting it permanently, as
 * the arguments choose. A failure on one path is recorded in the shared err string and does not
 * stop the run. The exception handlers append to the same string, and at the end the removal count
 * and the errors are written out together.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using Microsoft.VisualBasic.FileIO;

namespace DeleteEmptyFolders
{
    static class Program
    {
        /// <summary>
        /// Collects one line per failure, each ending in \r\n; both Main and the ExceptionsHelper
        /// handlers append to it.
        /// </summary>
        public static string err = "";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ExceptionsHelper.AddUnhandledExceptionHandlers();
            // cnt counts every line read, including skipped and failed ones, and names the backup
            // subfolders; ccnt counts only the folders actually removed.
            int cnt = 0;
            int ccnt = 0;

            // Strips one pair of surrounding double quotes from each argument.
            for (int bs = 0; bs < args.Length; bs++) {
                if (args[bs].StartsWith("\"") && args[bs].EndsWith("\"")) {
                    args[bs] = args[bs].Substring(1, args[bs].Length - 2);
                }
            }

            // Creates the backup root before the loop so that each move has an existing parent.
            if (args.Length == 3 && args[1].ToLower() == "backup") {
                Directory.CreateDirectory(args[2]);
            }
            using (StreamReader srFiles = new StreamReader(args[0]))
            {
                string filename;
                while ((filename = srFiles.ReadLine()) != null)
                {
                    try
                    {
				        if (Directory.Exists(filename)) 
					    {
                            if (args.Length == 3 && args[1].ToLower() == "backup")
                            {
                                // cnt follows the line position, so the third line goes to
                                // backup\2 even if earlier lines were skipped.
                                MoveDirectory(filename, Path.Combine(args[2], cnt.ToString()), true); ;
                            }
                            else if (args.Length == 2 && args[1].ToLower() == "recycle")
                            {
                                FileSystem.DeleteDirectory(filename, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                            }
                            else
                            {
                                Directory.Delete(filename, true);
                            }
                            ccnt++;
                        }
				    }
			        catch(Exception ex)
			        {    
				        err += filename + " - " + ex.Message + "\r\n";
			        }
                    finally
                    {
                        // Runs after success, skip and failure alike, keeping backup names aligned
                        // with line positions.
                        ++cnt;
                    }
                }
            }
            // Two removals and one failure give |||2|||C:\a - message\r\n.
            err = "|||" + ccnt.ToString() + "|||" + err;
            Console.Out.Write(err);
            if (err == String.Empty)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        public static void MoveDirectory(string strSourceDir, string strDestDir, bool bDelSource)
        {
            if (Directory.Exists(strSourceDir))
            {
                // Directory.Move cannot cross volumes, so the roots (such as C:\) are compared to
                // choose between a direct move and a copy followed by a delete.
                if (Directory.GetDirectoryRoot(strSourceDir) == Directory.GetDirectoryRoot(strDestDir))
                {
                    // just move it because both folders are on the same drive
                    Directory.Move(strSourceDir, strDestDir);
                }
                else
                {
                    // different drive copy individually... then delete the source
                    try
                    {
                        CopyDirectory(new DirectoryInfo(strSourceDir), new DirectoryInfo(strDestDir));
                        if (bDelSource) Directory.Delete(strSourceDir, true);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the source tree under the destination recursively; CopyTo without overwrite
        /// throws if a file already exists, and Main's per-path catch records that exception.
        /// </summary>
        private static void CopyDirectory(DirectoryInfo diSourceDir, DirectoryInfo diDestDir)
        {
            if (!diDestDir.Exists) diDestDir.Create();

            foreach (FileInfo file in diSourceDir.GetFiles())
            {
                file.CopyTo(Path.Combine(diDestDir.FullName, file.Name));
            }

            foreach (DirectoryInfo dir in diSourceDir.GetDirectories())
            {
                CopyDirectory(dir, new DirectoryInfo(Path.Combine(diDestDir.FullName, dir.Name)));
            }
        }
    }

    internal class ExceptionsHelper
    {
        public static void AddUnhandledExceptionHandlers()
        {
            // Both handlers only append the exception message to Program.err.
            AppDomain.CurrentDomain.UnhandledException += myExceptionHandler;
            Application.ThreadException += myThreadExceptionHandler;
        }

        private static void myExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            Program.err += ex.Message + "\r\n";
        }

        private static void myThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            Program.err += e.Exception.Message + "\r\n";
        }
    }

}
