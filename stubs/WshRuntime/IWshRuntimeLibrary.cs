// Stands in for IWshRuntimeLibrary, the COM interop of Windows Script Host (wshom.ocx) that the program makes shell
// shortcuts (.lnk) with: "send to" for uploads and "run at startup". A shortcut here is a small launcher script,
// written where the code asks, that starts the target with mono, its arguments and then those it is given.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Arguments { get; set; }
        void Save();
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly string _path;

        public WshShortcut(string path)
        {
            _path = path;
        }

        public string TargetPath { get; set; }
        public string Arguments { get; set; }

        public void Save()
        {
            File.WriteAllText(_path, "#!/bin/sh\nexec mono \"" + TargetPath + "\" " + Arguments + " \"$@\"\n");
        }
    }
}
