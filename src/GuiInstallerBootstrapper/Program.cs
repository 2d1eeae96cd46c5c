using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace GuiInstallerBootstrapper 
{
    public sealed class Bootstrapper
    {
        static void Main() 
        {
            // create a temp folder name and filenames
            var tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));

            // A fresh GUID folder keeps this extraction from colliding with earlier or concurrent
            // runs.
            var extractPath = Path.Combine(tempPath, "VelraTec.exe");

            Directory.CreateDirectory(tempPath);

            // find the resource stream 
            var myAssembly = Assembly.GetExecutingAssembly();
            // The name is the default namespace plus the file name, and must match the embedded
            // resource exactly.
            var resourcePath = "GuiInstallerBootstrapper.VelraTec.exe";
            using (Stream resourceStream = myAssembly.GetManifestResourceStream(resourcePath))
            {
                using (FileStream fileStream = new FileStream(extractPath, FileMode.Create, FileAccess.Write))
                {
                    // let the assembly copy stuff from one stream to the other.
                    resourceStream.CopyTo(fileStream);
                }
            }

            // and kick off it
            using (var extracted = Process.Start(extractPath))
            {
                // Waiting keeps the folder from being deleted while the installer is still running
                // from it.
                extracted.WaitForExit();
            }

            // clean up
            Directory.Delete(tempPath, true);
            // This package sits directly in the temp directory, outside the GUID folder, so the
            // recursive delete above does not remove it.
            File.Delete(Path.Combine(Path.GetTempPath(), "VelraTec.msi"));
        }
    }
}
