namespace valreza.AF.Presentation.Forms
{
    /// <summary>
    /// A list or combo box item: the name it is shown under and the value it stands for.
    /// </summary>
    public class GenericNameValueItem<T>
    {
        public string Name { get; set; }

        public T Value { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
