/*
 * Contract for overview element controls: initialize from statistic data, expose it, color labels
 * by correctness.
 */
using System;
using System.Windows.Forms;

using valreza.AF.Presentation;
using valreza.Learning.Domain.ValueObjects.UIClasses;

namespace valreza.LearningTool.UI
{
    interface IFieldOverviewElementControl : IDisposable, IControl
    {
        void ColorLabel(Label label, bool isWrong);
        void Initialize(StatisticOverviewData statisticOverviewData, bool enableClick);

        StatisticOverviewData Data { get; }
    }
}
