using System;
using System.Drawing;
using System.Windows.Forms;

namespace BufferedPainting
{
    /// <summary>
    /// Specifies when a transition to a new image should begin.
    /// </summary>
    /// <see cref="BufferedPaintController.VisualStateTriggers"/>
    public class VisualStateTrigger<TState> : IEquatable<VisualStateTrigger<TState>>
    {
        /// <summary>
        /// Specifies what triggers the new state.
        /// </summary>
        public VisualStateTriggerTypes Type { get; private set; }

        /// <summary>
        /// The state to transition to.
        /// </summary>
        public TState State { get; private set; }

        /// <summary>
        /// Defines the bounds that when contained will trigger the transition.
        /// </summary>
        /// <remarks>
        /// This is only applicable for <see cref="VisualStateTriggerTypes.MouseEnterBounds"/> and <see cref="VisualStateTriggerTypes.MouseLeaveBounds"/>.
        /// All other triggers are using the bounds of the <see cref="BufferedPaintController"/>.
        /// </remarks>
        public Rectangle Bounds { get; set; }

        /// <summary>
        /// Specifies on which edges of the control the bounds are docked.
        /// </summary>
        /// <remarks>
        /// This is only applicable for <see cref="VisualStateTriggerTypes.MouseEnterBounds"/> and <see cref="VisualStateTriggerTypes.MouseLeaveBounds"/>.
        /// All other triggers are using the bounds of the <see cref="BufferedPaintController"/>.
        /// </remarks>
        public AnchorStyles Anchor { get; set; }

        /// <summary>
        /// Creates a new instalce of the <see cref="VisualStateTrigger{TState}"/> class.
        /// </summary>
        /// <param name="type">Specifies what triggers the new state.</param>
        /// <param name="state">The state to transition to.</param>
        /// <param name="bounds">Defines the bounds that when contained will trigger the transition.</param>
        /// <param name="anchor">Specifies on which edges of the control the bounds are docked.</param>
        /// <remarks>
        /// This is only applicable for <see cref="VisualStateTriggerTypes.MouseEnterBounds"/> and <see cref="VisualStateTriggerTypes.MouseLeaveBounds"/>.
        /// They're the only <see cref="VisualStateTriggerTypes"/> to use these values.
        /// </remarks>
        public VisualStateTrigger(VisualStateTriggerTypes type, TState state, Rectangle bounds = default(Rectangle), AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Left)
        {
            // Bounds defaults to an empty rectangle and Anchor to top-left. Both are stored
            // whatever the trigger type.
            Type = type;
            State = state;
            Bounds = bounds;
            Anchor = anchor;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Any VisualStateTrigger compares by type and state; every other type, and null, falls
            // to reference equality and so compares unequal.
            if (obj is VisualStateTrigger<TState>)
                return ((IEquatable<VisualStateTrigger<TState>>) this).Equals((VisualStateTrigger<TState>) obj);
            return base.Equals(obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash uses the same two fields as equality, and a null state counts as 0. Bounds
            // and Anchor are left out so that equal triggers always hash alike.
            return Type.GetHashCode() ^ (State?.GetHashCode() ?? 0);
        }

        /// <summary>
        /// Bounds and Anchor take no part in equality. Two bounds triggers with the same type and
        /// state but different rectangles are equal and therefore count as duplicates.
        /// </summary>
        bool IEquatable<VisualStateTrigger<TState>>.Equals(VisualStateTrigger<TState> other)
        {
            return Type == other.Type && Equals(State, other.State);
        }
    }
}
