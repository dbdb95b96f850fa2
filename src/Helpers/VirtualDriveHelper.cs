/*
 * Each public call builds a diskpart script and runs it through StartDiskPartProcess, which pipes
 * the lines to diskpart's standard input and logs its full output. AttachVirtualDisk chooses a
 * create-and-format script when the VHD file is missing and a plain attach otherwise.
 * ResetVirtualDisk detaches and deletes the file, so the next attach recreates it.
 * GetMountedVhdRootPath finds the mounted volume by label, not by drive letter.
 */
using System.Diagnostics;
using System.IO;

namespace LiveCapture.Helpers
{
    /// <summary>
    /// Drives diskpart to create, attach and detach a fixed VHD under .\temp, mounted as drive Z
    /// with volume label IXRATIA.
    /// </summary>
    public static class VirtualDriveHelper
    {
        public static void AttachVirtualDisk()
        {
            Logger.Info("Enter");

            StartDiskPartProcess(GetAttachCommands());
        }

        public static void DetachVirtualDisk()
        {
            Logger.Info("Enter");

            StartDiskPartProcess(GetDetachCommands());
        }

        private static void StartDiskPartProcess(string[] commands)
        {
            Logger.Info("Enter");

            // Redirecting input and output lets the script be piped in and the result read back
            // with no console window.
            using var p = new Process
            {
                StartInfo =
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    FileName = @"C:\Windows\System32\diskpart.exe",
                    RedirectStandardInput = true,
                    CreateNoWindow = true
                }
            };
            p.Start();
            // Every script ends with exit, which makes diskpart quit. ReadToEnd returns only once
            // diskpart closes its output, and standard input is never closed here, so a script
            // without exit would block.
            WriteLineToDiskPart(p, commands);
            Logger.Info(p.StandardOutput.ReadToEnd());
            p.WaitForExit();
        }

        private static void WriteLineToDiskPart(Process p, string[] commands)
        {
            foreach (var c in commands)
            {
                p.StandardInput.WriteLine(c);
            }
        }

        private static string[] GetAttachCommands()
        {
            Logger.Info("Enter");

            var actualVhdFilePath = GetVhdFilePath();
            Logger.Debug("Vhd file path: {0}", actualVhdFilePath);

            string[] commands;
            // A missing file means the disk has to be created, partitioned and formatted before it
            // can be mounted.
            if (!File.Exists(actualVhdFilePath))
            {
                commands = GetCreateDiskCommands(actualVhdFilePath);
            }
            else
            {
                commands = new[]
                {
                    $"select vdisk file=\"{actualVhdFilePath}\"",
                    "attach vdisk",
                    "select partition 1",
                    "assign letter=Z",
                    "exit"
                };
            }
            return commands;
        }

        private static string[] GetCreateDiskCommands(string vhdFilePath)
        {
            Logger.Info("Enter");

            var commands = new[]
            {
                $"create vdisk file=\"{vhdFilePath}\" maximum=5000 type=fixed noerr",
                $"select vdisk file=\"{vhdFilePath}\"",
                "attach vdisk",
                "create partition primary noerr",
                "assign letter=Z noerr",
                "format fs=fat32 label=\"IXRATIA\" quick noerr",
                "exit"
            };
            return commands;
        }

        private static string[] GetDetachCommands()
        {
            Logger.Info("Enter");

            return new[]
            {
                $"select vdisk file=\"{GetVhdFilePath()}\"",
                "detach vdisk",
                "exit"
            };
        }

        public static string GetMountedVhdRootPath()
        {
            Logger.Info("Enter");

            var ret = string.Empty;

            var drives = DriveInfo.GetDrives();
            foreach (var d in drives)
            {
                if (d.IsReady)
                {
                    // Only ready drives are checked, because VolumeLabel throws on a drive that is
                    // not ready. The first drive labelled IXRATIA is returned, and an empty string
                    // if none matches.
                    if ("IXRATIA".Equals(d.VolumeLabel))
                    {
                        return d.RootDirectory.FullName;
                    }
                }
            }

            return ret;
        }

        public static void ResetVirtualDisk()
        {
            Logger.Info("Enter");

            var vhdFilePath = GetVhdFilePath();
            // With no VHD file there is nothing to detach or delete, so reset does nothing.
            if (File.Exists(vhdFilePath))
            {
                DetachVirtualDisk();
                File.Delete(vhdFilePath);
            }
        }

        private static string GetVhdFilePath()
        {
            Logger.Info("Enter");

            var tmpDirInfo = new DirectoryInfo(@".\temp\");
            // .\temp is resolved against the current working directory and created if absent;
            // FullName gives diskpart an absolute path.
            if (!tmpDirInfo.Exists) { tmpDirInfo.Create(); }

            return Path.Combine(tmpDirInfo.FullName, "abxcs.vhd");
        }
    }
}
