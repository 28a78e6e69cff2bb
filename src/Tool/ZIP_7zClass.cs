/*
 * Runs an external 7z.exe, found beside the application, to unpack nested archives and to pack a
 * directory. Both public methods build a 7-Zip command line and pass it to RunProcess. RunProcess
 * waits for the process to end but does not read its exit code, so each caller judges success by
 * what appears on disk afterwards. DeCompress chains extractions, feeding each layer's output into
 * the next, and kills every running 7z process before its final layer. GetInstance hands out one
 * shared instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ToolsBag.Tool
{
    public class ZIP_7zClass
    {
        private static ZIP_7zClass _instance;

        private ZIP_7zClass()
        {

        }

        /// <summary>
        /// Creates the instance on the first call and returns that same instance on every later
        /// call.
        /// </summary>
        public static ZIP_7zClass GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ZIP_7zClass();
                return _instance;
            }
            return _instance;
        }


        /// <summary>
        /// These format constants are meant for the format argument of CompressDirectory, which
        /// places them right after the add command.
        /// </summary>
        public const String Format_7Z = "-t7z";

        public const String Format_GZIP = "-tgzip";

        public const String Format_ZIP = "-tzip";

        public const String Format_BZIP2 = "-tbzip2 ";

        public const String Format_TAR = "-ttar";

        public const String Format_ISO = "-tiso";

        public const String Format_UDF = "-tudf";


        /// <summary>
        /// Unpacks "time" nested layers. Every layer but the last goes into a new temp folder under
        /// the system temp path, and the last goes into tagDirPath. A time of zero or less skips the
        /// loop and returns false. Example with time=2, "C:\in\a.tar.gz" and "C:\out": layer 1 goes
        /// to %TEMP%\{guid}, then %TEMP%\{guid}\a.tar goes to C:\out.
        /// </summary>
        public bool DeCompress(String filePath, String tagDirPath, Int32 time)
        {
            bool result = false;

            // Kept out of tagDirPath, so that its cleanup cannot delete extracted output and the
            // check after the last layer does not count it.
            string tmpFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Any existing folder at that path is removed, so leftovers cannot be read as the next
            // layer.
            if (Directory.Exists(tmpFilePath))
            {
                Directory.Delete(tmpFilePath, true);
            }
            Directory.CreateDirectory(tmpFilePath);
            Directory.CreateDirectory(tagDirPath);

            for (int i = 0; i < time; i++)
            {
                if (i != (time - 1))
                {
                    // x extracts with paths kept, -o sets the output folder, -r recurses and -aoa
                    // overwrites existing files without asking.
                    string arguments =
                        string.Format(
                            " x \"{0}\" -o\"{1}\" -r -aoa ", filePath, tmpFilePath);

                    if (!RunProcess(arguments))
                    {
                        result = false;
                        break;
                    }

                    // The next layer is taken to be the extracted file named like the current one
                    // minus its last extension, e.g. a.tar.gz gives {tmp}\a.tar. Only the final
                    // layer checks that this file exists.
                    filePath = Path.Combine(tmpFilePath, Path.GetFileNameWithoutExtension(filePath));

                    System.Threading.Thread.Sleep(500);
                }
                else
                {
                    if (!File.Exists(filePath))
                    {
                        result = false;
                        break;
                    }

                    // Ends every process named 7z on the machine, not only ones started here; any
                    // error is ignored.
                    KillProcess();

                    string arguments =
                        string.Format(
                            " x \"{0}\" -o\"{1}\" -r -aoa ", filePath, tagDirPath);

                    if (!RunProcess(arguments))
                    {
                        result = false;
                        break;
                    }

                    System.Threading.Thread.Sleep(500);

                    // 判断是否成功
                    var dirinfo = new DirectoryInfo(tagDirPath);
                    // Success means tagDirPath holds at least one top-level file or folder after
                    // the last extraction; entries already there before the call also count.
                    var fileDirCount = dirinfo.GetFiles().Length + dirinfo.GetDirectories().Length;
                    if (fileDirCount == 0)
                    {
                        result = false;
                        break;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }

            //删除临时文件夹的东西
            try
            {
                // A cleanup failure is only logged and does not change the returned result.
                if (Directory.Exists(tmpFilePath))
                {
                    Directory.Delete(tmpFilePath, true);
                }
            }
            catch (Exception ex)
            {
                SysLog.LogMessager.WriteError("7Z DeCompress failed:" + ex.Message);
            }

            return result;
        }

        public bool CompressDirectory(String strInDirectoryPath, String strOutFilePath, String format)
        {
            bool result = false;

            // a adds the directory to the archive at strOutFilePath, the format switch selects the
            // archive type, and -r recurses.
            string arguments =
                    string.Format(" a {2} \"{0}\" \"{1}\"  -r", strOutFilePath, strInDirectoryPath, format);

            if (RunProcess(arguments))
            {
                // The archive's presence is the success test, since RunProcess reports only that
                // 7z ran, not its exit code.
                if (File.Exists(strOutFilePath))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        #region ***************************外部process_7z.exe***************************

        private bool RunProcess(String arguments)
        {

            bool Result = false;
            string fileName = "7z.exe";

            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            // If 7z.exe is not in the application's base directory, nothing is started and false
            // is returned.
            if (!File.Exists(filePath))
            {
                return Result;
            }

            ProcessStartInfo procStartInfo = new ProcessStartInfo();
            procStartInfo.FileName = filePath;
            procStartInfo.Arguments = arguments;
            procStartInfo.UseShellExecute = false;
            procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            procStartInfo.CreateNoWindow = true;
            try
            {
                using (Process proc = Process.Start(procStartInfo))
                {
                    proc.WaitForExit();
                }
                // True once the process has exited, whatever its exit code; false only if starting
                // or waiting throws.
                Result = true;
            }
            catch
            {
                Result = false;
            }

            return Result;
        }

        private void KillProcess()
        {
            try
            {
                var procs = Process.GetProcessesByName("7z");

                if (procs != null && procs.Count() > 0)
                {
                    foreach (Process proc in procs)
                    {
                        proc.Kill();
                        proc.Dispose();
                    }
                }
            }
            catch
            {

            }
        }


        #endregion
    }
}
