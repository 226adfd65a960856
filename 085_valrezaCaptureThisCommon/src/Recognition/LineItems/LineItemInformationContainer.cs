/*
 * Records, per column and per line-item type, the largest cell height and width seen and whether
 * the column is multi-line. AddNewCellInformation feeds all three maps at once. The getters read
 * them back. Each map is keyed column id first, then type id. Type id 0 additionally serves as an
 * all-types summary that every addition also updates. Lookups for a column or type never added
 * return 0 or false rather than throwing.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public class LineItemInformationContainer
    {
        /// <summary>
        /// Key under which every column keeps its aggregate across all types; querying with type 0
        /// returns that aggregate.
        /// </summary>
        private const int defaultTypeId = 0;

        private readonly Dictionary<int, Dictionary<int, int>> maxWidths = new Dictionary<int, Dictionary<int, int>>();
        private readonly Dictionary<int, Dictionary<int, int>> maxHeights = new Dictionary<int, Dictionary<int, int>>();

        private readonly Dictionary<int, Dictionary<int, bool>> multiLineColumns = new Dictionary<int, Dictionary<int, bool>>();

        public bool GetMultiLineForColumnAndType(int columnId, int typeId)
        {
            if (multiLineColumns.ContainsKey(columnId))
            {
                var dict = multiLineColumns[columnId];
                if (dict.ContainsKey(typeId))
                {
                    return dict[typeId];
                }
            }
            return false;
        }

        public int GetMaxHeightForColumnAndType(int columnId, int typeId)
        {
            if (maxHeights.ContainsKey(columnId))
            {
                var dict = maxHeights[columnId];
                if (dict.ContainsKey(typeId))
                {
                    return dict[typeId];
                }
            }
            return 0;
        }

        public int GetMaxWidthForColumnAndType(int columnId, int typeId)
        {
            if (maxWidths.ContainsKey(columnId))
            {
                var dict = maxWidths[columnId];
                if (dict.ContainsKey(typeId))
                {
                    return dict[typeId];
                }
            }
            return 0;
        }

        /// <summary>
        /// Keeps a running maximum under both the summary key and the given type. Adding (col 5,
        /// type 2, 10) then (col 5, type 3, 14) leaves {0:14, 2:10, 3:14}. Smaller later values
        /// never lower a stored maximum. If typeId is itself 0, both steps touch the same entry,
        /// which gives the same result.
        /// </summary>
        private void AddMaxValueToDict(Dictionary<int, Dictionary<int, int>> dict, int value, int columnId, int typeId)
        {
            if (!dict.ContainsKey(columnId))
            {
                dict.Add(columnId, new Dictionary<int, int>());
            }
            var innerDict = dict[columnId];

            if (!innerDict.ContainsKey(defaultTypeId))
            {
                innerDict.Add(defaultTypeId, value);
            }
            else if (innerDict[defaultTypeId] < value)
            {
                innerDict[defaultTypeId] = value;
            }

            if (!innerDict.ContainsKey(typeId))
            {
                innerDict.Add(typeId, value);
            }
            else if (innerDict[typeId] < value)
            {
                innerDict[typeId] = value;
            }
        }

        /// <summary>
        /// No maximum or OR here: the newest value overwrites both entries. After adding true for
        /// type 2 and then false for type 3, the summary reads false while type 2 still reads true.
        /// </summary>
        private void AddIsMultiLineToDict(Dictionary<int, Dictionary<int, bool>> dict, bool value, int columnId, int typeId)
        {
            if (!dict.ContainsKey(columnId))
            {
                dict.Add(columnId, new Dictionary<int, bool>());
            }

            var innerDict = dict[columnId];

            if (!innerDict.ContainsKey(defaultTypeId))
            {
                innerDict.Add(defaultTypeId, value);
            }
            else
            {
                innerDict[defaultTypeId] = value;
            }

            if (!innerDict.ContainsKey(typeId))
            {
                innerDict.Add(typeId, value);
            }
            else
            {
                innerDict[typeId] = value;
            }
        }

        /// <summary>
        /// Height, width and multi-line flag all use the same column and type keys, so the three
        /// maps stay keyed alike.
        /// </summary>
        public void AddNewCellInformation(int columnId,
                                          int lineItemType,
                                          int height,
                                          int width,
                                          bool multiLine)
        {
            AddMaxValueToDict(maxHeights, height, columnId, lineItemType);
            AddMaxValueToDict(maxWidths, width, columnId, lineItemType);
            AddIsMultiLineToDict(multiLineColumns, multiLine, columnId, lineItemType);
        }
    }
}
