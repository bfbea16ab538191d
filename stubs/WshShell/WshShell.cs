// Stands in for the Windows Script Host shell object (COM, IWshRuntimeLibrary, CLSID 72C24DD5-D70A-438B-8A42-98424B88AFB8),
// which Mono cannot create: only the members the installer calls. Save writes a plain-text shortcut file
// (desktop-entry keys) at the given path instead of a binary .lnk.
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        int WindowStyle { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new Shortcut { FullName = PathLink };
        }

        class Shortcut : IWshShortcut
        {
            public string FullName;
            public string TargetPath { get; set; }
            public string WorkingDirectory { get; set; }
            public int WindowStyle { get; set; }
            public string IconLocation { get; set; }

            public void Save()
            {
                StringBuilder text = new StringBuilder("[Desktop Entry]\nType=Application\n");
                text.Append("Name=" + Path.GetFileNameWithoutExtension(FullName.Replace('\\', '/')) + "\n");
                text.Append("Exec=\"" + TargetPath + "\"\n");
                if (!string.IsNullOrEmpty(WorkingDirectory))
                {
                    text.Append("Path=" + WorkingDirectory + "\n");
                }
                if (!string.IsNullOrEmpty(IconLocation))
                {
                    text.Append("Icon=" + IconLocation + "\n");
                }
                File.WriteAllText(FullName, text.ToString());
            }
        }
    }
}
