using System;
using valreza.CaptureThis.Common.Supplier;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Domain.Entities.Suppliers
{
    /// <summary>
    /// A warning found for a sender (e.g. a routing conflict or documents recognised for another
    /// sender number), shown with the sender in the list of its state. Not stored with the sender.
    /// </summary>
    [Serializable]
    public class Warning
    {
        public string WarningText { get; set; }

        /// <summary>
        /// The list of senders (trained, untrained, waiting for export) whose entry shows the warning.
        /// </summary>
        public WarningState WarningState { get; set; }

        /// <summary>
        /// The object the warning is about, e.g. the conflicting <see cref="RoutedSupplier"/>.
        /// </summary>
        public object WarningObject { get; set; }

        /// <summary>
        /// Opens the place where the user changes what the warning is about.
        /// </summary>
        public Action<Supplier, Profile, Warning> ChangeDelegate { get; set; }

        /// <summary>
        /// Takes over the change that the warning reports.
        /// </summary>
        public Action<Supplier, Profile, Warning> SolvingDelegate { get; set; }
    }
}
