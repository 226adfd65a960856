/*
 * Subscribes a handler to ProcessPercentStatusChanged on construction and unsubscribes it on
 * Dispose, so a using block limits the subscription to its scope.
 */
using System;

namespace valreza.AF.Common.ProcessStatus
{
    public class DisposableProcessPercentEvent : IDisposable
    {
        private readonly IHasProcessPercentStatusEvent _hasProcessPercentStatusEvent;
        private readonly ProcessPercentStatusChangedEventHandler _hasProcessPercentStatusEventOnProcessPercentStatusChanged;

        public DisposableProcessPercentEvent(IHasProcessPercentStatusEvent hasProcessPercentStatusEvent, ProcessPercentStatusChangedEventHandler handler)
        {
            _hasProcessPercentStatusEvent = hasProcessPercentStatusEvent;
            // The handler is stored so that Dispose removes the same delegate that was added.
            _hasProcessPercentStatusEventOnProcessPercentStatusChanged = handler;

            _hasProcessPercentStatusEvent.ProcessPercentStatusChanged += _hasProcessPercentStatusEventOnProcessPercentStatusChanged;
        }

        public void Dispose()
        {
            _hasProcessPercentStatusEvent.ProcessPercentStatusChanged -=
                _hasProcessPercentStatusEventOnProcessPercentStatusChanged;
        }
    }
}
