using System;

namespace Melvinor.AudioProcessing.Core
{
    /// <summary>
    /// One step of an ActionChain: the ActionProcessor reads Data from an action
    /// and sets it on the next one, whose InputDataType must match.
    /// </summary>
    public interface IAction
    {
        object Data { get; set; }
        Type InputDataType { get; }
        Type OutputDataType { get; }
    }
}
