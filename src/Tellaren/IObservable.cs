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
        /// The newly assigned state on chang.
        /// </summary>
        event Action StateChangedHandler;
    }
}
