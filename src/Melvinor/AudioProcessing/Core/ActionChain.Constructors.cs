/*
 * Lets a chain be built empty, or from a given sequence of actions passed to its base.
 */
using System.Collections.Generic;

namespace Melvinor.AudioProcessing.Core
{
    public partial class ActionChain
    {
        public ActionChain()
        {
        }

        public ActionChain(IEnumerable<IAction> actions)
            : base(actions)
        {
        }
    }
}
