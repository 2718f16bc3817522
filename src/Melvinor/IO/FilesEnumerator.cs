using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Melvinor.IO
{
    /// <summary>
    /// The names of the files a pattern such as <c>C:\dir\*.txt</c> matches. In the pipe folder <c>\\.\pipe\</c> it
    /// lists named pipes; Mono keeps them as sockets CoreFxPipe_&lt;name&gt; in the temp folder (those a server listens on).
    /// </summary>
    public class FilesEnumerator : IEnumerable<string>
    {
        private const string PIPE_FOLDER = @"\\.\pipe\";
        private const string MONO_PIPE_PREFIX = "CoreFxPipe_";

        private readonly string _pattern;

        public FilesEnumerator(string pattern)
        {
            _pattern = pattern;
        }

        public IEnumerator<string> GetEnumerator()
        {
            if (_pattern.StartsWith(PIPE_FOLDER, StringComparison.OrdinalIgnoreCase)) {
                string pattern = MONO_PIPE_PREFIX + _pattern.Substring(PIPE_FOLDER.Length);
                foreach (string file in Directory.GetFiles(Path.GetTempPath(), pattern)) {
                    string name = Path.GetFileName(file).Substring(MONO_PIPE_PREFIX.Length);
                    if (FuzzTec.NamedPipes20.NamedPipeClient.NamedPipeExists(name)) {
                        yield return name;
                    }
                }
            } else {
                foreach (string file in Directory.GetFiles(Path.GetDirectoryName(_pattern), Path.GetFileName(_pattern))) {
                    yield return Path.GetFileName(file);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
