// Stand-in for Ghostscript.NET: instead of loading the Ghostscript library it runs the Ghostscript
// program (gswin64c or gswin32c on Windows, gs elsewhere) found on the PATH.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Ghostscript.NET
{
    public enum GhostscriptLicense
    {
        GPL,
        AFPL,
        Artifex
    }

    public class GhostscriptLibraryNotInstalledException : Exception
    {
        public GhostscriptLibraryNotInstalledException()
            : base("The Ghostscript program was not found on the PATH.")
        {
        }
    }

    public class GhostscriptVersionInfo
    {
        public string ProgramPath { get; private set; }

        /// <summary>
        /// Finds the Ghostscript program on the PATH; the licence arguments are not used.
        /// </summary>
        public static GhostscriptVersionInfo GetLastInstalledVersion(GhostscriptLicense licenseType, GhostscriptLicense licenseTypeFilter)
        {
            var names = OperatingSystem.IsWindows() ? new[] { "gswin64c.exe", "gswin32c.exe" } : new[] { "gs" };
            var folders = (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator);
            var programPath = folders.SelectMany(folder => names.Select(name => Path.Combine(folder, name))).FirstOrDefault(File.Exists);
            if (programPath == null)
            {
                throw new GhostscriptLibraryNotInstalledException();
            }
            return new GhostscriptVersionInfo { ProgramPath = programPath };
        }
    }
}

namespace Ghostscript.NET.Rasterizer
{
    public class GhostscriptRasterizer : IDisposable
    {
        private string _pdfPath;
        private GhostscriptVersionInfo _version;

        public int PageCount { get; private set; }

        /// <summary>
        /// dllFromMemory is ignored here; in Ghostscript.NET it chooses whether the native
        /// Ghostscript library is loaded from memory.
        /// </summary>
        public void Open(string path, GhostscriptVersionInfo version, bool dllFromMemory)
        {
            _pdfPath = Path.GetFullPath(path);
            _version = version;
            var escapedPath = _pdfPath.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var output = Run("-q", "-dNODISPLAY", "-dBATCH", "--permit-file-read=" + _pdfPath,
                "-c", "(" + escapedPath + ") (r) file runpdfbegin pdfpagecount = quit");
            PageCount = int.Parse(output.Trim());
        }

        /// <summary>
        /// Renders page pageNumber (from 1) at the given resolution.
        /// </summary>
        public Image GetPage(int dpiX, int dpiY, int pageNumber)
        {
            var pngPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            try
            {
                Run("-q", "-dSAFER", "-dBATCH", "-dNOPAUSE", "-sDEVICE=png16m", "-r" + dpiX + "x" + dpiY,
                    "-dFirstPage=" + pageNumber, "-dLastPage=" + pageNumber, "-sOutputFile=" + pngPath, _pdfPath);
                return Image.FromStream(new MemoryStream(File.ReadAllBytes(pngPath)));
            }
            finally
            {
                File.Delete(pngPath);
            }
        }

        /// <summary>
        /// Only forgets the file path, since each call runs its own Ghostscript process; the
        /// library's rasterizer instead closes its Ghostscript instance.
        /// </summary>
        public void Dispose()
        {
            _pdfPath = null;
        }

        private string Run(params string[] arguments)
        {
            var startInfo = new ProcessStartInfo(_version.ProgramPath)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            foreach (var argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }
            using (var process = Process.Start(startInfo))
            {
                var output = process.StandardOutput.ReadToEnd();
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("Ghostscript failed: " + error);
                }
                return output;
            }
        }
    }
}
