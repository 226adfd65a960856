/*
 * Holds several document list filters, each value paired with a flag that says whether it is
 * active. RefreshFilter reads the deleted, status, document name and input date settings from a
 * DocumentDisplay's controls. The step filter is set only through CurrentStepFilter, and the
 * document counter filter only by direct assignment. ApplyFiltering is true when any of the five
 * value filters is active; the deleted flag and the search-from-begin flag do not count toward it.
 */
using valreza.Workflow.Core;
using System;

namespace valreza.Workflow.Admin.Overview
{
    internal class MultiFilter : IMultiFilter
    {
        public string CStatus { get; set; }
        public bool applyStatus { get; set; } = false;

        public bool applyGlobalDeletedStatus { get; set; } = false;

        public int CStep { get; set; } = 0;
        public bool applyStep { get; set; } = false;

        public int cTimestampDiffDay { get; set; } = 0;
        public int cTimestampDiffHour { get; set; } = 0;
        public bool applyTimestamp { get; set; } = false;

        public int cTakeXFromBottom { get; set; } = 0;
        public bool applyDocCounter { get; set; } = false;

        public string cDocName { get; set; }
        public bool applyDocName { get; set; } = false;

        public bool applySearchFromBegin { get; set; } = false;

        public bool ApplyFiltering
        {
            get
            {
                return applyStatus || applyStep || applyTimestamp || applyDocCounter || applyDocName;
            }
        }

        public int CurrentStepFilter
        {
            set
            {
                CStep = value;
                // Any negative step turns the step filter off: -1 gives applyStep false, while 0
                // or 3 keep it on with that step.
                applyStep = (CStep > -1);
            }
        }

        public MultiFilter()
        {
            applyDocName = applyDocCounter = applyTimestamp = applyStep = applyStatus = false;
        }

        public void RefreshFilter(DocumentDisplay dd)
        {
            if (dd == null) throw new ArgumentNullException(nameof(dd));

            // An indeterminate (null) check state counts as unchecked.
            applyGlobalDeletedStatus = dd.cbxShowDeleted.IsChecked != null && (bool)dd.cbxShowDeleted.IsChecked;

            // Index 0 means no status filter; indexes 1 to 5 each map to a status whose numeric
            // value is stored as a string through the "D" format.
            applyStatus = dd.cbxColStatusFilter.SelectedIndex > 0;
            if (applyStatus)
            {
                if (dd.cbxColStatusFilter.SelectedIndex == 1)
                {
                    CStatus = DocumentStatus.Ready.ToString("D");
                }
                else if (dd.cbxColStatusFilter.SelectedIndex == 2)
                {
                    CStatus = DocumentStatus.OcrProblem.ToString("D");
                }
                else if (dd.cbxColStatusFilter.SelectedIndex == 3)
                {
                    CStatus = DocumentStatus.ManualInput.ToString("D");
                }
                else if (dd.cbxColStatusFilter.SelectedIndex == 4)
                {
                    CStatus = DocumentStatus.Error.ToString("D");
                }
                else if (dd.cbxColStatusFilter.SelectedIndex == 5)
                {
                    CStatus = DocumentStatus.Exported.ToString("D");
                }
            }

            applyDocName = !string.IsNullOrEmpty(dd.tbxColDocumentFilter.Text);
            if (applyDocName)
            {
                // A leading asterisk is stripped and turns off the search from the beginning:
                // "*abc" gives cDocName "abc" with applySearchFromBegin false, while "abc" is kept
                // whole with it true.
                applySearchFromBegin = !dd.tbxColDocumentFilter.Text.StartsWith("*");
                cDocName = applySearchFromBegin ? dd.tbxColDocumentFilter.Text : dd.tbxColDocumentFilter.Text.Substring(1);
            }
            else
            {
                applySearchFromBegin = false;
            }

            // Index 1 limits results to the last hour and index 2 to the last day; any other index
            // turns the timestamp filter off and leaves the previous hour and day values in place.
            if (dd.cbxColInputDateFilter.SelectedIndex == 1)
            {
                cTimestampDiffHour = 1;
                cTimestampDiffDay = 0;
                applyTimestamp = true;
            }
            else if (dd.cbxColInputDateFilter.SelectedIndex == 2)
            {
                cTimestampDiffHour = 0;
                cTimestampDiffDay = 1;
                applyTimestamp = true;
            }
            else
                applyTimestamp = false;
        }

    }
}
