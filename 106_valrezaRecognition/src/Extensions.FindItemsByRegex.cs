/*
 * Finds OCR words inside a rectangle of a page in two ways: by a regular expression, with a rule
 * for which hit to take, or by a field validator that keeps every valid word, ordered right to
 * left. Both methods first ask the reader for the words in the rectangle, filtered by word type.
 * The regex search tests the cleaned text, the raw text or a LookEx form of each word, as the
 * TextType flags allow. Amount fields share one lazily built set of character corrections that is
 * handed to their validator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.Data;
using valreza.Data.MasterData;
using valreza.Data.ScriptDB;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain;
using valreza.Learning.Keyword;
using valreza.Recognition.Recognition;

using PreCorrectionProvider = valreza.Recognition.Recognition.PreCorrectionProvider;

namespace valreza.Recognition
{
    public static partial class Extensions
    {
        /// <summary>
        /// Returns one matching item or null. For BottomMost, MaxWidth, TopMost and MaxRight the
        /// text forms are tried in the order CleanText, Text, LookEx. A later form is tried only
        /// when its flag is set and the earlier forms gave no hit, and the hits of the chosen form
        /// are then ranked. Sorting values that the switch does not handle fall through to null.
        /// </summary>
        public static OcrItem FindItem(this SinglePageResultReader reader, string regex, Rectangle region, WordType wordType, SortingType sorting, TextType textType, RegexOptions options)
        {
            try
            {
                // These are the words of the rectangle, already filtered to the requested word
                // type; null or empty means no result.
                var checkItems = reader.GetItemsAtRectangle(region, wordType.ToWordType());

                var lookExRegex = "";
                // The pattern is turned into its LookEx form once, up front. It stays empty when
                // the LookEx flag is off, and the LookEx branches below only run with that flag,
                // so the empty value is never matched against.
                if ((textType & TextType.LookEx) == TextType.LookEx)
                {
                    lookExRegex = regex.ToLookEx(true);
                }

                if (checkItems != null && checkItems.Any())
                {
                    IEnumerable<OcrItem> newItems = null;
                    // The first three cases share an ordering by ascending width, which decides
                    // between several hits on the same line.
                    switch (sorting)
                    {
                        case SortingType.BottomMost:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.CleanText, regex, options)).OrderBy(v => v.Region.Width);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.Text) == TextType.Text)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.Text, regex, options)).OrderBy(v => v.Region.Width);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.LookEx) == TextType.LookEx)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.LookExText, lookExRegex, options)).OrderBy(v => v.Region.Width);
                            }
                            if (newItems != null && newItems.Any())
                            {
                                var resultItem = newItems.FirstOrDefault(c => c.Line == newItems.Max(x => x.Line));
                                return resultItem;
                            }
                            break;
                        case SortingType.MaxWidth:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.CleanText, regex, options)).OrderBy(v => v.Region.Width);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.Text) == TextType.Text)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.Text, regex, options)).OrderBy(v => v.Region.Width);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.LookEx) == TextType.LookEx)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.LookExText, lookExRegex, options)).OrderBy(v => v.Region.Width);
                            }
                            if (newItems != null && newItems.Any())
                            {
                                // Hits are ordered by ascending width, so the last element is the
                                // widest match.
                                var resultItem = newItems.Last();
                                return resultItem;
                            }
                            break;
                        case SortingType.TopMost:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.CleanText, regex, options)).OrderBy(v => v.Region.Width);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.Text) == TextType.Text)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.Text, regex, options)).OrderBy(v => v.Region.Width);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.LookEx) == TextType.LookEx)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.LookExText, lookExRegex, options)).OrderBy(v => v.Region.Width);
                            }
                            if (newItems != null && newItems.Any())
                            {
                                var resultItem = newItems.FirstOrDefault(c => c.Line == newItems.Min(x => x.Line));
                                return resultItem;
                            }
                            break;
                        // There is no ranking here. The first word in reader order whose cleaned
                        // text matches is returned, otherwise the first matching raw text,
                        // otherwise the first matching LookEx text. Unlike the other cases, each
                        // form is tried whenever its flag is set.
                        case SortingType.FirstHit:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                var resultItem = checkItems.FirstOrDefault(c => Regex.IsMatch(c.CleanText, regex, options));
                                if (resultItem != null)
                                {
                                    return resultItem;
                                }
                            }
                            if ((textType & TextType.Text) == TextType.Text)
                            {
                                var resultItem = checkItems.FirstOrDefault(c => Regex.IsMatch(c.Text, regex, options));
                                if (resultItem != null)
                                {
                                    return resultItem;
                                }
                            }
                            if ((textType & TextType.LookEx) == TextType.LookEx)
                            {
                                var resultItem = checkItems.FirstOrDefault(c => Regex.IsMatch(c.LookExText, lookExRegex, options));
                                if (resultItem != null)
                                {
                                    return resultItem;
                                }
                            }
                            break;
                        case SortingType.MaxRight:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                // Hits are ordered by right edge, descending, so for right edges
                                // of 120 and 300 the word ending at 300 comes first.
                                newItems = checkItems.Where(v => Regex.IsMatch(v.CleanText, regex, options)).OrderByDescending(v => v.Region.Right);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.Text) == TextType.Text)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.Text, regex, options)).OrderByDescending(v => v.Region.Right);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.LookEx) == TextType.LookEx)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.LookExText, lookExRegex, options)).OrderByDescending(v => v.Region.Right);
                            }
                            if (newItems != null && newItems.Any())
                            {
                                var resultItem = newItems.ElementAt(0);
                                return resultItem;
                            }

                            break;
                    }
                }
            }
            catch
            {
                // Any exception while reading or matching yields null, just like no hit. An
                // invalid pattern is one example: it only throws when the lazy queries are
                // enumerated, which happens inside this try.
                return null;
            }

            return null;
        }

        /// <summary>
        /// This is the backing field for AmountCorrections; it stays null until the property is
        /// first read.
        /// </summary>
        private static Recognition.PreCorrectionProvider.SimpleCorrections amountCorrections;
        /// <summary>
        /// these are the default corrections, which are valid while no other rule was stored in the settings. Inspite of the simple corrections engine, this string consits of pairs of values:t he first in each pair is replaced by the second.
        /// </summary>
        public static Recognition.PreCorrectionProvider.SimpleCorrections AmountCorrections
        {
            get
            {
                // The corrections are built on the first read and then reused. Every caller gets
                // this same instance, so a change to its Replaces is seen by every later amount
                // validation.
                if (amountCorrections == null)
                {
                    amountCorrections = new Recognition.PreCorrectionProvider.SimpleCorrections();
                    // the following strings are the default replacements, which are valid while no other rules were stored in the settings.
                    // the first in each pair is replaced by the second
                    amountCorrections.Replaces = " =|,.=,|.,=,|,0C=,00|()=0|O=0|o=0|I=1|z=2";
                }

                return amountCorrections;
            }
        }

        /// <summary>
        /// Returns every word in the rectangle that the field's validator accepts, rightmost first.
        /// It returns null when there is no validator, no words, or none of the three text flags
        /// set. An empty list means words were present but none passed validation.
        /// </summary>
        public static List<OcrItem> FindItemsRight(this SinglePageResultReader reader, FieldType fieldType, Rectangle region, WordType wordType, TextType textType, string[] badRegexes)
        {
            var validator = GetFieldValidator(fieldType);
            // Amount validators are given the shared AmountCorrections as their PreCorrection
            // before any word is validated.
            if (fieldType == FieldType.Amount)
            {
                validator.PreCorrection = AmountCorrections;
            }

            if (validator != null)
            {
                var itemsCurrentField = reader.GetItemsAtRectangle(region, wordType.ToWordType());
                if (itemsCurrentField != null && itemsCurrentField.Any())
                {
                    // Words whose raw text matches the unwanted patterns are dropped before
                    // validation; a null array skips this step.
                    if (badRegexes != null)
                    {
                        itemsCurrentField = itemsCurrentField.Where(v => !v.Text.IsMatch(badRegexes, RegexOptions.None)).ToArray();
                    }

                    IEnumerable<OcrItem> newItems = null;
                    // Each branch runs the same validator test and the same right-edge ordering.
                    // The flags only decide whether a list is built at all, so with none of
                    // CleanText, Text or LookEx set the method returns null.
                    if ((textType & TextType.CleanText) == TextType.CleanText)
                    {
                        // A non-null result from Validate counts as accepted. Ordering by Right,
                        // descending, puts the word that ends furthest right first.
                        newItems = itemsCurrentField.Where(v => validator.Validate(v, "", false) != null).OrderByDescending(v => v.Region.Right);
                    }
                    else if ((textType & TextType.Text) == TextType.Text)
                    {
                        newItems = itemsCurrentField.Where(v => validator.Validate(v, "", false) != null).OrderByDescending(v => v.Region.Right);
                    }
                    else if ((textType & TextType.LookEx) == TextType.LookEx)
                    {
                        newItems = itemsCurrentField.Where(v => validator.Validate(v, "", false) != null).OrderByDescending(v => v.Region.Right);
                    }

                    if (newItems != null)
                    {
                        // ToList runs the lazy filter and sort once, so the caller gets a fixed
                        // list rather than a query that re-validates on each enumeration.
                        return newItems.ToList();
                    }
                }
            }

            return null;
        }
    }
}
