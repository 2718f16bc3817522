using System.IO;

namespace Melvinor.IO
{
    /// <summary>The data link to a device broke off while a command waited for its answer.</summary>
    public class DataLinkException : IOException
    {
        public DataLinkException(string message) : base(message)
        {
        }
    }
}
