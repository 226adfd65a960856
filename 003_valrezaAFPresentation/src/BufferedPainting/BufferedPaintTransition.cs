using System;

namespace BufferedPainting
{
    /// <summary>
    /// Specifies how long a transition should take from <see cref="FromState"/> to <see cref="ToState"/>.
    /// </summary>
    /// <see cref="BufferedPaintController.Transitions"/>
    public class BufferedPaintTransition<TState> : IEquatable<BufferedPaintTransition<TState>>
    {
        /// <summary>
        /// The state the transition starts from.
        /// </summary>
        public TState FromState { get; private set; }

        /// <summary>
        /// The state the transition ends in.
        /// </summary>
        public TState ToState { get; private set; }

        /// <summary>
        /// How long the transition will take.
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// Creates a new instalce of the <see cref="BufferedPaintTransition{TState}"/> class.
        /// </summary>
        /// <param name="fromState">The state the transition starts from.</param>
        /// <param name="toState">The state the transition ends in.</param>
        /// <param name="duration">How long the transition will take.</param>
        public BufferedPaintTransition(TState fromState, TState toState, int duration)
        {
            FromState = fromState;
            ToState = toState;
            Duration = duration;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Any BufferedPaintTransition compares by its two states; every other type, and null,
            // falls to reference equality and so compares unequal.
            if (obj is BufferedPaintTransition<TState>)
                return ((IEquatable<BufferedPaintTransition<TState>>) this).Equals((BufferedPaintTransition<TState>) obj);
            return base.Equals(obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash uses only the states, matching equality, and a null state counts as 0. XOR
            // makes A→B and B→A hash alike, but Equals still tells them apart.
            return (FromState?.GetHashCode() ?? 0) ^ (ToState?.GetHashCode() ?? 0);
        }

        /// <summary>
        /// Duration takes no part in equality, so two transitions between the same states count as
        /// equal whatever their durations.
        /// </summary>
        bool IEquatable<BufferedPaintTransition<TState>>.Equals(BufferedPaintTransition<TState> other)
        {
            return Equals(FromState, other.FromState) && Equals(ToState, other.ToState);
        }
    }
}
