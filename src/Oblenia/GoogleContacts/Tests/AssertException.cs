using System;

namespace Oblenia.GoogleContacts.Tests
{
    /// <summary>
    /// Assertion exception
    /// </summary>
    public class AssertException : Exception
    {
        /// <summary>
        /// Create an assertion exception
        /// </summary>
        /// <param name="expected">Expected value</param>
        /// <param name="actual">Actual value</param>
        public AssertException(object expected, object actual)
            : base(String.Format("Expected was {0} but actual is {1}", expected, actual))
        { }
    }
}
