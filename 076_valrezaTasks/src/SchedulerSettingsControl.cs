/*
 * A WinForms user control for editing a task's schedule: it shows one TaskSetting in its inputs
 * and builds a new one from them. ShowTask always calls ClearControls first, then checks the radio
 * button for the setting's mode and fills only that mode's inputs through the private Set helpers.
 * GetTask reads which mode radio button is checked and gathers the inputs through the matching Get
 * helpers; when required input is missing it shows a message box and returns null. Weekdays and
 * months are carried as enum values combined by bitwise OR. The CheckedChanged handlers show the
 * group box for the chosen mode and enable the monthly sub-inputs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;

namespace valreza.Tasks
{
    /// <summary>
    /// Einstellungs-UserControl für Taskplanung.
    /// </summary>
    public class SchedulerSettingsControl : UserControl
    {
        /// <summary>
        /// Taskplanungsmodus
        /// </summary>
        public TaskMode TaskMode { get; set; }

        /// <summary>
        /// Scheduler
        /// </summary>
        private Scheduler scheduler;

        private System.Windows.Forms.GroupBox grpbxDateSettings;
        private System.Windows.Forms.RadioButton rbtnSingle;
        private System.Windows.Forms.GroupBox grpbxMonthly;
        private DevExpress.XtraEditors.CheckedComboBoxEdit chkcbxMonthlyDay;
        private DevExpress.XtraEditors.CheckedComboBoxEdit chkcbxMonthlyDays;
        private DevExpress.XtraEditors.CheckedComboBoxEdit chkcbxMonthlyMonths;
        private System.Windows.Forms.RadioButton rbtnMonthlyDayCount;
        private System.Windows.Forms.RadioButton rbtnMonthlyDays;
        private System.Windows.Forms.Label lbMonthlyMonths;
        private System.Windows.Forms.RadioButton rbtnDaily;
        private System.Windows.Forms.GroupBox grpbxWeekly;
        private System.Windows.Forms.CheckBox chkbxWeeklyWednesday;
        private System.Windows.Forms.CheckBox chkbxWeeklySaturday;
        private System.Windows.Forms.CheckBox chkbxWeeklyFriday;
        private System.Windows.Forms.CheckBox chkbxWeeklyThursday;
        private System.Windows.Forms.CheckBox chkbxWeeklyTuesday;
        private System.Windows.Forms.CheckBox chkbxWeeklyMonday;
        private System.Windows.Forms.CheckBox chkbxWeeklySunday;
        private System.Windows.Forms.Label lbWeeklyRepeat;
        private System.Windows.Forms.RadioButton rbtnWeekly;
        private System.Windows.Forms.GroupBox grpbxDaily;
        private System.Windows.Forms.Label lbDailyRepeat;
        private System.Windows.Forms.RadioButton rbtnMonthly;
        private System.Windows.Forms.Label lbStartTime;
        /// <summary>
        /// Holds only the date part; GetTask adds the time from nudStartDate to it.
        /// </summary>
        private DevExpress.XtraEditors.DateEdit dtpStartDate;
        /// <summary>
        /// Holds a DateTime whose date part is DateTime.MinValue, so its Ticks equal the time of
        /// day alone.
        /// </summary>
        private DevExpress.XtraEditors.TimeEdit nudStartDate;
        private System.Windows.Forms.Label lbSeperator;
        private System.Windows.Forms.Button btnStartDateNow;
        /// <summary>
        /// Limited to 1..20 in InitializeComponent; assigning a value outside that range throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudDailyDaysInterval;
        /// <summary>
        /// Limited to 1..10 in InitializeComponent, with the same range rule as the daily interval.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudWeeklyWeeksInterval;
        /// <summary>
        /// Its items are MonthlySetting.WhichWeek values; GetWhichWeek casts SelectedItem back to
        /// that type.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit cbxMonthlyDayCount;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public SchedulerSettingsControl()
        {
            // Must run first, because the editors whose item lists are filled below are created
            // here.
            InitializeComponent();
            scheduler = new Scheduler();
            // Each item's Value is the enum value itself, so GetMonthOfYear can OR item.Value
            // straight into a MonthOfYear mask.
            foreach (object item in Enum.GetValues(typeof(MonthlySetting.MonthOfYear)))
                this.chkcbxMonthlyMonths.Properties.Items.Add(item);
            // Item i holds the int i + 1, which gives the days 1..31; SetDaysInMonth relies on
            // this index-to-day mapping, and GetDaysInMonth casts Value back to int.
            for (int i = 0; i < 31; i++)
                this.chkcbxMonthlyDays.Properties.Items.Add(i + 1);
            foreach (object item in Enum.GetValues(typeof(MonthlySetting.WhichWeek)))
                this.cbxMonthlyDayCount.Properties.Items.Add(item);
            // Fills the weekday picker used by the "week of month" variant with
            // WeeklySetting.DayOfWeek values, which GetDayOfWeekInMonth ORs together.
            foreach (object item in Enum.GetValues(typeof(WeeklySetting.DayOfWeek)))
                this.chkcbxMonthlyDay.Properties.Items.Add(item);
        }

        /// <summary>
        /// Zeige geplanten Task an.
        /// </summary>
        /// <param name="setting">Task-Planung</param>
        public void ShowTask(TaskSetting setting)
        {
            // Felder löschen
            this.ClearControls();
            // With a null setting, the defaults from ClearControls stay in place: single mode,
            // today's date and the current time.
            if (setting != null)
            {
                // Startdatum stellen
                this.dtpStartDate.DateTime = setting.StartDate.Date;
                // Moves the time of day onto DateTime.MinValue, so GetTask can add its Ticks to
                // the date; for example, a start at 14:30 yields Ticks equal to 14.5 hours.
                this.nudStartDate.EditValue = DateTime.MinValue.Add(setting.StartDate.TimeOfDay);
                // Taskplanungsmodus
                if (setting.TaskMode == TaskMode.Single)
                    rbtnSingle.Checked = true;
                else if (setting.TaskMode == TaskMode.Daily)
                {
                    // Checking the radio button raises rbtnDaily_CheckedChanged, which shows
                    // grpbxDaily.
                    rbtnDaily.Checked = true;
                    // The cast assumes TaskMode matches the object's runtime type; a mismatch
                    // throws InvalidCastException.
                    nudDailyDaysInterval.Value = ((DailySetting)setting).Days;
                }
                else if (setting.TaskMode == TaskMode.Weekly)
                {
                    rbtnWeekly.Checked = true;
                    nudWeeklyWeeksInterval.Value = ((WeeklySetting)setting).Weeks;
                    // SetDayOfWeek sets every weekday checkbox, so it does not depend on the
                    // earlier clearing.
                    SetDayOfWeek(((WeeklySetting)setting).Day);
                }
                else
                {
                    // Any mode other than Single, Daily or Weekly falls into this monthly branch.
                    rbtnMonthly.Checked = true;
                    SetMonthOfYear(((MonthlySetting)setting).Months);
                    // Ausprägung von monatlicher Taskplanung
                    if (((MonthlySetting)setting).Days != null)
                    {
                        // A non-null Days array selects the day-of-month variant, even when the
                        // array is empty.
                        rbtnMonthlyDays.Checked = true;
                        rbtnMonthlyDayCount.Checked = false;
                        // SetDaysInMonth only checks items and never unchecks them, so it relies
                        // on ClearControls having unchecked every day.
                        SetDaysInMonth(((MonthlySetting)setting).Days);
                    }
                    else
                    {
                        rbtnMonthlyDays.Checked = false;
                        rbtnMonthlyDayCount.Checked = true;
                        // The week and weekday setters also only add selections on top of the
                        // cleared state.
                        SetWhichWeek(((MonthlySetting)setting).Week);
                        SetDayOfWeekInMonth(((MonthlySetting)setting).DayOfWeek);
                    }
                }
            }
        }

        /// <summary>
        /// Hole Task aus den Eingaben im Control.
        /// </summary>
        /// <returns>Tasksettings</returns>
        public TaskSetting GetTask()
        {
            // Modes are tested daily, weekly, then monthly; when none of them is checked, a single
            // task is returned. The start is the date plus the time editor's Ticks, so midnight
            // plus 08:15 gives 08:15 on the chosen day.
            if (rbtnDaily.Checked)
                return new DailySetting(dtpStartDate.DateTime.AddTicks(((DateTime)nudStartDate.EditValue).Ticks),
                    (int)nudDailyDaysInterval.Value);
            else if (rbtnWeekly.Checked)
            {
                // WeekDay muss gesetzt sein
                if (GetDayOfWeek() == 0)
                {
                    MessageBox.Show("Bitte geben Sie mindestens einen Wochentag an.",
                        "Wochentagangabe fehlt", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Callers must handle null, which means the input was incomplete and a message
                    // has already been shown.
                    return null;
                }
                // GetDayOfWeek is evaluated a second time here. Each date conversion casts
                // EditValue to DateTime, which throws if the time editor holds null.
                return new WeeklySetting(dtpStartDate.DateTime.AddTicks(((DateTime)nudStartDate.EditValue).Ticks),
                    GetDayOfWeek(), (int)nudWeeklyWeeksInterval.Value);
            }
            else if (rbtnMonthly.Checked)
            {
                // Monat muss gesetzt sein
                if (GetMonthOfYear() == 0)
                {
                    MessageBox.Show("Bitte geben Sie mindestens einen Monat an.",
                        "Monatsangabe fehlt", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return null;
                }
                // Monatstage oder Wochenangabe im Monat
                else if (rbtnMonthlyDays.Checked)
                {
                    // Monatstage müssen gesetzt sein
                    if (GetDaysInMonth().Length == 0)
                    {
                        MessageBox.Show("Bitte wählen Sie mindestens einen Monatstag aus.",
                            "Tagangabe fehlt", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return null;
                    }
                    return new MonthlySetting(dtpStartDate.DateTime.AddTicks(((DateTime)nudStartDate.EditValue).Ticks),
                        GetMonthOfYear(), GetDaysInMonth());
                }
                else
                {
                    // wichtige Angaben müssen gesetzt sein
                    if (GetWhichWeek() == 0 || GetDayOfWeekInMonth() == 0)
                    {
                        MessageBox.Show("Ihre Angaben für die Wochentage des Monats sind unvollständig.",
                            "Wochenangaben fehlen", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return null;
                    }
                    return new MonthlySetting(dtpStartDate.DateTime.AddTicks(((DateTime)nudStartDate.EditValue).Ticks),
                        GetMonthOfYear(), GetWhichWeek(), GetDayOfWeekInMonth());
                }
            }
            else
                return new TaskSetting(dtpStartDate.DateTime.AddTicks(((DateTime)nudStartDate.EditValue).Ticks), TaskMode.Single);
        }

        /// <summary>
        /// Erhalte ausgewählte Wochentage aus den Eingaben der Controls.
        /// </summary>
        /// <returns>Wochentage</returns>
        private WeeklySetting.DayOfWeek GetDayOfWeek()
        {
            // Starts from an empty mask and ORs in one flag per checked box; Monday plus Friday
            // gives Montag | Freitag.
            WeeklySetting.DayOfWeek dayOfWeek = 0;
            if (this.chkbxWeeklySunday.Checked)
                dayOfWeek |= WeeklySetting.DayOfWeek.Sonntag;
            if (this.chkbxWeeklyMonday.Checked)
                dayOfWeek |= WeeklySetting.DayOfWeek.Montag;
            if (this.chkbxWeeklyTuesday.Checked)
                dayOfWeek |= WeeklySetting.DayOfWeek.Dienstag;
            if (this.chkbxWeeklyWednesday.Checked)
                dayOfWeek |= WeeklySetting.DayOfWeek.Mittwoch;
            if (this.chkbxWeeklyThursday.Checked)
                dayOfWeek |= WeeklySetting.DayOfWeek.Donnerstag;
            if (this.chkbxWeeklyFriday.Checked)
                dayOfWeek |= WeeklySetting.DayOfWeek.Freitag;
            if (this.chkbxWeeklySaturday.Checked)
                dayOfWeek |= WeeklySetting.DayOfWeek.Samstag;
            return dayOfWeek;
        }

        /// <summary>
        /// Weise die angegebenen Wochentage den Eingabecontrols zu.
        /// </summary>
        /// <param name="dayOfWeek">Wochentage</param>
        private void SetDayOfWeek(WeeklySetting.DayOfWeek dayOfWeek)
        {
            // Each checkbox is set to whether its bit is present, which unchecks the days that are
            // absent as well as checking the ones present.
            this.chkbxWeeklySunday.Checked = (dayOfWeek & WeeklySetting.DayOfWeek.Sonntag)
                == WeeklySetting.DayOfWeek.Sonntag;
            this.chkbxWeeklyMonday.Checked = (dayOfWeek & WeeklySetting.DayOfWeek.Montag)
                == WeeklySetting.DayOfWeek.Montag;
            this.chkbxWeeklyTuesday.Checked = (dayOfWeek & WeeklySetting.DayOfWeek.Dienstag)
                == WeeklySetting.DayOfWeek.Dienstag;
            this.chkbxWeeklyWednesday.Checked = (dayOfWeek & WeeklySetting.DayOfWeek.Mittwoch)
                == WeeklySetting.DayOfWeek.Mittwoch;
            this.chkbxWeeklyThursday.Checked = (dayOfWeek & WeeklySetting.DayOfWeek.Donnerstag)
                == WeeklySetting.DayOfWeek.Donnerstag;
            this.chkbxWeeklyFriday.Checked = (dayOfWeek & WeeklySetting.DayOfWeek.Freitag)
                == WeeklySetting.DayOfWeek.Freitag;
            this.chkbxWeeklySaturday.Checked = (dayOfWeek & WeeklySetting.DayOfWeek.Samstag)
                == WeeklySetting.DayOfWeek.Samstag;
        }

        /// <summary>
        /// Erhalte ausgewählte Monate (z. B. 1, 5, 9) aus den Eingaben der Controls.
        /// </summary>
        /// <returns>Monate</returns>
        private MonthlySetting.MonthOfYear GetMonthOfYear()
        {
            // Returns 0 when no month is checked, which GetTask treats as missing input.
            MonthlySetting.MonthOfYear monthOfYear = 0;
            foreach (CheckedListBoxItem item in chkcbxMonthlyMonths.Properties.Items)
                if (item.CheckState == CheckState.Checked)
                    monthOfYear |= (MonthlySetting.MonthOfYear)item.Value;
            return monthOfYear;
        }

        /// <summary>
        /// Weise die ausgewählten Monate (z. B. 1, 5, 9) den Controls zu.
        /// </summary>
        /// <param name="monthOfYear">Monate</param>
        private void SetMonthOfYear(MonthlySetting.MonthOfYear monthOfYear)
        {
            // Checks an item only when all of its value's bits are in the mask, and unchecks it
            // otherwise; with mask 0, as ClearControls passes, every item with a nonzero value
            // ends up unchecked.
            foreach (CheckedListBoxItem item in chkcbxMonthlyMonths.Properties.Items)
                if ((monthOfYear & (MonthlySetting.MonthOfYear)item.Value) ==
                    (MonthlySetting.MonthOfYear)item.Value)
                    item.CheckState = CheckState.Checked;
                else
                    item.CheckState = CheckState.Unchecked;
        }

        /// <summary>
        /// Erhalte ausgewählte Tage im Monat aus den Eingaben der Controls.
        /// </summary>
        /// <returns>Monatstage</returns>
        private int[] GetDaysInMonth()
        {
            // Collects checked days in item order, so the result is ascending; for example,
            // checking 1 and 15 gives {1, 15}.
            List<int> days = new List<int>();
            for (int i = 0; i < chkcbxMonthlyDays.Properties.Items.Count; i++)
                if (chkcbxMonthlyDays.Properties.Items[i].CheckState == CheckState.Checked)
                    days.Add((int)chkcbxMonthlyDays.Properties.Items[i].Value);
            return days.ToArray();
        }

        /// <summary>
        /// Weise den angegebenen Monatstagen den Eingabecontrols zu.
        /// </summary>
        /// <param name="days">Monatstage</param>
        private void SetDaysInMonth(int[] days)
        {
            // For each item index i it searches days for the value i + 1; days {1, 15} check
            // indexes 0 and 14. Values outside 1..31 match nothing, and a null or empty array
            // changes nothing.
            for (int i = 0; i < chkcbxMonthlyDays.Properties.Items.Count; i++)
                if (days != null && days.Length > 0)
                {
                    bool isInArray = false;
                    foreach (int x in days)
                        if (x == i + 1)
                            isInArray = true; // Element im Array gefunden
                    if (isInArray)
                        chkcbxMonthlyDays.Properties.Items[i].CheckState = CheckState.Checked;
                }
        }

        /// <summary>
        /// Erhalte ausgewählte Woche aus den Eingaben der Controls.
        /// </summary>
        /// <returns>Woche</returns>
        private MonthlySetting.WhichWeek GetWhichWeek()
        {
            // The selection is cleared to index -1 by ClearControls, so a null SelectedItem maps
            // to 0, which means "not chosen".
            if (cbxMonthlyDayCount.SelectedItem == null)
                return 0;
            return (MonthlySetting.WhichWeek)cbxMonthlyDayCount.SelectedItem;
        }

        /// <summary>
        /// Weise die angegebenen Woche dem Eingabecontrol zu.
        /// </summary>
        /// <param name="whichWeek">Woche</param>
        private void SetWhichWeek(MonthlySetting.WhichWeek whichWeek)
        {
            cbxMonthlyDayCount.SelectedItem = whichWeek;
        }

        /// <summary>
        /// Erhalte ausgewählte Wochentage im Monat aus den Eingaben der Controls.
        /// </summary>
        /// <returns>Wochentage</returns>
        private WeeklySetting.DayOfWeek GetDayOfWeekInMonth()
        {
            // ORs the values of all checked weekday items into one mask, or returns 0 when none is
            // checked.
            WeeklySetting.DayOfWeek dayOfWeek = 0;
            foreach (CheckedListBoxItem item in chkcbxMonthlyDay.Properties.Items)
                if (item.CheckState == CheckState.Checked)
                    dayOfWeek |= (WeeklySetting.DayOfWeek)item.Value;
            return dayOfWeek;
        }

        /// <summary>
        /// Weise die angegebenen Wochentage im angegebenen Monat den Eingabecontrols zu.
        /// </summary>
        /// <param name="dayOfWeek">Wochentage</param>
        private void SetDayOfWeekInMonth(WeeklySetting.DayOfWeek dayOfWeek)
        {
            // Only checks the matching items, with the same all-bits test as SetMonthOfYear; items
            // that do not match keep their current state.
            foreach (CheckedListBoxItem item in chkcbxMonthlyDay.Properties.Items)
                if ((dayOfWeek & (WeeklySetting.DayOfWeek)item.Value) ==
                    (WeeklySetting.DayOfWeek)item.Value)
                    item.CheckState = CheckState.Checked;
        }

        /// <summary>
        /// Lösche texteingabefelder.
        /// </summary>
        public void ClearControls()
        {
            // The mode radio buttons share grpbxDateSettings, so checking rbtnSingle unchecks the
            // other three, and their handlers hide the mode group boxes.
            this.rbtnSingle.Checked = true;
            this.dtpStartDate.DateTime = DateTime.Today;
            // Uses the same MinValue-plus-time-of-day form that GetTask expects.
            this.nudStartDate.EditValue = DateTime.MinValue.Add(DateTime.Now.TimeOfDay);
            this.chkbxWeeklySunday.Checked = false;
            this.chkbxWeeklyMonday.Checked = false;
            this.chkbxWeeklyTuesday.Checked = false;
            this.chkbxWeeklyWednesday.Checked = false;
            this.chkbxWeeklyThursday.Checked = false;
            this.chkbxWeeklyFriday.Checked = false;
            this.chkbxWeeklySaturday.Checked = false;
            // Mask 0 unchecks the months through SetMonthOfYear's bit test.
            this.SetMonthOfYear(0);
            foreach (CheckedListBoxItem item in this.chkcbxMonthlyDays.Properties.Items)
                item.CheckState = CheckState.Unchecked;
            // Index -1 leaves SelectedItem null, which GetWhichWeek reports as 0.
            this.cbxMonthlyDayCount.SelectedIndex = -1;
            foreach (CheckedListBoxItem item in this.chkcbxMonthlyDay.Properties.Items)
                item.CheckState = CheckState.Unchecked;
        }

        /// <summary>
        /// Setze Startdatum auf jetzige Zeit.
        /// </summary>
        private void btnStartDateNow_Click(object sender, EventArgs e)
        {
            // Resets to today and the current time in the same split form that ShowTask and
            // ClearControls use.
            this.dtpStartDate.DateTime = DateTime.Today;
            this.nudStartDate.EditValue = DateTime.MinValue.Add(DateTime.Now.TimeOfDay);
        }

        #region Nur dem Handling der Eingabecontrols

        /// <summary>
        /// Zeige Einstellungen für tägliche Taskplanung an.
        /// </summary>
        private void rbtnDaily_CheckedChanged(object sender, EventArgs e)
        {
            // The daily, weekly and monthly group boxes share one location, so these handlers
            // decide which of them is visible.
            this.grpbxDaily.Visible = this.rbtnDaily.Checked;
        }

        /// <summary>
        /// Zeige Einstellungen für wöchentliche Taskplanung an.
        /// </summary>
        private void rbtnWeekly_CheckedChanged(object sender, EventArgs e)
        {
            this.grpbxWeekly.Visible = this.rbtnWeekly.Checked;
        }

        /// <summary>
        /// Zeige Einstellungen für monatliche Taskplanung an.
        /// </summary>
        private void rbtnMonthly_CheckedChanged(object sender, EventArgs e)
        {
            this.grpbxMonthly.Visible = this.rbtnMonthly.Checked;
        }

        /// <summary>
        /// Aktiviere Auswahl der Monatstage.
        /// </summary>
        private void rbtnMonthlyDays_CheckedChanged(object sender, EventArgs e)
        {
            // The day-of-month editor is usable only while its variant is chosen; its initial
            // Enabled state comes from the designer.
            this.chkcbxMonthlyDays.Enabled = rbtnMonthlyDays.Checked;
        }

        /// <summary>
        /// Aktiviere Auswahl von Woche und Wochentag im Monat.
        /// </summary>
        private void rbtnMonthlyDayCount_CheckedChanged(object sender, EventArgs e)
        {
            // Week and weekday are enabled together, because GetTask requires both of them for
            // this variant.
            this.cbxMonthlyDayCount.Enabled = rbtnMonthlyDayCount.Checked;
            this.chkcbxMonthlyDay.Enabled = rbtnMonthlyDayCount.Checked;
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes components only on an explicit Dispose call, not during finalization, and
            // then always lets the base class release the controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpbxDateSettings = new System.Windows.Forms.GroupBox();
            this.btnStartDateNow = new System.Windows.Forms.Button();
            this.lbSeperator = new System.Windows.Forms.Label();
            this.grpbxMonthly = new System.Windows.Forms.GroupBox();
            this.cbxMonthlyDayCount = new DevExpress.XtraEditors.ComboBoxEdit();
            this.chkcbxMonthlyDay = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.chkcbxMonthlyDays = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.chkcbxMonthlyMonths = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.rbtnMonthlyDayCount = new System.Windows.Forms.RadioButton();
            this.rbtnMonthlyDays = new System.Windows.Forms.RadioButton();
            this.lbMonthlyMonths = new System.Windows.Forms.Label();
            this.grpbxWeekly = new System.Windows.Forms.GroupBox();
            this.nudWeeklyWeeksInterval = new System.Windows.Forms.NumericUpDown();
            this.chkbxWeeklyWednesday = new System.Windows.Forms.CheckBox();
            this.chkbxWeeklySaturday = new System.Windows.Forms.CheckBox();
            this.chkbxWeeklyFriday = new System.Windows.Forms.CheckBox();
            this.chkbxWeeklyThursday = new System.Windows.Forms.CheckBox();
            this.chkbxWeeklyTuesday = new System.Windows.Forms.CheckBox();
            this.chkbxWeeklyMonday = new System.Windows.Forms.CheckBox();
            this.chkbxWeeklySunday = new System.Windows.Forms.CheckBox();
            this.lbWeeklyRepeat = new System.Windows.Forms.Label();
            this.grpbxDaily = new System.Windows.Forms.GroupBox();
            this.nudDailyDaysInterval = new System.Windows.Forms.NumericUpDown();
            this.lbDailyRepeat = new System.Windows.Forms.Label();
            this.rbtnSingle = new System.Windows.Forms.RadioButton();
            this.rbtnDaily = new System.Windows.Forms.RadioButton();
            this.rbtnWeekly = new System.Windows.Forms.RadioButton();
            this.rbtnMonthly = new System.Windows.Forms.RadioButton();
            this.lbStartTime = new System.Windows.Forms.Label();
            this.dtpStartDate = new DevExpress.XtraEditors.DateEdit();
            this.nudStartDate = new DevExpress.XtraEditors.TimeEdit();
            this.grpbxDateSettings.SuspendLayout();
            this.grpbxMonthly.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbxMonthlyDayCount.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkcbxMonthlyDay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkcbxMonthlyDays.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkcbxMonthlyMonths.Properties)).BeginInit();
            this.grpbxWeekly.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudWeeklyWeeksInterval)).BeginInit();
            this.grpbxDaily.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDailyDaysInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtpStartDate.Properties.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtpStartDate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudStartDate.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // grpbxDateSettings
            // 
            this.grpbxDateSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.grpbxDateSettings.Controls.Add(this.btnStartDateNow);
            this.grpbxDateSettings.Controls.Add(this.lbSeperator);
            this.grpbxDateSettings.Controls.Add(this.grpbxMonthly);
            this.grpbxDateSettings.Controls.Add(this.grpbxWeekly);
            this.grpbxDateSettings.Controls.Add(this.grpbxDaily);
            this.grpbxDateSettings.Controls.Add(this.rbtnSingle);
            this.grpbxDateSettings.Controls.Add(this.rbtnDaily);
            this.grpbxDateSettings.Controls.Add(this.rbtnWeekly);
            this.grpbxDateSettings.Controls.Add(this.rbtnMonthly);
            this.grpbxDateSettings.Controls.Add(this.lbStartTime);
            this.grpbxDateSettings.Controls.Add(this.dtpStartDate);
            this.grpbxDateSettings.Controls.Add(this.nudStartDate);
            this.grpbxDateSettings.Location = new System.Drawing.Point(0, 1);
            this.grpbxDateSettings.Name = "grpbxDateSettings";
            this.grpbxDateSettings.Size = new System.Drawing.Size(598, 177);
            this.grpbxDateSettings.TabIndex = 14;
            this.grpbxDateSettings.TabStop = false;
            // 
            // btnStartDateNow
            // 
            this.btnStartDateNow.Location = new System.Drawing.Point(213, 31);
            this.btnStartDateNow.Name = "btnStartDateNow";
            this.btnStartDateNow.Size = new System.Drawing.Size(64, 23);
            this.btnStartDateNow.TabIndex = 10;
            this.btnStartDateNow.Text = "Jetzt";
            this.btnStartDateNow.UseVisualStyleBackColor = true;
            this.btnStartDateNow.Click += new System.EventHandler(this.btnStartDateNow_Click);
            // 
            // lbSeperator
            // 
            this.lbSeperator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbSeperator.Location = new System.Drawing.Point(129, 25);
            this.lbSeperator.Name = "lbSeperator";
            this.lbSeperator.Size = new System.Drawing.Size(2, 138);
            this.lbSeperator.TabIndex = 22;
            // 
            // grpbxMonthly
            // 
            this.grpbxMonthly.Controls.Add(this.cbxMonthlyDayCount);
            this.grpbxMonthly.Controls.Add(this.chkcbxMonthlyDay);
            this.grpbxMonthly.Controls.Add(this.chkcbxMonthlyDays);
            this.grpbxMonthly.Controls.Add(this.chkcbxMonthlyMonths);
            this.grpbxMonthly.Controls.Add(this.rbtnMonthlyDayCount);
            this.grpbxMonthly.Controls.Add(this.rbtnMonthlyDays);
            this.grpbxMonthly.Controls.Add(this.lbMonthlyMonths);
            this.grpbxMonthly.Location = new System.Drawing.Point(171, 61);
            this.grpbxMonthly.Name = "grpbxMonthly";
            this.grpbxMonthly.Size = new System.Drawing.Size(421, 110);
            this.grpbxMonthly.TabIndex = 12;
            this.grpbxMonthly.TabStop = false;
            this.grpbxMonthly.Visible = false;
            // 
            // cbxMonthlyDayCount
            // 
            this.cbxMonthlyDayCount.Location = new System.Drawing.Point(154, 75);
            this.cbxMonthlyDayCount.Name = "cbxMonthlyDayCount";
            this.cbxMonthlyDayCount.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxMonthlyDayCount.Properties.Appearance.Options.UseFont = true;
            this.cbxMonthlyDayCount.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxMonthlyDayCount.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.cbxMonthlyDayCount.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbxMonthlyDayCount.Size = new System.Drawing.Size(121, 24);
            this.cbxMonthlyDayCount.TabIndex = 14;
            // 
            // chkcbxMonthlyDay
            // 
            this.chkcbxMonthlyDay.Enabled = false;
            this.chkcbxMonthlyDay.Location = new System.Drawing.Point(281, 75);
            this.chkcbxMonthlyDay.Name = "chkcbxMonthlyDay";
            this.chkcbxMonthlyDay.Properties.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.chkcbxMonthlyDay.Properties.Appearance.Options.UseFont = true;
            this.chkcbxMonthlyDay.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.chkcbxMonthlyDay.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.chkcbxMonthlyDay.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.chkcbxMonthlyDay.Size = new System.Drawing.Size(125, 24);
            this.chkcbxMonthlyDay.TabIndex = 15;
            // 
            // chkcbxMonthlyDays
            // 
            this.chkcbxMonthlyDays.Location = new System.Drawing.Point(154, 46);
            this.chkcbxMonthlyDays.Name = "chkcbxMonthlyDays";
            this.chkcbxMonthlyDays.Properties.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.chkcbxMonthlyDays.Properties.Appearance.Options.UseFont = true;
            this.chkcbxMonthlyDays.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.chkcbxMonthlyDays.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.chkcbxMonthlyDays.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.chkcbxMonthlyDays.Size = new System.Drawing.Size(252, 24);
            this.chkcbxMonthlyDays.TabIndex = 13;
            // 
            // chkcbxMonthlyMonths
            // 
            this.chkcbxMonthlyMonths.Location = new System.Drawing.Point(154, 18);
            this.chkcbxMonthlyMonths.Name = "chkcbxMonthlyMonths";
            this.chkcbxMonthlyMonths.Properties.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.chkcbxMonthlyMonths.Properties.Appearance.Options.UseFont = true;
            this.chkcbxMonthlyMonths.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.chkcbxMonthlyMonths.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.chkcbxMonthlyMonths.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.chkcbxMonthlyMonths.Size = new System.Drawing.Size(156, 24);
            this.chkcbxMonthlyMonths.TabIndex = 12;
            // 
            // rbtnMonthlyDayCount
            // 
            this.rbtnMonthlyDayCount.AutoSize = true;
            this.rbtnMonthlyDayCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.rbtnMonthlyDayCount.Location = new System.Drawing.Point(24, 77);
            this.rbtnMonthlyDayCount.Margin = new System.Windows.Forms.Padding(4);
            this.rbtnMonthlyDayCount.Name = "rbtnMonthlyDayCount";
            this.rbtnMonthlyDayCount.Size = new System.Drawing.Size(50, 21);
            this.rbtnMonthlyDayCount.TabIndex = 14;
            this.rbtnMonthlyDayCount.Text = "Am:";
            this.rbtnMonthlyDayCount.UseVisualStyleBackColor = true;
            this.rbtnMonthlyDayCount.CheckedChanged += new System.EventHandler(this.rbtnMonthlyDayCount_CheckedChanged);
            // 
            // rbtnMonthlyDays
            // 
            this.rbtnMonthlyDays.AutoSize = true;
            this.rbtnMonthlyDays.Checked = true;
            this.rbtnMonthlyDays.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.rbtnMonthlyDays.Location = new System.Drawing.Point(24, 48);
            this.rbtnMonthlyDays.Margin = new System.Windows.Forms.Padding(4);
            this.rbtnMonthlyDays.Name = "rbtnMonthlyDays";
            this.rbtnMonthlyDays.Size = new System.Drawing.Size(63, 21);
            this.rbtnMonthlyDays.TabIndex = 11;
            this.rbtnMonthlyDays.TabStop = true;
            this.rbtnMonthlyDays.Text = "Tage:";
            this.rbtnMonthlyDays.UseVisualStyleBackColor = true;
            this.rbtnMonthlyDays.CheckedChanged += new System.EventHandler(this.rbtnMonthlyDays_CheckedChanged);
            // 
            // lbMonthlyMonths
            // 
            this.lbMonthlyMonths.AutoSize = true;
            this.lbMonthlyMonths.Location = new System.Drawing.Point(24, 23);
            this.lbMonthlyMonths.Name = "lbMonthlyMonths";
            this.lbMonthlyMonths.Size = new System.Drawing.Size(56, 16);
            this.lbMonthlyMonths.TabIndex = 1;
            this.lbMonthlyMonths.Text = "Monate:";
            // 
            // grpbxWeekly
            // 
            this.grpbxWeekly.Controls.Add(this.nudWeeklyWeeksInterval);
            this.grpbxWeekly.Controls.Add(this.chkbxWeeklyWednesday);
            this.grpbxWeekly.Controls.Add(this.chkbxWeeklySaturday);
            this.grpbxWeekly.Controls.Add(this.chkbxWeeklyFriday);
            this.grpbxWeekly.Controls.Add(this.chkbxWeeklyThursday);
            this.grpbxWeekly.Controls.Add(this.chkbxWeeklyTuesday);
            this.grpbxWeekly.Controls.Add(this.chkbxWeeklyMonday);
            this.grpbxWeekly.Controls.Add(this.chkbxWeeklySunday);
            this.grpbxWeekly.Controls.Add(this.lbWeeklyRepeat);
            this.grpbxWeekly.Location = new System.Drawing.Point(171, 61);
            this.grpbxWeekly.Name = "grpbxWeekly";
            this.grpbxWeekly.Size = new System.Drawing.Size(415, 110);
            this.grpbxWeekly.TabIndex = 12;
            this.grpbxWeekly.TabStop = false;
            this.grpbxWeekly.Visible = false;
            // 
            // nudWeeklyWeeksInterval
            // 
            this.nudWeeklyWeeksInterval.Location = new System.Drawing.Point(143, 20);
            this.nudWeeklyWeeksInterval.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudWeeklyWeeksInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudWeeklyWeeksInterval.Name = "nudWeeklyWeeksInterval";
            this.nudWeeklyWeeksInterval.Size = new System.Drawing.Size(38, 22);
            this.nudWeeklyWeeksInterval.TabIndex = 9;
            this.nudWeeklyWeeksInterval.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // chkbxWeeklyWednesday
            // 
            this.chkbxWeeklyWednesday.AutoSize = true;
            this.chkbxWeeklyWednesday.Location = new System.Drawing.Point(328, 49);
            this.chkbxWeeklyWednesday.Name = "chkbxWeeklyWednesday";
            this.chkbxWeeklyWednesday.Size = new System.Drawing.Size(69, 17);
            this.chkbxWeeklyWednesday.TabIndex = 6;
            this.chkbxWeeklyWednesday.Text = "Mittwoch";
            this.chkbxWeeklyWednesday.UseVisualStyleBackColor = true;
            // 
            // chkbxWeeklySaturday
            // 
            this.chkbxWeeklySaturday.AutoSize = true;
            this.chkbxWeeklySaturday.Location = new System.Drawing.Point(227, 79);
            this.chkbxWeeklySaturday.Name = "chkbxWeeklySaturday";
            this.chkbxWeeklySaturday.Size = new System.Drawing.Size(67, 17);
            this.chkbxWeeklySaturday.TabIndex = 8;
            this.chkbxWeeklySaturday.Text = "Samstag";
            this.chkbxWeeklySaturday.UseVisualStyleBackColor = true;
            // 
            // chkbxWeeklyFriday
            // 
            this.chkbxWeeklyFriday.AutoSize = true;
            this.chkbxWeeklyFriday.Location = new System.Drawing.Point(123, 79);
            this.chkbxWeeklyFriday.Name = "chkbxWeeklyFriday";
            this.chkbxWeeklyFriday.Size = new System.Drawing.Size(58, 17);
            this.chkbxWeeklyFriday.TabIndex = 7;
            this.chkbxWeeklyFriday.Text = "Freitag";
            this.chkbxWeeklyFriday.UseVisualStyleBackColor = true;
            // 
            // chkbxWeeklyThursday
            // 
            this.chkbxWeeklyThursday.AutoSize = true;
            this.chkbxWeeklyThursday.Location = new System.Drawing.Point(24, 79);
            this.chkbxWeeklyThursday.Name = "chkbxWeeklyThursday";
            this.chkbxWeeklyThursday.Size = new System.Drawing.Size(81, 17);
            this.chkbxWeeklyThursday.TabIndex = 6;
            this.chkbxWeeklyThursday.Text = "Donnerstag";
            this.chkbxWeeklyThursday.UseVisualStyleBackColor = true;
            // 
            // chkbxWeeklyTuesday
            // 
            this.chkbxWeeklyTuesday.AutoSize = true;
            this.chkbxWeeklyTuesday.Location = new System.Drawing.Point(227, 49);
            this.chkbxWeeklyTuesday.Name = "chkbxWeeklyTuesday";
            this.chkbxWeeklyTuesday.Size = new System.Drawing.Size(68, 17);
            this.chkbxWeeklyTuesday.TabIndex = 5;
            this.chkbxWeeklyTuesday.Text = "Dienstag";
            this.chkbxWeeklyTuesday.UseVisualStyleBackColor = true;
            // 
            // chkbxWeeklyMonday
            // 
            this.chkbxWeeklyMonday.AutoSize = true;
            this.chkbxWeeklyMonday.Location = new System.Drawing.Point(123, 49);
            this.chkbxWeeklyMonday.Name = "chkbxWeeklyMonday";
            this.chkbxWeeklyMonday.Size = new System.Drawing.Size(62, 17);
            this.chkbxWeeklyMonday.TabIndex = 4;
            this.chkbxWeeklyMonday.Text = "Montag";
            this.chkbxWeeklyMonday.UseVisualStyleBackColor = true;
            // 
            // chkbxWeeklySunday
            // 
            this.chkbxWeeklySunday.AutoSize = true;
            this.chkbxWeeklySunday.Location = new System.Drawing.Point(24, 49);
            this.chkbxWeeklySunday.Name = "chkbxWeeklySunday";
            this.chkbxWeeklySunday.Size = new System.Drawing.Size(66, 17);
            this.chkbxWeeklySunday.TabIndex = 3;
            this.chkbxWeeklySunday.Text = "Sonntag";
            this.chkbxWeeklySunday.UseVisualStyleBackColor = true;
            // 
            // lbWeeklyRepeat
            // 
            this.lbWeeklyRepeat.AutoSize = true;
            this.lbWeeklyRepeat.Location = new System.Drawing.Point(24, 23);
            this.lbWeeklyRepeat.Name = "lbWeeklyRepeat";
            this.lbWeeklyRepeat.Size = new System.Drawing.Size(224, 16);
            this.lbWeeklyRepeat.TabIndex = 0;
            this.lbWeeklyRepeat.Text = "Wiederholung alle                   Wochen";
            // 
            // grpbxDaily
            // 
            this.grpbxDaily.Controls.Add(this.nudDailyDaysInterval);
            this.grpbxDaily.Controls.Add(this.lbDailyRepeat);
            this.grpbxDaily.Location = new System.Drawing.Point(171, 61);
            this.grpbxDaily.Name = "grpbxDaily";
            this.grpbxDaily.Size = new System.Drawing.Size(415, 110);
            this.grpbxDaily.TabIndex = 11;
            this.grpbxDaily.TabStop = false;
            this.grpbxDaily.Visible = false;
            // 
            // nudDailyDaysInterval
            // 
            this.nudDailyDaysInterval.Location = new System.Drawing.Point(143, 20);
            this.nudDailyDaysInterval.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudDailyDaysInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudDailyDaysInterval.Name = "nudDailyDaysInterval";
            this.nudDailyDaysInterval.Size = new System.Drawing.Size(38, 22);
            this.nudDailyDaysInterval.TabIndex = 1;
            this.nudDailyDaysInterval.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lbDailyRepeat
            // 
            this.lbDailyRepeat.AutoSize = true;
            this.lbDailyRepeat.Location = new System.Drawing.Point(24, 23);
            this.lbDailyRepeat.Name = "lbDailyRepeat";
            this.lbDailyRepeat.Size = new System.Drawing.Size(209, 16);
            this.lbDailyRepeat.TabIndex = 0;
            this.lbDailyRepeat.Text = "Wiederholung alle                 Tag(e)";
            // 
            // rbtnSingle
            // 
            this.rbtnSingle.AutoSize = true;
            this.rbtnSingle.Checked = true;
            this.rbtnSingle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.rbtnSingle.Location = new System.Drawing.Point(16, 33);
            this.rbtnSingle.Margin = new System.Windows.Forms.Padding(4);
            this.rbtnSingle.Name = "rbtnSingle";
            this.rbtnSingle.Size = new System.Drawing.Size(79, 21);
            this.rbtnSingle.TabIndex = 2;
            this.rbtnSingle.TabStop = true;
            this.rbtnSingle.Text = "Einmalig";
            this.rbtnSingle.UseVisualStyleBackColor = true;
            // 
            // rbtnDaily
            // 
            this.rbtnDaily.AutoSize = true;
            this.rbtnDaily.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.rbtnDaily.Location = new System.Drawing.Point(16, 67);
            this.rbtnDaily.Margin = new System.Windows.Forms.Padding(4);
            this.rbtnDaily.Name = "rbtnDaily";
            this.rbtnDaily.Size = new System.Drawing.Size(72, 21);
            this.rbtnDaily.TabIndex = 3;
            this.rbtnDaily.Text = "Täglich";
            this.rbtnDaily.UseVisualStyleBackColor = true;
            this.rbtnDaily.CheckedChanged += new System.EventHandler(this.rbtnDaily_CheckedChanged);
            // 
            // rbtnWeekly
            // 
            this.rbtnWeekly.AutoSize = true;
            this.rbtnWeekly.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.rbtnWeekly.Location = new System.Drawing.Point(16, 101);
            this.rbtnWeekly.Margin = new System.Windows.Forms.Padding(4);
            this.rbtnWeekly.Name = "rbtnWeekly";
            this.rbtnWeekly.Size = new System.Drawing.Size(103, 21);
            this.rbtnWeekly.TabIndex = 4;
            this.rbtnWeekly.Text = "Wöchentlich";
            this.rbtnWeekly.UseVisualStyleBackColor = true;
            this.rbtnWeekly.CheckedChanged += new System.EventHandler(this.rbtnWeekly_CheckedChanged);
            // 
            // rbtnMonthly
            // 
            this.rbtnMonthly.AutoSize = true;
            this.rbtnMonthly.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.rbtnMonthly.Location = new System.Drawing.Point(16, 136);
            this.rbtnMonthly.Margin = new System.Windows.Forms.Padding(4);
            this.rbtnMonthly.Name = "rbtnMonthly";
            this.rbtnMonthly.Size = new System.Drawing.Size(86, 21);
            this.rbtnMonthly.TabIndex = 5;
            this.rbtnMonthly.Text = "Monatlich";
            this.rbtnMonthly.UseVisualStyleBackColor = true;
            this.rbtnMonthly.CheckedChanged += new System.EventHandler(this.rbtnMonthly_CheckedChanged);
            // 
            // lbStartTime
            // 
            this.lbStartTime.AutoSize = true;
            this.lbStartTime.Location = new System.Drawing.Point(168, 35);
            this.lbStartTime.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbStartTime.Name = "lbStartTime";
            this.lbStartTime.Size = new System.Drawing.Size(38, 16);
            this.lbStartTime.TabIndex = 10;
            this.lbStartTime.Text = "Start:";
            // 
            // dtpStartDate
            // 
            this.dtpStartDate.EditValue = null;
            this.dtpStartDate.Location = new System.Drawing.Point(284, 31);
            this.dtpStartDate.Margin = new System.Windows.Forms.Padding(4);
            this.dtpStartDate.Name = "dtpStartDate";
            this.dtpStartDate.Properties.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpStartDate.Properties.Appearance.Options.UseFont = true;
            this.dtpStartDate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dtpStartDate.Properties.LookAndFeel.SkinName = "Black";
            this.dtpStartDate.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.dtpStartDate.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.dtpStartDate.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.dtpStartDate.Size = new System.Drawing.Size(171, 24);
            this.dtpStartDate.TabIndex = 8;
            // 
            // nudStartDate
            // 
            this.nudStartDate.EditValue = new System.DateTime(((long)(0)));
            this.nudStartDate.Location = new System.Drawing.Point(463, 31);
            this.nudStartDate.Margin = new System.Windows.Forms.Padding(4);
            this.nudStartDate.Name = "nudStartDate";
            this.nudStartDate.Properties.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nudStartDate.Properties.Appearance.Options.UseFont = true;
            this.nudStartDate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.nudStartDate.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.nudStartDate.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.nudStartDate.Properties.Mask.EditMask = "t";
            this.nudStartDate.Size = new System.Drawing.Size(129, 24);
            this.nudStartDate.TabIndex = 9;
            // 
            // SchedulerSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpbxDateSettings);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SchedulerSettingsControl";
            this.Size = new System.Drawing.Size(600, 179);
            this.grpbxDateSettings.ResumeLayout(false);
            this.grpbxDateSettings.PerformLayout();
            this.grpbxMonthly.ResumeLayout(false);
            this.grpbxMonthly.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbxMonthlyDayCount.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkcbxMonthlyDay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkcbxMonthlyDays.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkcbxMonthlyMonths.Properties)).EndInit();
            this.grpbxWeekly.ResumeLayout(false);
            this.grpbxWeekly.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudWeeklyWeeksInterval)).EndInit();
            this.grpbxDaily.ResumeLayout(false);
            this.grpbxDaily.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDailyDaysInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtpStartDate.Properties.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtpStartDate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudStartDate.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
