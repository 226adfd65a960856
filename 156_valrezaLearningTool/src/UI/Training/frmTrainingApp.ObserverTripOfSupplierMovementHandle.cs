/*
 * Groups a supplier with client and profile ids, a flag for whether something was trained, and a
 * list of LearningFile objects, and gives them a readable ToString.
 */
namespace valreza.LearningTool.UI.Training {
    using System.Collections.Generic;
    using valreza.Learning.Domain.Entities.Suppliers;
    using valreza.Learning.Domain.ValueObjects.Files;

    public class SupplierMovementInitialization {
        public Supplier Supplier { get; set; }
        public int ClientId { get; set; }
        public int ProfileId { get; set; }
        public bool SomethingTrained { get; set; }
        public List<LearningFile> ArchiveIds { get; set; }

        /// <summary>
        /// ArchiveIds is left out of this text, and Supplier appears through its own ToString.
        /// </summary>
        public override string ToString() {
            return $"Supplier: {Supplier}, ClientId: {ClientId}, ProfileId: {ProfileId}, SomethingTrained: {SomethingTrained}";
        }
    }
}
