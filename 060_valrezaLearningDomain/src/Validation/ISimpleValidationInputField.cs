using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation.FactualCheck;

namespace valreza.Learning.Domain.Validation
{
    /// <summary>
    /// Values are implicit, so adding a member anywhere but the end changes the stored numbers.
    /// </summary>
    public enum ValidationCategory
    {
        /// <summary>
        /// thus far unknown
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// default category
        /// </summary>
        Default,
        /// <summary>
        /// needs data of Buchungsvorschlag
        /// </summary>
        Buchhaltung,
        /// <summary>
        /// needs data of Zahlungsavis
        /// </summary>
        Zahlungsavis,
        /// <summary>
        /// needs data of Essen Motor
        /// </summary>
        Postverteiler,
    }

    /// <summary>
    /// Interface for all classes which provides a <see cref="ValidationInputField"/> for all the other base classes.
    /// It's a helper, to no have to declare all frequently used members in all deriving classes.
    /// </summary>
    public interface ISimpleValidationInputField
    {
        string Name { get; }

        object Value { get; set; }
        object CalculatedValue { get; set; }
        /// <summary>
        /// This returns Value, or CalculatedValue when there is no Value. User input takes priority
        /// over the calculated value.
        /// </summary>
        object ValueOrCalculatedValue { get; }
        
        /// <summary>
        /// state for user entered data
        /// </summary>
        ValidityContainer Validity { get; set; }
        
        /// <summary>
        /// state for calulated data which may be overwritten by user data.
        /// </summary>
        ValidityContainer CalculatedValidatedState { get; }

        /// <summary>
        /// isusesr input
        /// </summary>
        bool IsUserInput { get; set; }

        /// <summary>
        /// is display field
        /// </summary>
        bool IsDisplayField { get; set; }

        bool IsEmpty { get; }

        bool CalculatedValueIsEmpty { get; }

        bool ValueIsEmpty { get; }

        /// <summary>
        /// was changed by the user information
        /// </summary>
        bool ValueChanged { get; set; }
        /// <summary>
        /// ResetChangedProperties clears ValueChanged and StateChanged.
        /// </summary>
        bool StateChanged { get; set; }

        void ResetChangedProperties();

        /// <summary>
        /// Calls are made in pairs, with BeginInitialisation and then EndInitialisation around bulk
        /// setup.
        /// </summary>
        void BeginInitialisation();
        void EndInitialisation();

        System.Type ValueType { get; }

        RecognitionResult RecognitionResult { get; set; }
        RecognitionSource RecognitionSource { get; set; }

        string DisplayName { get; set; }

        string StackTraceSource { get; set; }

        /// <summary>
        /// This gives the field as an object-typed field for code that does not depend on the value
        /// type.
        /// </summary>
        ValidationInputField<object> GetAsObjectField();
    }
}
