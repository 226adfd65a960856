using System;
using System.Drawing;

namespace BufferedPainting
{
    /// <summary>
    /// Provides event data for the <see cref="BufferedPaintController.Painting"/> event.
    /// </summary>
    public class BufferedPaintEventArgs<TState> : EventArgs
    {
        /// <summary>
        /// The state of the control that triggered the painting.
        /// </summary>
        public TState State { get; private set; }

        /// <summary>
        /// The graphics object that can be used to modify the drawing.
        /// This graphics object is cached and reused as long as the
        /// <see cref="BufferedPaintController"/> is active.
        /// </summary>
        public Graphics Graphics { get; private set; }

        /// <summary>
        /// Creates a new instance of the <see cref="BufferedPaintEventArgs{TState}"/> class.
        /// </summary>
        /// <param name="state">The state of the control that triggered the painting.</param>
        /// <param name="graphics">Graphics object that can be used to modify the drawing.</param>
        public BufferedPaintEventArgs(TState state, Graphics graphics)
        {
            // The Graphics is passed through as given. Because the controller caches and reuses
            // it, a handler should draw on it only during the event and should not dispose it or
            // keep it.
            State = state;
            Graphics = graphics;
        }
    }
}
