using System;
using System.Collections;

namespace Tellaren
{
    /// <summary>
    /// Enumerable collection that signals changes through one parameterless event.
    /// </summary>
    public interface IObservable : IEnumerable
    {
        /// <summary>
        /// Raised when the state changes.
        /// </summary>
        event Action StateChangedHandler;
    }
}
