/*
 * Validates one line-item row of OCR text by finding a quantity, unit price, discount and total
 * whose arithmetic agrees, mostly as quantity × unit price minus a discount equals the total, and
 * then maps the matching OCR items to the configured column field names in a RowColumnResult.
 * Setting LineItemConfiguration resolves the linked header names for the configured columns, and
 * setting HeaderFinder then locates those headers on the page, so the column properties, then the
 * configuration, then the header finder must be assigned in that order. Validate tries a fixed
 * sequence of strategies: header columns, an already filled row, page positions and finally
 * brute-force pairings of the row's amounts. Every candidate goes through CheckCombination and
 * CheckAmounts, and CreateLineItemStructure builds the returned result. All candidate values and
 * items live in instance fields shared by these methods, and Validate's finally block clears them
 * after each row, so calls on one instance must not overlap.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.Recognition.Configuration;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Recognition;

using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Attributes;
using valreza.Validation;


namespace valreza.Recognition.LineItems.LineItemRules
{
    /// <summary>
    /// Horizontal rule that searches each row for a consistent price relation. The header regions
    /// and column names are set once per page through the property setters, while the per-row
    /// fields are filled and cleared by Validate.
    /// </summary>
    [Serializable]
    public class PriceCalculationRule : LineItemRuleBase
    {
        // configurable properties.
        private string totalHeaderName;
        /// <summary>
        /// Header region found by HeaderFinder for the total column. It stays null when no header
        /// finder is set or the header is not found, and in that case GetAmountByHeader returns
        /// zero for the total.
        /// </summary>
        private RecognitionResult totalHeader;
        private string totalColumn;
        private string unitPriceHeaderName;
        private RecognitionResult unitPriceHeader;
        private string unitPriceColumn;
        private string quantityHeaderName;
        private RecognitionResult quantityHeader;
        /// <summary>
        /// Field name of the quantity column. A null value skips quantity handling in
        /// CreateLineItemStructure, and the quantity column is then never part of the result.
        /// </summary>
        private string quantityColumn =null;
        private string discountHeaderName;
        private RecognitionResult discountHeader;
        private string discountColumn;
        /// <summary>
        /// Configured unit pattern with its leading '^' characters removed by Initialize. It is
        /// passed to ConvertAmount for prices and discounts but not for quantities.
        /// </summary>
        private string unitRegex = null;
        /// <summary>
        /// Set anew at the start of each Validate call. When true, CheckCombination also accepts
        /// quantity / 10 × unit price as the total.
        /// </summary>
        private bool tryDivideByTen;

        /// <summary>
        /// True when at least one of the four headers was located. Only then does Validate run its
        /// header-based first phase.
        /// </summary>
        private bool headerExist = false;

        /// <summary>
        /// Current candidate values for one row. Zero means "not found" throughout the class, and
        /// CheckCombination reads these fields directly instead of taking parameters.
        /// </summary>
        private decimal total = new decimal();
        private decimal unitPrice = new decimal();
        private decimal quantity = new decimal();
        private decimal discount = new decimal();
        /// <summary>
        /// Scratch result of the latest ConvertAmount call. Null means the text did not parse.
        /// </summary>
        private decimal? tempDecimal = null;

        /// <summary>
        /// Header that GetAmountByHeader is currently reading below, picked by the amount type.
        /// </summary>
        private RecognitionResult currentHeader = null;
        /// <summary>
        /// Candidate lists per amount type, rebuilt on each GetAmountByHeader call for that type.
        /// CreateLineItemStructure uses a non-null list to find the item whose value equals the
        /// chosen amount, and CheckCombination rejects a total item that also appears among the
        /// unit price candidates.
        /// </summary>
        private List<ItemAmountCombination> discountTempList = null;
        private List<ItemAmountCombination> totalTempList = null;
        private List<ItemAmountCombination> unitPricetempList = null;
        private List<ItemAmountCombination> quantityTempList = null;
        private List<ItemAmountCombination> tempList = null;

        /// <summary>
        /// OCR items chosen for each column of the current row. CreateLineItemStructure puts them
        /// into the result under the configured field names.
        /// </summary>
        private OcrItem totalItem = null;
        private OcrItem quantityItem = null;
        private OcrItem unitPriceItem = null;
        private OcrItem discountItem = null;

        /// <summary>
        /// Line item configuration entry matched to the current amount type in GetItemsByHeader.
        /// </summary>
        private LineItemConfiguration tempConfig = null;

        /// <summary>
        /// Line number of the first item of the row, handed to GetRelatedItems.
        /// </summary>
        private int line = 0;

        /// <summary>
        /// Discount as an absolute amount, subtracted from quantity × unit price in CheckAmounts.
        /// It is either a percentage converted to money or the raw discount value.
        /// </summary>
        private decimal discountValue = new decimal();
        /// <summary>
        /// OCR item linked to the row's existing total cell. It is used as the total position when
        /// no total item is chosen, and it is excluded when quantity and unit price are picked from
        /// the amounts.
        /// </summary>
        private OcrItem tempTotalItem = null;

        private decimal tempValue = new decimal();
        /// <summary>
        /// True when the incoming row already held a parseable total. The header and position
        /// strategies then keep that total instead of replacing it.
        /// </summary>
        private bool totalExists = false;
        private IEnumerable<OcrItem> tempItems = null;
        private ItemAmountCombination tempCombination = null;
        private OcrItem tempItem = null;
        /// <summary>
        /// True when any item in the row matches the pattern tested at the start of Validate. It is
        /// the sole switch for tryDivideByTen.
        /// </summary>
        private bool foundWorkItem = false;
        /// <summary>
        /// Parsed value of the neighbour word examined by GetItemWithValueAboveOrBelow.
        /// </summary>
        private decimal? tempItemAboveValue = null;

        public PriceCalculationRule()
        {
            // Marks the rule as horizontal, meaning it works across the items of a single row.
            RuleType = LineItemRuleType.Horizontal;
        }

        public override LineItemConfiguration[] LineItemConfiguration
        {
            get
            {
                return base.LineItemConfiguration;
            }
            set
            {
                // The base value has to be stored first, because InitializeHeaderNames reads it
                // back through this property. Header names are resolved only here, so changing a
                // column property later has no effect until the configuration is assigned again.
                base.LineItemConfiguration = value;
                InitializeHeaderNames();
            }
        }

        public override LineItemHeaderFinder HeaderFinder
        {
            get
            {
                return base.HeaderFinder;
            }
            set
            {
                // Header lookup uses the header names resolved from the last configuration
                // assignment, together with the current Page.
                base.HeaderFinder = value;
                InitializeHeader();
            }
        }

        /// <summary>
        /// Must be called separately from the property setters. Without it, unitRegex stays null
        /// and amounts are converted without a unit pattern.
        /// </summary>
        public void Initialize()
        {
            if (Configuration != null)
            {
                if (!string.IsNullOrEmpty(Configuration.UnitRegex))
                {
                    // TrimStart removes every leading '^', so "^^abc" and "^abc" both become
                    // "abc". This lets the pattern match inside a longer text instead of only at
                    // its start.
                    unitRegex = Configuration.UnitRegex.TrimStart('^');
                }
            }
        }

        /// <summary>
        /// Clears all four names first, so a configuration without a matching entry leaves that
        /// name null and does not keep a stale value. For each column, the LinkedHeader of the
        /// first configuration entry whose Fieldname equals the column name is used.
        /// </summary>
        private void InitializeHeaderNames()
        {
            totalHeaderName = null;
            discountHeaderName = null;
            unitPriceHeaderName = null;
            quantityHeaderName = null;
            if (LineItemConfiguration != null)
            {
                if (LineItemConfiguration.Where(c => c.Fieldname == totalColumn).Any())
                {
                    totalHeaderName = LineItemConfiguration.Where(c => c.Fieldname == totalColumn).First().LinkedHeader;
                }
                if (LineItemConfiguration.Where(c => c.Fieldname == discountColumn).Any())
                {
                    discountHeaderName = LineItemConfiguration.Where(c => c.Fieldname == discountColumn).First().LinkedHeader;
                }
                if (LineItemConfiguration.Where(c => c.Fieldname == unitPriceColumn).Any())
                {
                    unitPriceHeaderName = LineItemConfiguration.Where(c => c.Fieldname == unitPriceColumn).First().LinkedHeader;
                }
                if (LineItemConfiguration.Where(c => c.Fieldname == quantityColumn).Any())
                {
                    quantityHeaderName = LineItemConfiguration.Where(c => c.Fieldname == quantityColumn).First().LinkedHeader;
                }
            }
        }

        /// <summary>
        /// Resets all four header regions and headerExist before the lookup, so a new page or
        /// finder never keeps regions from a previous one.
        /// </summary>
        private void InitializeHeader()
        {
            totalHeader = null;
            discountHeader = null;
            unitPriceHeader = null;
            quantityHeader = null;
            headerExist = false;
            if (HeaderFinder != null)
            {
                totalHeader = HeaderFinder.GetHeaderField(totalHeaderName, Page);
                discountHeader = HeaderFinder.GetHeaderField(discountHeaderName, Page);
                unitPriceHeader = HeaderFinder.GetHeaderField(unitPriceHeaderName, Page);
                quantityHeader = HeaderFinder.GetHeaderField(quantityHeaderName, Page);
                // One located header is enough to enable the header phase. The types whose header
                // is missing simply yield zero in GetAmountByHeader.
                if (totalHeader != null || discountHeader != null || quantityHeader != null || unitPriceHeader != null)
                {
                    headerExist = true;
                }
            }
        }

        /// <summary>
        /// Name of the headerfield on the top of the column with the total prices
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Total Column:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string TotalColumn
        {
            get
            {
                return totalColumn;
            }
            set
            {
                // Only stores the name; the linked header name is refreshed when
                // LineItemConfiguration is next assigned. The same holds for the other three
                // column setters.
                totalColumn = value;
            }
        }

        /// <summary>
        /// Name of the headerfield on the top of the column with the unit prices
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Unit Price Column:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string UnitPriceColumn
        {
            get
            {
                return unitPriceColumn;
            }
            set
            {
                unitPriceColumn = value;
            }
        }

        /// <summary>
        /// Name of the headerfield on the top of the column with the quantities
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Quantity Column:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string QuantityColumn
        {
            get
            {
                return quantityColumn;
            }
            set
            {
                quantityColumn = value;
            }
        }

        /// <summary>
        /// Name of the headerfield on the top of the column with the discounts
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Discount Column:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string DiscountColumn
        {
            get
            {
                return discountColumn;
            }
            set
            {
                discountColumn = value;
            }
        }

        public override string ToString()
        {
            return "Horizontal: Calculate Amount relation";
        }

        /// <summary>
        /// Narrows the row's items to those belonging to the column of the given amount type. It
        /// returns null for null items, and the item list must not be empty, because the first
        /// item's Line is read. When no configuration entry matches the column, or GetRelatedItems
        /// returns null, the unchanged row items come back, so callers always get a list to search
        /// below the header.
        /// </summary>
        private IEnumerable<OcrItem> GetItemsByHeader(LineItemAmountType type, IEnumerable<OcrItem> items, SinglePageResultReader reader)
        {
            if (items == null)
            {
                return null;
            }
            // Stores the row line in a field, so the later GetRelatedItems call searches the same
            // line as the first item.
            line = items.ElementAt(0).Line;
            switch (type)
            {
                case LineItemAmountType.TotalPrice:
                    tempConfig = LineItemConfiguration.FirstOrDefault(c => c.Fieldname == totalColumn);
                    break;
                case LineItemAmountType.UnitPrice:
                    tempConfig = LineItemConfiguration.FirstOrDefault(c => c.Fieldname == unitPriceColumn);
                    break;
                case LineItemAmountType.Discount:
                    tempConfig = LineItemConfiguration.FirstOrDefault(c => c.Fieldname == discountColumn);
                    break;
                case LineItemAmountType.Quantity:
                    tempConfig = LineItemConfiguration.FirstOrDefault(c => c.Fieldname == quantityColumn);
                    break;
                default:
                    tempConfig = null;
                    break;
            }
            // A missing configuration entry, for example when the column name is null or not
            // configured, falls back to the unfiltered items.
            if (tempConfig != null)
            {
                IEnumerable<OcrItem> relatedItems = LineItemExtensions.GetRelatedItems(HeaderFields, tempConfig, reader, WordType.ShortGroup, line);
                if (relatedItems != null)
                {
                    return relatedItems;
                }
            }
            return items;
        }

        /// <summary>
        /// Returns the amount found beneath the header of the given type, or zero when there is no
        /// header, nothing lies below it, or nothing parses. As a side effect it rebuilds that
        /// type's candidate list. CreateLineItemStructure and CheckCombination rely on that list
        /// later, so calling it again for the same type discards the earlier candidates.
        /// </summary>
        private decimal GetAmountByHeader(LineItemAmountType type, IEnumerable<OcrItem> items)
        {
            // Limit of quantity and price amount
            int maxAmountTolerance = 100000;
            switch (type)
            {
                case LineItemAmountType.TotalPrice:
                    currentHeader = totalHeader;
                    // tempList is an alias of the fresh list, so the loop below fills the field
                    // that belongs to the type.
                    totalTempList = new List<ItemAmountCombination>();
                    tempList = totalTempList;
                    break;
                case LineItemAmountType.UnitPrice:
                    currentHeader = unitPriceHeader;
                    unitPricetempList = new List<ItemAmountCombination>();
                    tempList = unitPricetempList;
                    break;
                case LineItemAmountType.Discount:
                    currentHeader = discountHeader;
                    discountTempList = new List<ItemAmountCombination>();
                    tempList = discountTempList;
                    break;
                case LineItemAmountType.Quantity:
                    currentHeader = quantityHeader;
                    quantityTempList = new List<ItemAmountCombination>();
                    tempList = quantityTempList;
                    break;
                default:
                    currentHeader = null;
                    break;
            }

            if (currentHeader != null)
            {
                // Selects the row items lying under the header region. A null result skips parsing
                // and returns zero.
                IEnumerable<OcrItem> itemsOneLineBelow = LineItemExtensions.GetLineItemsBelow(items, currentHeader.Region, SortingType.MinWidth, LineItemBorderStyle.NoBorder);
                if (itemsOneLineBelow != null)
                {
                    foreach (OcrItem item in itemsOneLineBelow)
                    {
                        var itemAmount = item.Text;
                        // Cuts off a per-quantity suffix on unit prices, so "12,50/100" or
                        // "3.20/10" is read as "12,50" or "3.20". Without this, the slash part
                        // would stop ConvertAmount from producing the price.
                        if (type == LineItemAmountType.UnitPrice && Regex.IsMatch(itemAmount, @"^\d{1,4}[,.]\d{2}\/1[0]{1,3}$"))
                        {
                            itemAmount = Regex.Match(itemAmount, @"^\d{1,4}[,.]\d{2}").Value;
                        }
                        // Quantities are converted without the unit pattern. Prices and discounts
                        // pass unitRegex so that a unit next to the number can be handled.
                        if (type == LineItemAmountType.Quantity)
                        {
                            tempDecimal = itemAmount.ConvertAmount(Culture);
                        }
                        else
                        {
                            tempDecimal = itemAmount.ConvertAmount(Culture, unitRegex);
                        }

                        // Values of 100000 or more are treated as misreads and skipped. A
                        // successful parse moves straight to the next item, so the fallback below
                        // runs only for failed or oversized values.
                        if (tempDecimal.HasValue && tempDecimal < maxAmountTolerance)
                        {
                            tempList.Add(new ItemAmountCombination(item, tempDecimal.Value));
                            continue;
                        }
                        // Fallback for texts such as "1250.0000". The ".0000" is removed and
                        // "1250" is converted again, which helps when the first conversion failed
                        // or read the dot as a thousands separator.
                        if (Regex.IsMatch(item.Text, @"^\d{3,4}\.[0]{4}$"))
                        {
                            tempDecimal = item.Text.Replace(".0000", "").ConvertAmount(Culture);
                            if (tempDecimal.HasValue && tempDecimal < maxAmountTolerance)
                            {
                                tempList.Add(new ItemAmountCombination(item, tempDecimal.Value));
                            }
                        }
                    }
                    // An empty candidate list means nothing usable was under the header, and zero
                    // signals "not found" to Validate.
                    if (tempList.Count == 0)
                    {
                        return decimal.Zero;
                    }
                    // For unit prices, candidates whose text has a '.' or ',' are preferred. The
                    // first one not above the current total wins, or simply the first when the
                    // total is still zero. Example: candidates "3" and "12,50" with total 25 give
                    // 12.50 here, before "3" is ever considered.
                    if (type == LineItemAmountType.UnitPrice)
                    {
                        IEnumerable<ItemAmountCombination> combis = tempList.Where(c => Regex.IsMatch(c.Item.Text, @"\.|\,"));
                        foreach (ItemAmountCombination combination in combis)
                        {
                            if (type == LineItemAmountType.UnitPrice)
                            {
                                if (decimal.Zero == total || combination.Value <= total)
                                {
                                    return combination.Value;
                                }

                            }
                            else
                            {
                                if (combination.Value < 100000)
                                {
                                    return combination.Value;
                                }
                            }
                        }
                    }

                    // Second pass over all candidates. A unit price must now be strictly below a
                    // non-zero total. For other types the first candidate passes, since every
                    // listed value is already below 100000.
                    foreach (ItemAmountCombination combination in tempList)
                    {
                        if (type == LineItemAmountType.UnitPrice)
                        {
                            if (decimal.Zero == total || combination.Value < total)
                            {
                                return combination.Value;
                            }

                        }
                        else
                        {
                            if (combination.Value < 100000)
                            {
                                return combination.Value;
                            }
                        }
                    }

                    // If no unit price fits under the total, the first candidate is returned
                    // anyway. Example: total 10 with the single candidate 15 yields 15.
                    return tempList.First().Value;
                }
            }
            return decimal.Zero;
        }

        /// <summary>
        /// Fills structure with the chosen items keyed by column field name and returns false when
        /// the layout contradicts the columns. It may also swap quantity and unit price, or pick an
        /// item from the candidate lists by value, so it changes the item fields as well as reading
        /// them. The combinations argument is used only to re-select the quantity item when its
        /// value occurs more than once.
        /// </summary>
        private bool CreateLineItemStructure(IEnumerable<ItemAmountCombination> combinations, out RowColumnResult structure)
        {
            structure = new RowColumnResult();
            structure.Columns = new Dictionary<string, OcrItem>();
            // When the unit price header's right edge is within twice the quantity item's height
            // of that item's right edge, the "quantity" actually sits in the price column. The
            // items and values are then swapped. Example: height 20 gives a tolerance of 40, so a
            // header right edge at 800 and an item right edge at 790 trigger the swap.
            if (unitPriceItem != null && quantityItem != null && unitPriceHeader != null)
            {
                if (unitPriceHeader.Region.Right.IsSimilar(quantityItem.Region.Right, quantityItem.Region.Height * 2))
                {
                    OcrItem temp = quantityItem;
                    decimal tempValue = quantity;
                    quantityItem = unitPriceItem;
                    quantity = unitPrice;
                    unitPriceItem = temp;
                    unitPrice = tempValue;
                }
            }
            // Adds the chosen total item. If none is chosen, the first header candidate whose
            // value equals the total is taken instead.
            if (totalColumn != null)
            {
                if (totalItem != null)
                {
                    structure.Columns.Add(totalColumn, totalItem);
                }
                else if (decimal.Zero != total && totalTempList != null)
                {
                    totalItem = totalTempList.FirstOrDefault(c => c.Value == total).Item;
                    if (totalItem != null)
                    {
                        structure.Columns.Add(totalColumn, totalItem);
                    }
                }
            }
            if (unitPriceColumn != null)
            {
                if (unitPriceItem != null)
                {
                    structure.Columns.Add(unitPriceColumn, unitPriceItem);
                }
                else if (decimal.Zero != unitPrice && unitPricetempList != null)
                {
                    unitPriceItem = unitPricetempList.FirstOrDefault(c => c.Value == unitPrice).Item;
                    if (unitPriceItem != null)
                    {
                        structure.Columns.Add(unitPriceColumn, unitPriceItem);
                    }
                }
            }
            if (quantityColumn != null)
            {
                if (combinations != null)
                {
                    // Gathers every amount equal to the quantity that is not already the unit
                    // price or total item, rightmost first. A choice is made only when the value
                    // occurs more than once, so a single match keeps the existing quantity item.
                    var tempCombis = combinations.Where(v => v.Value == quantity && v.Item != unitPriceItem && v.Item != totalItem).OrderByDescending(v => v.Item.Region.Left);
                    // Takes the rightmost match, but prefers the rightmost one left of the total
                    // item. Example: quantity 2 at x = 900, 500 and 100 with the total at x = 700;
                    // the sorted order is 900, 500, 100, and 500 is picked as the first left of
                    // 700.
                    if (tempCombis.Count() > 1)
                    {
                        
                        quantityItem = tempCombis.ElementAt(0).Item;
                        if (totalItem != null)
                        {
                            ItemAmountCombination combi = tempCombis.FirstOrDefault(c => c.Item.Region.Left < totalItem.Region.Left);
                            if (combi != null)
                            {
                                quantityItem = combi.Item;
                            }
                        }
                    }
                }
                if (quantityItem != null)
                {
                    structure.Columns.Add(quantityColumn, quantityItem);
                }
                else if (decimal.Zero != quantity && quantityTempList != null)
                {
                    // Without a chosen item, the quantity is matched by value in the header
                    // candidates. When nothing matches but there is exactly one candidate, that
                    // candidate is used anyway.
                    ItemAmountCombination combination = quantityTempList.FirstOrDefault(c => c.Value == quantity);
                    if (combination != null)
                    {
                        quantityItem = combination.Item;
                    }
                    else if (quantityTempList.Count == 1)
                    {
                        quantityItem = quantityTempList.ElementAt(0).Item;
                    }
                    if (quantityItem != null)
                    {
                        structure.Columns.Add(quantityColumn, quantityItem);
                    }
                }
            }
            if (discountColumn != null)
            {
                if (discountItem != null)
                {
                    structure.Columns.Add(discountColumn, discountItem);
                    // Flags on the shared configuration that a discount column was filled for this
                    // row.
                    Configuration.foundDiscount = true;
                }
                else if (decimal.Zero != discount && discountTempList != null)
                {
                    discountItem = discountTempList.FirstOrDefault(c => c.Value == discount).Item;
                    if (discountItem != null)
                    {
                        structure.Columns.Add(discountColumn, discountItem);
                        Configuration.foundDiscount = true;
                    }
                }
            }
            // Runs only when both quantity and unit price were placed, as a second layout check
            // after the header swap above.
            if (structure != null && structure.Columns != null && quantityColumn != null && structure.Columns.ContainsKey(quantityColumn) && structure.Columns.ContainsKey(unitPriceColumn))
            {
                Rectangle quantityRegion = structure.Columns[quantityColumn].Region;
                Rectangle unitPriceRegion = structure.Columns[unitPriceColumn].Region;

                int quantityLine = structure.Columns[quantityColumn].Line;
                int unitPriceLine = structure.Columns[unitPriceColumn].Line;


                // The two items count as the same row when they share a line number, or when their
                // bottoms are within half the unit price height of each other.
                if (unitPriceLine == quantityLine ||
                    unitPriceRegion.Bottom.IsSimilar(quantityRegion.Bottom, unitPriceRegion.Height / 2))
                {
                    if (unitPriceHeader != null && quantityHeader != null)
                    {
                        // If the quantity item ends between the two header right edges, and the
                        // unit price item ends right of both headers, the two items are exchanged
                        // in the result so each sits under its own header.
                        if (quantityRegion.Right > unitPriceHeader.Region.Right && quantityRegion.Right < quantityHeader.Region.Right)
                        {
                            if (unitPriceRegion.Right > quantityHeader.Region.Right && unitPriceRegion.Right > unitPriceHeader.Region.Right)
                            {
                                OcrItem item = structure.Columns[unitPriceColumn];
                                structure.Columns[unitPriceColumn] = structure.Columns[quantityColumn];
                                structure.Columns[quantityColumn] = item;
                            }
                        }
                    }
                }
            }

            // Layout guard: on the total's line, neither quantity nor unit price may end right of
            // the total. The row's existing total item stands in when no total column was added.
            if (structure != null && structure.Columns != null && (structure.Columns.ContainsKey(totalColumn) || tempTotalItem != null))
            {
                int totalLine;
                Rectangle totalRegion;
                if (structure.Columns.ContainsKey(totalColumn))
                {
                    totalLine = structure.Columns[totalColumn].Line;
                    totalRegion = structure.Columns[totalColumn].Region;
                }
                else
                {
                    totalLine = tempTotalItem.Line;
                    totalRegion = tempTotalItem.Region;
                }
                if (quantityColumn != null && structure.Columns.ContainsKey(quantityColumn))
                {
                    int tempLine = structure.Columns[quantityColumn].Line;
                    Rectangle tempRegion = structure.Columns[quantityColumn].Region;
                    if (tempLine == totalLine && tempRegion.Right > totalRegion.Right)
                    {
                        return false;
                    }
                }
                if (structure.Columns.ContainsKey(unitPriceColumn))
                {
                    int tempLine = structure.Columns[unitPriceColumn].Line;
                    Rectangle tempRegion = structure.Columns[unitPriceColumn].Region;
                    if (tempLine == totalLine && tempRegion.Right > totalRegion.Right)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Brute-force search for a consistent split of the row's values. It sets the quantity,
        /// unitPrice and discount fields and returns true on the first pairing CheckCombination
        /// accepts. For 4 to 11 values every ordered pair not equal to the total is tried, first
        /// with each discount candidate, then without a discount. For exactly two values with a
        /// known total, header amounts decide which one is the unit price.
        /// </summary>
        public bool CheckCombination(IEnumerable<decimal> values, IEnumerable<ItemAmountCombination> amountCombi)
        {
            // The same value list serves as both quantity and price candidates, so each ordered
            // pair (quantity, price) is tried. The total value itself is excluded from both.
            if (values.Count() > 3 && values.Count() < 12)
            {
                // combinations where one value seems to be wrong
                IEnumerable<decimal> totals = values.Where(v => v != total);
                foreach (decimal quant in totals)
                {
                    quantity = quant;
                    IEnumerable<decimal> prices = values.Where(v => v != total);
                    if (prices.Any())
                    {
                        foreach (decimal unitPrice in prices)
                        {
                            this.unitPrice = unitPrice;
                            // Discount candidates come from the item list, not the value list.
                            // They exclude the current price, must be under 100 or under the
                            // price, and are ordered rightmost first, so a discount printed near
                            // the total is tried first.
                            IEnumerable<decimal> discounts = amountCombi.Where(v => unitPrice != v.Value && (v.Value < 100 || v.Value < unitPrice)).OrderByDescending(v => v.Item.Region.Right).Select(v => v.Value);
                            foreach (decimal disc in discounts)
                            {
                                discount = disc;
                                // A quantity equal to the price is skipped, unless both are 1, as
                                // in a single item at unit price 1.
                                if (quantity != this.unitPrice || quantity == 1) //could be one quantity
                                {
                                    // A discount equal to the quantity is allowed only when that
                                    // value appears at least twice in the row, so one printed
                                    // number is not used twice.
                                    if (discount != quantity || values.Where(c => c == discount).Count() > 1) //the same as quantity
                                    {
                                        if (CheckCombination())
                                        {
                                            // IndexOf finds the first occurrence, so the quantity
                                            // must be printed before the price. Example: values
                                            // [2, 5, 10] with quantity 2 and price 5 give indexes
                                            // 0 < 1 and pass; the reverse pairing is rejected.
                                            int possibleUnitPrice = values.ToList().IndexOf(this.unitPrice);
                                            int possibleQuantity = values.ToList().IndexOf(quantity);
                                            if (possibleQuantity < possibleUnitPrice) return true;
                                        }
                                    }
                                }
                            }
                            // After all discounts fail, the same pair is tested with no discount
                            // at all.
                            discount = default(decimal);
                            if (CheckCombination()) // test here the created values
                            {
                                int possibleUnitPrice = values.ToList().IndexOf(this.unitPrice);
                                int possibleQuantity = values.ToList().IndexOf(quantity);
                                if (possibleQuantity < possibleUnitPrice)
                                {
                                    discount = default(decimal);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            else if (values.Count() == 2 && total != decimal.Zero)
            {
                // With two values and a known total, the header columns are read over the row
                // items to tell which value is the unit price and which the quantity. Note that
                // these calls rebuild the unit price and quantity candidate lists.
                unitPrice = GetAmountByHeader(LineItemAmountType.UnitPrice, amountCombi.Select(c => c.Item));
                quantity = GetAmountByHeader(LineItemAmountType.Quantity, amountCombi.Select(c => c.Item));
                // A header unit price fixes the other value as quantity. Example: values [3,
                // 4.50], total 13.50, header price 4.50 give quantity 3, and 3 × 4.50 = 13.50
                // passes.
                if (unitPrice != decimal.Zero)
                {
                    
                    if (values.ElementAt(0) == unitPrice)
                    {
                        quantity = values.ElementAt(1);
                    }
                    else
                    {
                        quantity = values.ElementAt(0);
                    }
                    if (CheckCombination())
                    {
                        return true;
                    }
                }
                else if (quantity != decimal.Zero)
                {
                    if (values.ElementAt(0) == quantity)
                    {
                        unitPrice = values.ElementAt(1);
                    }
                    else
                    {
                        unitPrice = values.ElementAt(0);
                    }
                    if (CheckCombination())
                    {
                        return true;
                    }
                }
                else
                {
                    // With neither header giving a value, the first value is tried as unit price
                    // and the last as quantity.
                    unitPrice = values.First();
                    quantity = values.Last();
                    if (CheckCombination())
                    {
                        return true;
                    }
                }
                // On failure both values return to zero, so later strategies in Validate do not
                // inherit them.
                unitPrice = default(decimal);
                quantity = default(decimal);
            }
            return false;
        }

        /// <summary>
        /// Core test of the current field values against the total. It rejects suspicious item
        /// choices, then tries in turn: an exact product, a product with quantity / 10, a per-1000
        /// product, the discount as a percentage and the discount as an absolute amount. A match
        /// without a discount clears discount and discountItem. Any exception, such as a decimal
        /// overflow in a product, yields false.
        /// </summary>
        private bool CheckCombination()
        {
            try
            {
                // Guards against reading the total itself as the price: the same item, a
                // one-character text identical to the total's, or a total item that is also one of
                // the header's unit price candidates.
                if (totalItem != null)
                {
                    if (unitPriceItem != null && unitPriceItem.Text.Trim() == totalItem.Text.Trim() && totalItem.Text.Trim().Length == 1)
                    {
                        return false;
                    }
                    if (unitPriceItem == totalItem)
                    {
                        return false;
                    }
                    if (unitPricetempList != null)
                    {
                        foreach (ItemAmountCombination comb in unitPricetempList)
                        {
                            if (comb.Item == totalItem)
                            {
                                return false;
                            }
                        }
                    }
                }
                // A zero total means no total was found, and nothing can be verified without it.
                if (total == decimal.Zero)
                {
                    return false;
                }
                // Values above 1,000,000 are treated as misreads and never accepted.
                if (quantity > 1000000 || unitPrice > 1000000)
                {
                    return false;
                }
                // Exact match with no discount. Example: 3 × 4.50 = 13.50.
                if (quantity * unitPrice == total)
                {
                    discount = default(decimal);
                    discountItem = null;
                    return true;
                }
                // Only when tryDivideByTen is set, the quantity is taken as tenths. Example: 15
                // and 8 give 1.5 × 8 = 12, matching a total of 12.
                if (tryDivideByTen)
                {
                    if (quantity / 10 * unitPrice == total)
                    {
                        discount = default(decimal);
                        discountItem = null;
                        return true;
                    }
                }

                // Handles prices per thousand units. Example: quantity 2500 and price 4 give 10000
                // / 1000 = 10, which matches a total of 10 after rounding up or down to two
                // places.
                if (quantity > 1000 || unitPrice > 1000)
                {
                    tempValue = (quantity * unitPrice) / 1000;
                    if (tempValue.Round(2, RoundingMode.Up) == total || tempValue.Round(2, RoundingMode.Down) == total)
                    {
                        discount = default(decimal);
                        discountItem = null;
                        return true;
                    }
                }
                bool hasMatch = false;
                // A discount under 100 is first read as a percentage. Example: quantity 2, price
                // 10, discount 10 give 2 × 10 × 10 / 100 = 2 off, and 20 − 2 = 18 must equal the
                // total. The pair quantity 1 and price 1 is left out of this percentage test.
                if (discount < 100)
                {
                    discountValue = (unitPrice * quantity * discount) / 100;
                    if (quantity == 1 && unitPrice == 1)
                    {

                    }
                    else
                    {
                        hasMatch = CheckAmounts();
                    }
                    if (hasMatch) return true;
                }
                // Otherwise, or when the percentage did not match, the discount is subtracted as
                // an absolute amount. Example: 2 × 10 − 2 = 18 for a printed discount of 2.
                discountValue = discount;
                hasMatch = CheckAmounts();

                return hasMatch;
            }
            catch
            {
                // Any failure in the arithmetic or helpers counts as no match.
                return false;
            }
        }

        /// <summary>
        /// Compares quantity × unit price − discountValue against the total under several rounding
        /// rules, chosen by the discount size and the price range. When a match needs the quantity
        /// read per 1000 or per 100, the quantity field itself is rescaled before returning true,
        /// so callers see the corrected quantity.
        /// </summary>
        private bool CheckAmounts()
        {
            tempValue = (quantity * unitPrice) - discountValue;
            // With a discount above 1 or none at all, rounding up to two places may match. Totals
            // over 10 also accept normal rounding within 0.01 through IsSimilar.
            if (discountValue > 1 || discountValue == 0)
            {
                if (tempValue.Round(2, RoundingMode.Up) == total)
                {
                    return true;
                }
                if (total > 10)
                {
                    if (tempValue.Round(2, RoundingMode.Normal).IsSimilar(total, 0.01m))
                    {                        
                        return true;
                    }
                }
            }
            else if (discountValue < 1 && quantity < 1 && discountValue > 0)
            {
                // A discount amount between 0 and 1 together with a fractional quantity must match
                // exactly after normal rounding to two places.
                if (tempValue.Round(2, RoundingMode.Normal) == total)
                {
                    return true;
                }
            }
            // Both rounding directions are accepted for large or zero discounts, and for prices
            // under 10 with a whole discount and more than one unit. Any other case needs the
            // unrounded value to equal the total exactly.
            if (discountValue > 1 || discountValue == 0 || (unitPrice > 0 && unitPrice < 10 && discount % 1 == 0 && quantity > 1))
            {
                if (tempValue.Round(2, RoundingMode.Down) == total)
                {
                    return true;
                }
                if (tempValue.Round(2, RoundingMode.Up) == total)
                {
                    return true;
                }
            }
            else
            {
                if (tempValue == total)
                {
                    return true;
                }
            }
            // Single or fractional quantities at a price under 10 with a whole discount also
            // accept rounding up or down.
            if (unitPrice > 0 && unitPrice < 10 && discount % 1 == 0 && quantity <= 1)
            {
                if (tempValue.Round(2, RoundingMode.Up) == total)
                {
                    return true;
                }
                if (tempValue.Round(2, RoundingMode.Down) == total)
                {
                    return true;
                }
            }
            // Treats a quantity over 1000 as being counted per 1000. On a match the field is
            // divided, so 2500 becomes 2.5.
            if (quantity > 1000)
            {
                tempValue = (quantity * unitPrice / 1000) - discountValue;
                if (tempValue.Round(2, RoundingMode.Up) == total)
                {
                    quantity = quantity / 1000;
                    return true;
                }
                if (tempValue.Round(2, RoundingMode.Down) == total)
                {
                    quantity = quantity / 1000;
                    return true;
                }
            }
            // Same idea per 100. Example: quantity 250, price 4, no discount give 1000, which
            // misses a total of 10. Then 250 × 4 / 100 = 10 matches, and the quantity becomes 2.5.
            if (quantity > 100 && discountValue != 1)
            {
                tempValue = (quantity * unitPrice / 100) - discountValue;
                if (tempValue.Round(2, RoundingMode.Up) == total)
                {
                    quantity = quantity / 100;
                    return true;
                }
                if (tempValue.Round(2, RoundingMode.Down) == total)
                {
                    quantity = quantity / 100;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the row's existing total cell, if the row indexer yields one, and on a successful
        /// parse fixes total, records its OCR item and sets totalExists. When the cell does not
        /// parse, all three stay as they were.
        /// </summary>
        private void CheckTotalExists(LineItemDataRow row)
        {
            if (row != null)
            {
                LineItemDataCell totalCell = row[totalColumn];
                if (totalCell != null)
                {
                    decimal? totalValue = MathExtensions.ConvertAmount(totalCell.Text, Culture);
                    if (totalValue.HasValue)
                    {
                        tempTotalItem = totalCell.LinkedOcrItem;
                        total = totalValue.Value;
                        totalExists = true;
                    }
                }
            }
        }


        /// <summary>
        /// Tries to explain one row's amounts as quantity, unit price, discount and total and
        /// returns the column mapping of the first consistent explanation, or null. Strategies run
        /// in a fixed order and each resets what it changed before the next one starts. The finally
        /// block clears all per-row state, whichever way the method exits.
        /// </summary>
        public override RowColumnResult Validate(IEnumerable<OcrItem> items, LineItemDataRow row, SinglePageResultReader reader)
        {
            try
            {
                // The divide-by-ten rule is enabled only for rows containing an item matching this
                // pattern, and it is reset for every row.
                foundWorkItem = items != null && items.Any(c => Regex.IsMatch(c.Text, "AW|Arbeitsw|AVV"));
                tryDivideByTen = false;
                if (foundWorkItem)
                {
                    tryDivideByTen = true;
                }
                RowColumnResult structure = null;

                // Must run before the header phase, since totalExists decides whether the header
                // total is read and whether later strategies may replace the total.
                CheckTotalExists(row);

                IEnumerable<ItemAmountCombination> amounts = null;
                // Header phase: each amount is read from beneath its header, restricted to the
                // related items for that column.
                if (headerExist)
                {
                    if (!totalExists)
                    {
                        tempItems = GetItemsByHeader(LineItemAmountType.TotalPrice, items, reader);
                        total = GetAmountByHeader(LineItemAmountType.TotalPrice, tempItems);
                    }
                    tempItems = GetItemsByHeader(LineItemAmountType.UnitPrice, items, reader);
                    unitPrice = GetAmountByHeader(LineItemAmountType.UnitPrice, tempItems);
                    // If no header gave a total, the last related item of the unit price column is
                    // converted and used as the total and total item.
                    if (!totalExists && total == decimal.Zero)
                    {
                        tempDecimal = tempItems.Last().Text.ConvertAmount(Culture);
                        if (tempDecimal.HasValue)
                        {
                            total = tempDecimal.Value;
                            totalItem = tempItems.Last();
                        }
                    }
                    else
                    {
                        // When a total is known, its item is looked up by value among the header
                        // total candidates, if they were built in this call.
                        if (totalTempList != null)
                        {
                            tempCombination = totalTempList.FirstOrDefault(c => c.Value == total);
                            if (tempCombination != null)
                            {
                                totalItem = tempCombination.Item;
                            }
                        }
                    }
                    tempItems = GetItemsByHeader(LineItemAmountType.Quantity, items, reader);
                    quantity = GetAmountByHeader(LineItemAmountType.Quantity, tempItems);
                    tempItems = GetItemsByHeader(LineItemAmountType.Discount, items, reader);
                    discount = GetAmountByHeader(LineItemAmountType.Discount, tempItems);
                    // Looks for a discount on the line below the total. The word must overlap the
                    // total horizontally and start or end with '-' or contain '%'; for example
                    // "-2,50" gives a discount of 2.50.
                    if (discount == decimal.Zero && totalItem != null)
                    {
                        tempItem = reader.Words.FirstOrDefault(v => v.Line == totalItem.Line + 1 && v.Region.IntersectVertical(totalItem.Region));
                        // Math.Abs keeps the discount positive, because CheckAmounts subtracts it.
                        if (tempItem != null && Regex.IsMatch(tempItem.Text, @"^-|-$|%"))
                        {
                            tempDecimal = tempItem.Text.ConvertAmount(Culture);
                            if (tempDecimal.HasValue)
                            {
                                discount = Math.Abs(tempDecimal.Value);
                                discountItem = tempItem;
                            }
                        }
                    }
                    // A structure from the plain header values is accepted only when
                    // CreateLineItemStructure succeeds and the result reports itself Valid.
                    if (CheckCombination())
                    {
                        if (CreateLineItemStructure(null, out structure))
                        {
                            if (structure != null && structure.Valid)
                            {
                                return structure;
                            }
                        }
                    }

                    // Quantity and total were found but no unit price. The price is derived as
                    // total / quantity, for example 30 / 4 = 7.5, and then searched for among the
                    // row's amounts.
                    if (quantity != decimal.Zero && total != decimal.Zero && unitPrice == decimal.Zero)
                    {
                        unitPrice = default(decimal);
                        unitPrice = total / quantity;
                        // The rightmost amount equal to the derived price, excluding the quantity
                        // and total items, becomes the unit price item.
                        amounts = items.ExtractAmountCombinations(Culture, unitRegex);
                        if (amounts != null)
                        {
                            IOrderedEnumerable<ItemAmountCombination> tempUnitPrices = amounts.Where(v => v.Value == unitPrice && v.Item != quantityItem && v.Item != totalItem).OrderByDescending(v => v.Item.Region.Left);
                            if (tempUnitPrices.Any())
                            {
                                unitPriceItem = tempUnitPrices.ElementAt(0).Item;
                                if (CheckCombination())
                                {
                                    if (CreateLineItemStructure(null, out structure))
                                    {
                                        return structure;
                                    }
                                }
                            }
                        }
                        // Otherwise the word directly above or below the first quantity candidate
                        // is checked for the derived price.
                        if (quantityTempList != null && quantityTempList.Count > 0)
                        {
                            quantityItem = quantityTempList.ElementAt(0).Item;
                            unitPriceItem = GetItemWithValueAboveOrBelow(unitPrice, quantityItem, reader);
                            if (unitPriceItem != null)
                            {
                                if (CheckCombination())
                                {
                                    if (CreateLineItemStructure(null, out structure))
                                    {
                                        return structure;
                                    }
                                }
                            }
                        }
                        // Clears the items and the derived price, so the next block starts without
                        // them.
                        quantityItem = null;
                        unitPriceItem = null;
                        unitPrice = default(decimal);
                    }
                    // Mirror case: the quantity is derived as total / unit price, for example 30 /
                    // 7.5 = 4, and searched for in the row or next to the unit price candidate.
                    if (unitPrice != decimal.Zero && total != decimal.Zero && quantity == decimal.Zero)
                    {
                        quantity = default(decimal);
                        quantity = total / unitPrice;

                        amounts = items.ExtractAmountCombinations(Culture, unitRegex);
                        if (amounts != null)
                        {
                            IOrderedEnumerable<ItemAmountCombination> tempItems = amounts.Where(v => v.Value == quantity && v.Item != unitPriceItem && v.Item != totalItem).OrderByDescending(v => v.Item.Region.Left);

                            if (tempItems.Any())
                            {
                                quantityItem = tempItems.ElementAt(0).Item;
                                if (CheckCombination())
                                {
                                    if (CreateLineItemStructure(null, out structure))
                                    {
                                        return structure;
                                    }
                                }
                            }
                        }
                        if (unitPricetempList != null && unitPricetempList.Count > 0)
                        {
                            unitPriceItem = unitPricetempList.ElementAt(0).Item;
                            quantityItem = GetItemWithValueAboveOrBelow(quantity, unitPriceItem, reader);
                            if (quantityItem != null)
                            {
                                if (CheckCombination())
                                {
                                    if (CreateLineItemStructure(null, out structure))
                                    {
                                        return structure;
                                    }
                                }
                            }
                        }
                        quantityItem = null;
                        unitPriceItem = null;
                        unitPrice = default(decimal);
                    }
                    // All three main values are known but no discount was found. The row's line is
                    // searched for a short group shaped like a discount: "-12,50", "12,50-", "10%"
                    // or "10,5 %".
                    if (quantity != decimal.Zero && unitPrice != decimal.Zero && total != decimal.Zero && discount == decimal.Zero)
                    {
                        if (items.Any())
                        {
                            int line = items.ElementAt(0).Line;
                            // Only the first matching group is converted and tried, using its
                            // absolute value.
                            IEnumerable<OcrItem> discountTempList = reader.ShortGroups.Where(c => c.Line == line && Regex.IsMatch(c.Text, "^-\\d{1,2}(\\.|\\,)\\d{2}$|^\\d{1,2}(\\.|\\,)\\d{2}-$|^\\d{1,2}((\\.|\\,)\\d{1,2})?( )?%$"));
                            if (discountTempList.Any())
                            {
                                decimal? foundDiscount = discountTempList.ElementAt(0).Text.ConvertAmount(GetCulture());
                                if (foundDiscount.HasValue)
                                {
                                    discount = Math.Abs(foundDiscount.Value);
                                    discountItem = discountTempList.ElementAt(0);
                                    if (CheckCombination())
                                    {
                                        if (CreateLineItemStructure(null, out structure))
                                        {
                                            return structure;
                                        }
                                    }
                                }
                            }
                            discount = default(decimal);
                            discountItem = null;
                        }
                        // Derives the discount percentage that would close the gap. Example: price
                        // 20, quantity 3, total 54 give 60 − 54 = 6, that is 2 per unit. With
                        // percent = 20 / 100 = 0.2, 2 / 0.2 = 10, so an amount of 10 is searched
                        // for in the row.
                        decimal tempDiscount = unitPrice * quantity - total;
                        if (tempDiscount > decimal.Zero)
                        {
                            tempDiscount = tempDiscount / quantity;
                            decimal percent = (unitPrice / 100).Round(4);
                            tempDiscount = (tempDiscount / percent).Round(2);
                            IEnumerable<ItemAmountCombination> discountValues = items.ExtractAmountCombinations(Culture, unitRegex);
                            if (discountValues != null)
                            {
                                ItemAmountCombination value = discountValues.FirstOrDefault(c => c.Value == tempDiscount);
                                if (value != null)
                                {
                                    discount = tempDiscount;
                                    discountItem = value.Item;
                                    if (CheckCombination())
                                    {
                                        if (CreateLineItemStructure(discountValues, out structure))
                                        {
                                            return structure;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The header phase may already have extracted amounts. Otherwise they are
                // extracted here with the configuration passed along.
                if (amounts == null)
                {
                    amounts = items.ExtractAmountCombinations(Culture, unitRegex, Configuration);
                }
                // Checks against the row's existing unit price and total cells. A non-null
                // structure ends the search.
                structure = CheckRowAfterStructure(row, amounts, reader);
                if (structure != null)
                {
                    return structure;
                }

                // With the row's total item known, the remaining amounts are tried by position:
                // first and second as quantity and price, second and third when exactly three
                // remain, then the last two. The pair of the last two needs a quantity text of one
                // to three digits.
                if (tempTotalItem != null && amounts != null)
                {
                    IEnumerable<ItemAmountCombination> valuesWithoutTotal = amounts.Where(c => c.Item != tempTotalItem);
                    if (valuesWithoutTotal.Count() >= 2)
                    {
                        // Values are tested before any item is assigned, so a failed pairing
                        // leaves the item fields untouched.
                        unitPrice = valuesWithoutTotal.ElementAt(1).Value;
                        quantity = valuesWithoutTotal.ElementAt(0).Value;
                        if (CheckCombination())
                        {
                            quantityItem = valuesWithoutTotal.ElementAt(0).Item;
                            totalItem = tempTotalItem;
                            unitPriceItem = amounts.ElementAt(1).Item;
                            if (CreateLineItemStructure(amounts, out structure))
                            {
                                return structure;
                            }
                        }
                        // Only for exactly three remaining amounts, the second and third are tried
                        // as quantity and unit price.
                        if (valuesWithoutTotal.Count() == 3)
                        {
                            unitPrice = valuesWithoutTotal.ElementAt(2).Value;
                            quantity = valuesWithoutTotal.ElementAt(1).Value;
                            if (CheckCombination())
                            {
                                quantityItem = valuesWithoutTotal.ElementAt(1).Item;
                                totalItem = tempTotalItem;
                                unitPriceItem = amounts.ElementAt(2).Item;
                                if (CreateLineItemStructure(amounts, out structure))
                                {
                                    return structure;
                                }
                            }
                        }
                        unitPrice = valuesWithoutTotal.Last().Value;
                        quantity = valuesWithoutTotal.ElementAt(valuesWithoutTotal.Count() - 2).Value;
                        if (CheckCombination() && Regex.IsMatch(valuesWithoutTotal.ElementAt(valuesWithoutTotal.Count() - 2).Item.Text, @"^\d{1,3}$"))
                        {
                            quantityItem = valuesWithoutTotal.ElementAt(valuesWithoutTotal.Count() - 2).Item;
                            totalItem = tempTotalItem;
                            unitPriceItem = valuesWithoutTotal.Last().Item;
                            if (CreateLineItemStructure(amounts, out structure))
                            {
                                return structure;
                            }
                        }
                    }
                    ItemAmountCombination quantityCombination = null;
                    ItemAmountCombination unitPriceCombination = null;
                    ItemAmountCombination discountCombination = null;
                    // Lets the shared helper propose the quantity, unit price and optional
                    // discount, and verifies its proposal against the known total.
                    if (Extensions.ExtractQuantityUnitPriceAndDiscount(amounts, out quantityCombination, out unitPriceCombination, out discountCombination))
                    {
                        if (discountCombination != null)
                        {
                            discount = discountCombination.Value;
                            discountItem = discountCombination.Item;
                        }
                        unitPrice = unitPriceCombination.Value;
                        quantity = quantityCombination.Value;
                        if (CheckCombination())
                        {
                            quantityItem = quantityCombination.Item;
                            totalItem = tempTotalItem;
                            unitPriceItem = unitPriceCombination.Item;
                            if (CreateLineItemStructure(amounts, out structure))
                            {
                                return structure;
                            }
                        }
                        else
                        {
                            // A rejected proposal is cleared, so the following check for a known
                            // unit price does not start from it.
                            quantity = default(decimal);
                            unitPrice = default(decimal);
                            discount = default(decimal);
                            quantityItem = null;
                            quantityItem = null;
                            unitPriceItem = null;
                        }
                    }

                    // Reached with a non-zero unit price only when a verified proposal failed the
                    // layout check. The rightmost amount becomes the unit price, and the quantity
                    // total / price is looked for directly above or below it.
                    if (amounts.Any() && total != decimal.Zero && unitPrice != decimal.Zero)
                    {
                        IOrderedEnumerable<ItemAmountCombination> tempList = amounts.OrderByDescending(v => v.Item.Region.Left);
                        unitPriceItem = tempList.ElementAt(0).Item;
                        unitPrice = tempList.ElementAt(0).Value;
                        // then try if something similiar to the unit price 
                        if (unitPrice != decimal.Zero)
                        {
                            quantity = total / unitPrice;
                            quantityItem = GetItemWithValueAboveOrBelow(quantity, unitPriceItem, reader);
                            if (quantityItem != null)
                            {
                                if (CheckCombination())
                                {
                                    if (CreateLineItemStructure(null, out structure))
                                    {
                                        return structure;
                                    }
                                }
                            }
                        }
                        unitPriceItem = null;
                        quantity = default(decimal);
                        quantityItem = null;
                        unitPrice = default(decimal);
                    }
                }
                // Positional search for rows with more than two amounts. Without an existing
                // total, the last amount is taken as the total and its item is cleared.
                if (amounts != null && amounts.Count() > 2)
                {
                    int count = amounts.Count();
                    if (!totalExists)
                    {
                        // The total item is reset here and set again only once a combination
                        // passes.
                        total = amounts.Last().Value;
                        totalItem = null;
                    }
                    if (total != decimal.Zero)
                    {
                        if (quantity != decimal.Zero && unitPrice != decimal.Zero)
                        {
                            if (CheckCombination())
                            {
                                totalItem = amounts.Last().Item;
                                if (CreateLineItemStructure(null, out structure))
                                {
                                    return structure;
                                }
                            }
                        }
                        // Skipped when the second-to-last amount is the row's own total item.
                        // Otherwise that amount, and then the third-to-last, is tried as unit
                        // price, each against every earlier amount as quantity.
                        if (amounts.ElementAt(count - 2).Item != tempTotalItem)
                        {
                            bool isValidCombination = false;
                            int indexForUnitPrice = count - 2;
                            unitPrice = amounts.ElementAt(indexForUnitPrice).Value;
                            isValidCombination = IsValidCombination(indexForUnitPrice, amounts, isValidCombination);
                            if (isValidCombination)
                            {
                                if (CreateLineItemStructure(amounts, out structure))
                                {
                                    return structure;
                                }
                            }
                            // Second attempt, one position further left. It is also reached when
                            // the first attempt passed the values but failed the layout check.
                            indexForUnitPrice = count - 3;
                            unitPrice = amounts.ElementAt(indexForUnitPrice).Value;

                            isValidCombination = IsValidCombination(indexForUnitPrice, amounts, isValidCombination);
                            if (isValidCombination)
                            {
                                if (CreateLineItemStructure(amounts, out structure))
                                {
                                    return structure;
                                }
                            }

                        }
                    }
                    // Upper limit for amounts used in the brute-force search. It is raised to
                    // 1,000,000 when any amount equals 1000.
                    decimal maxAmountTolerance = 10000; 
                    if (amounts.Any(c => c.Value == 1000))
                    {
                        maxAmountTolerance = 1000000;
                    }
                    // Texts starting with 0 and a digit, such as "05", are dropped. "0,50" stays,
                    // because a separator follows the zero.
                    IEnumerable<ItemAmountCombination> relevantValues = amounts.Where(v => v.Value < maxAmountTolerance && !Regex.IsMatch(v.Item.Text, "^0\\d"));
                    IEnumerable<decimal> withoutString = relevantValues.Select(c => c.Value);
                    // With more than three usable values the last is the total, unless the row
                    // supplied one, and the rest go to the brute-force CheckCombination. Short
                    // integer quantity or price items far left on the page are rejected by
                    // CheckPosition.
                    if (withoutString.Count() > 3)
                    {
                        if (!totalExists)
                        {
                            total = withoutString.Last();
                        }
                        if (total != decimal.Zero)
                        {
                            // The total's value is removed from the candidates, so it cannot also
                            // be chosen as quantity or price.
                            var valueItems = relevantValues.Where(v => v.Value != total || (total == decimal.Zero && v.Value == decimal.Zero));
                            List<decimal> values2 = valueItems.Select(c => c.Value).ToList();
                            if (CheckCombination(values2, valueItems) && CheckPosition(GetItemFromCombinations(amounts, unitPrice)) && CheckPosition(GetItemFromCombinations(amounts, quantity)))
                            {
                                totalItem = GetItemFromCombinations(amounts, total);
                                unitPriceItem = GetItemFromCombinations(amounts, unitPrice);
                                if (discount != decimal.Zero)
                                {
                                    discountItem = GetItemFromCombinations(amounts, discount);
                                }
                                else
                                {
                                    discountItem = null;
                                }
                                quantityItem = GetItemFromCombinations(amounts, quantity);
                                if (CreateLineItemStructure(amounts, out structure))
                                {
                                    return structure;
                                }
                            }
                        }
                        // Without a row total, and when the last amount's text starts with one or
                        // two digits, that amount is dropped. The next one below the limit becomes
                        // the total and the rest are searched again.
                        if (!totalExists && Regex.IsMatch(amounts.Last().Item.Text, "^\\d{1,2}"))
                        {
                            List<ItemAmountCombination> valueItems = amounts.Where(v => v.Value < maxAmountTolerance && v != amounts.Last()).ToList();
                            total = valueItems.Last().Value;
                            if (total != decimal.Zero)
                            {
                                var valueItems2 = valueItems.Where(v => v != valueItems.Last()).ToList();
                                if (CheckCombination(valueItems2.Select(c => c.Value), valueItems2) && CheckPosition(valueItems2.First().Item))
                                {
                                    totalItem = valueItems.Last().Item;
                                    unitPriceItem = GetItemFromCombinations(amounts, unitPrice);
                                    discountItem = null;
                                    discount = decimal.Zero;
                                    quantityItem = GetItemFromCombinations(amounts, quantity);
                                    if (CreateLineItemStructure(amounts, out structure))
                                    {
                                        return structure;
                                    }
                                }
                            }
                        }
                    }
                    else if (withoutString.Count() == 3 && total > 0)
                    {
                        // With exactly three usable values they are read in print order as
                        // quantity, unit price and discount. Example: 2, 15 and 10 with total 27
                        // give 30 − 3 = 27 as a percentage discount.
                        quantity = withoutString.ElementAt(0);
                        unitPrice = withoutString.ElementAt(1);
                        discount = withoutString.ElementAt(2);
                        // The quantity must be a multiple of 0.1, so 2.5 passes and 2.55 does not,
                        // and the discount must not be 1.
                        if (discount != 1 && quantity % .1m == 0 && CheckCombination())
                        {
                            totalItem = GetItemFromCombinations(amounts, total);
                            unitPriceItem = GetItemFromCombinations(amounts, unitPrice);
                            discountItem = GetItemFromCombinations(amounts, discount);
                            quantityItem = GetItemFromCombinations(amounts, quantity);

                            if (CreateLineItemStructure(amounts, out structure))
                            {
                                return structure;
                            }
                        }
                        else
                        {
                            discount = default(decimal);
                            unitPrice = default(decimal);
                            quantity = default(decimal);
                        }
                    }
                }
                // A row total with exactly two amounts is read as one unit at a price above the
                // total, less a discount under 100. Example: total 45, amounts 50 and 10 give 50 −
                // 5 = 45.
                if (totalExists && amounts != null && amounts.Count() == 2 && total > 0)
                {
                    // The unit price must exceed the total, since a discount can only lower it.
                    ItemAmountCombination unitPriceCombi = amounts.FirstOrDefault(c => c.Value > total);
                    if (unitPriceCombi != null)
                    {
                        ItemAmountCombination discountCombi = amounts.FirstOrDefault(c => c != unitPriceCombi && c.Value<100 && c.Value != total);
                        if (discountCombi != null)
                        {
                            discount = discountCombi.Value;
                            unitPrice = unitPriceCombi.Value;
                            quantity = 1;
                            if (CheckCombination())
                            {
                                discountItem = discountCombi.Item;
                                unitPriceItem=  unitPriceCombi.Item;
                                if (CreateLineItemStructure(null, out structure))
                                {
                                    return structure;
                                }
                            }

                        }
                    }
                }
                // Runs only when one of the amounts equals 20.7. The last non-total value is taken
                // as discount and the one before it as unit price.
                if (amounts != null && (total != decimal.Zero) && amounts.Where(c => c.Value == 20.7m).Any())
                {
                    IEnumerable<ItemAmountCombination> withoutTotal = amounts.Where(c => c.Value != total).Select(c => c);
                    IEnumerable<decimal> valuesWithoutTotal = withoutTotal.Select(c => c.Value);
                    if (valuesWithoutTotal.Count() > 1)
                    {
                        discount = valuesWithoutTotal.Last();
                        unitPrice = valuesWithoutTotal.ElementAt(valuesWithoutTotal.Count()-2);
                        if (discount == 20.7m)
                        {
                            // Accepts when the price less 20.7 percent is within 0.1 of the total.
                            // Example: price 100 gives 79.3. The quantity is the value before the
                            // price, or 1 when there is none.
                            decimal totalWithoutDiscount = unitPrice - ((unitPrice / 100) * (20.7m));
                            if (totalWithoutDiscount.IsSimilar(total, 0.1m))
                            {
                                if (valuesWithoutTotal.Count() >= 3)
                                {
                                    quantity = valuesWithoutTotal.ElementAt(valuesWithoutTotal.Count() - 3);
                                    quantityItem = withoutTotal.ElementAt(valuesWithoutTotal.Count() - 3).Item;
                                }
                                else
                                {
                                    quantityItem = null;
                                    quantity = 1;
                                }
                                unitPriceItem = withoutTotal.ElementAt(valuesWithoutTotal.Count() - 2).Item;
                                discountItem = withoutTotal.Last().Item;
                                if (CreateLineItemStructure(amounts, out structure))
                                {
                                    return structure;
                                }
                            }
                        }
                        discount = default(decimal);
                        unitPrice = default(decimal);
                    }
                }
                // None of the strategies produced a consistent structure for this row.
                return null;
            }
            catch
            {
                // Any exception in the strategies, for example reading past the end of a short
                // list, also yields null.
                return null;
            }
            finally
            {
                // Clears every per-row value, list and item so the next row starts from zero.
                // Headers, configuration and the header names are kept.
                tempCombination = null;
                tempItem = null;
                tempItems = null;
                tempList = null;
                discountTempList = null;
                totalTempList = null;
                unitPricetempList = null;
                quantityTempList = null;
                tempList = null;
                totalItem = null;
                quantityItem = null;
                unitPriceItem = null;
                discountItem = null;
                total = default(decimal);
                discount = default(decimal);
                quantity = default(decimal);
                unitPrice = default(decimal);
                discountValue = default(decimal);
                totalExists = false;
                tempTotalItem = null;
            }
        }

        /// <summary>
        /// Tries each amount before the unit price index as the quantity, skipping the row's own
        /// total item. Items are assigned for every pass where the last amount does not end with
        /// "%". The loop continues after a pass, so the last passing index decides the items. The
        /// incoming flag is returned unchanged when nothing passes.
        /// </summary>
        private bool IsValidCombination(int indexForUnitPrice, IEnumerable<ItemAmountCombination> amounts, bool isValidCombination)
        {
            if (unitPrice != 1 && unitPrice != decimal.Zero)
            {
                // The quantity field keeps the last value tried, which can differ from the chosen
                // quantity item's value.
                for (int i = 0; i < indexForUnitPrice; i++)
                {
                    if (amounts.ElementAt(i).Item != tempTotalItem)
                    {
                        quantity = amounts.ElementAt(i).Value;
                        if (CheckCombination())
                        {
                            // A last amount ending in "%" is a percentage and cannot be the total,
                            // so such a pass is not recorded.
                            if (!amounts.Last().Item.Text.EndsWith("%"))
                            {
                                totalItem = amounts.Last().Item;
                                quantityItem = amounts.ElementAt(i).Item;
                                unitPriceItem = amounts.ElementAt(indexForUnitPrice).Item;
                                isValidCombination = true;
                            }
                        }
                    }
                }
            }
            return isValidCombination;
        }

        /// <summary>
        /// Rejects a missing item, and rejects a plain one-to-three-digit number ending in the left
        /// third of the page image. Example: an image width of 2400 gives a limit of 800, so "12"
        /// ending at x = 500 fails. Any other text passes.
        /// </summary>
        private bool CheckPosition(OcrItem ocrItem){
            if(ocrItem == null) return false;
            // Only bare integers are checked. Amounts with separators are accepted wherever they
            // are.
            if (ocrItem.Text.IsMatch(new string[] { "^[0-9]{1,3}$"})){
                SinglePageResultReader page = ocrResults.GetPage(ocrItem.Page);
                int centerOfPage = page.ImageWidth / 3;
                if (ocrItem.Region.Right < centerOfPage)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Uses a row that already has unit price and total cells. If the row's quantity cell
        /// completes a valid combination, it returns null and Validate carries on. Otherwise it
        /// tries to fit a discount from the amounts left of the total. Without a unit price cell,
        /// it tries a percentage discount on a single unit. All candidate values are cleared before
        /// returning null.
        /// </summary>
        private RowColumnResult CheckRowAfterStructure(LineItemDataRow row, IEnumerable<ItemAmountCombination> amounts, SinglePageResultReader reader)
        {
            // Requires both the unit price and total cells. The other branch below handles rows
            // that only carry a total cell.
            if (amounts != null && row != null && row[unitPriceColumn] != null && row[totalColumn] != null)
            {
                int totalRight = row[totalColumn].Region.Right;
                RowColumnResult result = null;
                var value = row[unitPriceColumn].Text.ConvertAmount(Culture);
                if (value.HasValue)
                {
                    unitPrice = value.Value;
                    if (row[quantityColumn] != null)
                    {
                        var quantityValue = row[quantityColumn].Text.ConvertAmount(Culture);
                        if (quantityValue.HasValue)
                        {
                            quantity = quantityValue.Value;
                            // The existing cells already agree, so no new structure is built and
                            // the values are cleared.
                            if (CheckCombination())
                            {
                                quantity = default(decimal);
                                unitPrice = default(decimal);
                                return null;
                            }
                        }
                    }
                    // Only amounts ending left of the row's total and not equal to it are
                    // considered. The last of them is the discount candidate.
                    IEnumerable<ItemAmountCombination> amountCombinations = amounts.Where(c => c.Value != total && c.Item.Region.Right < totalRight);
                    if (row[discountColumn] == null && amountCombinations.Count() > 1)
                    {
                        discount = amountCombinations.Last().Value;
                        // A discount candidate must exceed 5 and contain '%', ',' or '.', so a
                        // bare small integer is not read as a discount.
                        if (discount > 5 && Regex.IsMatch(amountCombinations.Last().Item.Text, @"\%|[,.]"))
                        {
                            for (int i = 0; i < amountCombinations.Count() - 1; i++)
                            {
                                quantity = amountCombinations.ElementAt(i).Value;
                                if (CheckCombination())
                                {
                                    quantityItem = amountCombinations.ElementAt(i).Item;
                                    discountItem = amountCombinations.Last().Item;
                                    unitPricetempList = null; // if not null the structure is not added
                                    quantityTempList = null;
                                    discountTempList = null;
                                    if (CreateLineItemStructure(null, out result))
                                    {
                                        return result;
                                    }
                                    quantityItem = null;
                                    discountItem = null;
                                }
                            }
                            // Falls back to one unit with a percentage discount within 0.06 of the
                            // total. Example: price 50, discount 10 give 50 − 5 = 45 for a total
                            // of 45.
                            if (discount != 1 && discount != decimal.Zero)
                            {
                                quantity = 1;

                                discountValue = (unitPrice * quantity * discount / 100);
                                decimal tempValue = (quantity * unitPrice) - discountValue;
                                if (tempValue.IsSimilar(total, 0.06m))
                                {
                                    discountItem = amountCombinations.Last().Item;
                                    unitPricetempList = null; // if not null the structure is not added
                                    quantityTempList = null;
                                    discountTempList = null;
                                    if (CreateLineItemStructure(null, out result))
                                    {
                                        // No quantity item exists in this case, so a text item "1"
                                        // on the reader's page is placed in the quantity column.
                                        OcrItem tempItem = new OcrItem();
                                        tempItem.Text = "1";
                                        tempItem.Page = reader.Page;
                                        if (quantityColumn != null && !result.Columns.ContainsKey(quantityColumn))
                                        {
                                            result.Columns.Add(quantityColumn, tempItem);
                                        }
                                        return result;
                                    }
                                    discountItem = null;
                                }
                            }
                        }
                    }
                }
                quantity = default(decimal);
                unitPrice = default(decimal);
            }
            else if(row!=null && row[totalColumn] != null && total != decimal.Zero && amounts !=null)
            {
                if (amounts.Count() > 1)
                {
                    // Amounts left of the total whose text begins like a decimal number, such as
                    // "12,50", are read as one unit at the next-to-last value, less the last value
                    // as a percentage.
                    int totalRight = row[totalColumn].Region.Right;
                    IEnumerable<ItemAmountCombination> amountCombinations = amounts.Where(c => c.Value != total && c.Item.Region.Right < totalRight && Regex.IsMatch(c.Item.Text,"^\\d{1,4}[,.]\\d{1,2}"));
                    if (amountCombinations.Count() > 1)
                    {
                        // Example: amounts 50 and 10 give 50 − 5 = 45, accepted against a total
                        // within 0.06 of 45.
                        quantity = 1;
                        unitPrice = amountCombinations.ElementAt(amountCombinations.Count() - 2).Value;
                        discount = amountCombinations.Last().Value;
                        discountValue = (unitPrice * quantity * discount / 100);
                        decimal tempValue = (quantity * unitPrice) - discountValue;
                        if (tempValue.IsSimilar(total, 0.06m))
                        {
                            RowColumnResult result = null;
                            discountItem = amountCombinations.Last().Item;
                            unitPriceItem = amountCombinations.ElementAt(amountCombinations.Count()-2).Item;
                            unitPricetempList = null; // if not null the structure is not added
                            quantityTempList = null;
                            discountTempList = null;
                            if (CreateLineItemStructure(null, out result))
                            {
                                return result;
                            }
                        }
                        discount = default(decimal);
                        unitPrice = default(decimal);
                        quantity = default(decimal);
                        discountValue = default(decimal);
                    }
                }
                
            }
            // Every path that finds nothing leaves the candidate values at zero for the following
            // strategies.
            discount = default(decimal);
            unitPrice = default(decimal);
            quantity = default(decimal);
            discountValue = default(decimal);
            return null;
        }

        /// <summary>
        /// Looks on the line directly above or below the given item for a right-aligned item
        /// whose amount equals the given value.
        /// </summary>
        private OcrItem GetItemWithValueAboveOrBelow(decimal value, OcrItem item, SinglePageResultReader reader)
        {

            // Only words on the neighbouring lines whose right edge is within one item height of
            // the given item's right edge qualify. Only the first such word is converted and
            // compared, so a matching word further down the list is never found.
            IEnumerable<OcrItem> items = reader.Words.Where(v => (v.Line == item.Line - 1 || v.Line == item.Line + 1) && v.Region.Right.IsSimilar(item.Region.Right, item.Region.Height));
            if (items.Any())
            {
                tempItemAboveValue = items.First().Text.ConvertAmount(Culture);
                if (tempItemAboveValue.HasValue && tempItemAboveValue.Value == value)
                {
                    return items.First();
                }
            }
            return null;
        }

        private OcrItem GetItemFromCombinations(IEnumerable<ItemAmountCombination> amounts, decimal value)
        {
            // With duplicate values, the first combination in sequence order supplies the item.
            // Null means the value is not among the amounts.
            ItemAmountCombination combination = amounts.FirstOrDefault(c => c.Value == value);
            if (combination != null)
            {
                return combination.Item;
            }
            return null;
        }
        /// <summary>
        /// Passes the rule type through to the base class unchanged.
        /// </summary>
        public override LineItemRuleType RuleType
        {
            get
            {
                return base.RuleType;
            }
            set
            {
                base.RuleType = value;
            }
        }

        /// <summary>
        /// Drops the candidate lists, header regions and chosen items. The numeric fields and the
        /// configuration are left as they are.
        /// </summary>
        public override void Dispose()
        {
            tempList = null;
            discountTempList = null;
            totalTempList = null;
            unitPricetempList = null;
            quantityTempList = null;
            unitPriceHeader = null;
            totalHeader = null;
            quantityHeader = null;

            discountHeader = null;
            totalItem = null;
            quantityItem = null;
            unitPriceItem = null;
            discountItem = null;
        }
    }
}
