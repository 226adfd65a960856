/*
 * Holds one field's settings within a document-type configuration, as a bindable row. Only
 * Priority raises PropertyChanged; the other properties are plain auto-properties, so bound
 * listeners are not told when they change. Assigned, Assignable and IsFixedAssigned are linked
 * through the IsFixedAssigned accessors.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.LearningTool.UI.Admin
{
    /// <summary>
    /// Model für die einzelnen Felder der Doctype-Konfiguration
    /// </summary>
    public class DoctypeFieldConfigModel : INotifyPropertyChanged
    {
        private int _priority;

        public string FieldCategory { get; set; }
        public bool Assigned { get; set; }
        public string InternalName { get; set; }
        public string DisplayName { get; set; }
        public TrainingBehaviour TrainingBehaviour { get; set; }
        public bool MandatoryFieldOriginal { get; set; }
        public bool MandatoryField { get; set; }
        public CompletionFieldBehavior CompletionBehaviour { get; set; }
        public bool Assignable { get; set; }
        /// <summary>
        /// True only when the field is assigned and cannot be unassigned. Setting true forces
        /// Assignable false and Assigned true. Setting false only makes the field assignable again
        /// and leaves Assigned as it was, so the field stays assigned until Assigned is cleared
        /// separately.
        /// </summary>
        public bool IsFixedAssigned
        {
            get
            {
                return (!Assignable && Assigned);
            }
            set
            {
                if (value)
                {
                    Assignable = false;
                    Assigned = true;
                }
                else
                {
                    Assignable = true;
                }
            }
        }
        public bool Trainable { get; set; }
        public bool CanBeMandatory { get; set; }
        public bool Completable { get; set; }
        public int DefaultPriority { get; set; }
        public int Priority
        {
            get { return _priority; }
            set
            {
                // Notification fires only on a real change, so assigning the same priority again
                // causes no refresh in bound views.
                if (_priority != value)
                {
                    _priority = value;
                    OnPropertyChanged("Priority");
                }

            }
        }
        /// <summary>
        /// zeigt an, ob das Feld versehentlich vorhanden ist
        /// </summary>
        public bool IsIncorrectlyPresent { get; set; } = false;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling member's name when no name is passed; Priority
        /// passes its name explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
