namespace valreza.Learning.Domain.ValueObjects.Training
{
    /// <summary>
    /// A control of the learning tool that shows and trains one field.
    /// </summary>
    public interface IFieldElementControl
    {
        bool Focus();
        bool Enabled { get; set; }
    }
}
