using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using valreza.AF.Common.Recognition;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain.Entities;
using Aligment = valreza.AF.Common.Recognition.Alignment;

namespace valreza.Recognition.Learning
{
    /// <summary>
    /// Turns a date string into another date string. It is internal, so it is usable only inside
    /// this assembly.
    /// </summary>
    internal delegate string DateFormatNormalizer(string dateString);


// ReSharper disable InconsistentNaming
    public interface ILearningField
    {
        #region Database related methods
        /// <summary>   
        /// Fills the class with the values out of the reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>True, if the LearningField could be filled. False, if the primary key wasn't set.</returns>
        bool Fill(IDataReader reader);

        /// <summary>   
        /// Fills the class with the values out of the DataRow.
        /// </summary>
        /// <param name="row">The data row.</param>
        /// <returns>True, if the LearningField could be filled. False, if the primary key wasn't set.</returns>
        bool Fill(DataRow row);

        /// <summary>
        /// Compares the learning fields to the other one. It just checks the fields which are provided by the cache synchronizer.
        /// </summary>
        /// <param name="other">The learning field to compare this one to.</param>
        /// <param name="configurationProfile">The configuration profile.</param>
        bool CompareTo(ILearningField other, LearningConfigurationProfile configurationProfile);
        #endregion

        /// <summary>
        /// Values this field may take, held as plain strings.
        /// </summary>
        List<String> ValueList { get; set; }
        string Id { get; set; }
        string FieldId { get; set; }
        string Keywordvalue { get; set; }
        string Identifier { get; set; }
        /// <summary>
        /// Has no setter, so it cannot be changed through this interface.
        /// </summary>
        int Counter { get; }
        double Quality { get; set; }
        Alignment Alignment { get; set; }
        string FieldType { get; set; }
        string Regex { get; set; }
        /// <summary>
        /// Both regions are System.Drawing rectangles. Region and FieldRegion are kept separately
        /// and can differ.
        /// </summary>
        Rectangle Region { get; set; }
        Rectangle FieldRegion { get; set; }
        /// <summary>
        /// Position stored as an int, kept apart from the two regions.
        /// </summary>
        int Startposition { get; set; }

        /// <summary>
        /// Gets the counter of the OnLine field of this learning field.
        /// </summary>
        /// <value>The OnLine field counter.</value>
        int OnLineCounter { get; }

        /// <summary>
        /// Held as a string here, not as a validator object.
        /// </summary>
        string CustomValidator { get; set; }


    }
}
