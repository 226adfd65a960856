namespace valreza.Workflow.Admin.Overview
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Converts count of documents in recyclebin to icon
    /// </summary>
    [ValueConversion(typeof(int), typeof(BitmapImage))]
    public class CountToRecycleBinImageConverter : IValueConverter
    {
        /// <summary>
        /// Gets/Sets the AlertLevel property to determine when recyclebin should ring the hell (turn red).
        /// </summary>
        public int AlertLevel { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CountToRecycleBinImageConverter"/> class.
        /// </summary>
        public CountToRecycleBinImageConverter()
        {
            // The default of 100 is the boundary between the first two full branches.
            this.AlertLevel = 100;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            int count = 0;
            // Any value whose text parses as an int is accepted, for example the string "5". Null
            // or other values show the empty icon.
            if (int.TryParse(value?.ToString(), out count))
            {
                // Counts from 1 up to AlertLevel and counts above it both give the full icon, so
                // AlertLevel does not change the result.
                if (count > 0 && count <= this.AlertLevel)
                {
                    return new BitmapImage(new Uri(@"Resources/Images/Recycle_Bin_Full.png", UriKind.Relative));
                }
                else if (count > this.AlertLevel)
                {
                    return new BitmapImage(new Uri(@"Resources/Images/Recycle_Bin_Full.png", UriKind.Relative));
                }
                else
                {
                    // Zero and negative counts show the empty icon.
                    return new BitmapImage(new Uri(@"Resources/Images/Recycle_Bin_Empty.png", UriKind.Relative));
                }
            }
            else
            {
                return new BitmapImage(new Uri(@"Resources/Images/Recycle_Bin_Empty.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // One-way only; a TwoWay binding using this converter throws on write-back.
            throw new NotSupportedException();
        }
    }
} 
