// Stand-in for the DevExpress WinForms charts (DevExpress.XtraCharts), written for this project, for the pie charts
// the screens use: ChartControl draws each series' points as pie slices, coloured by the named palette.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    public enum PaletteScaleMode { Repeat, Extrapolate }
    public enum FillMode { Empty, Solid, Gradient, Hatch }
    public enum PieSeriesLabelPosition { Default, Inside, Outside, TwoColumns, Radial, Tangent }
    public enum ViewType { Pie, Doughnut, Bar, Line }

    public class PaletteEntry
    {
        public PaletteEntry(Color color) : this(color, color) { }
        public PaletteEntry(Color color, Color color2) { Color = color; Color2 = color2; }
        public Color Color { get; set; }
        public Color Color2 { get; set; }
    }

    public class Palette : List<PaletteEntry>
    {
        public Palette(string name) { Name = name; }
        public Palette(string name, PaletteScaleMode scaleMode, PaletteEntry[] entries) : this(name) { ScaleMode = scaleMode; AddRange(entries); }
        public string Name { get; }
        public PaletteScaleMode ScaleMode { get; set; }
    }

    public class PaletteRepository : Dictionary<string, Palette>
    {
        public new void Add(string name, Palette palette) => this[name] = palette;
    }

    public class BorderOptions
    {
        public DefaultBoolean Visibility { get; set; }
        public Color Color { get; set; }
    }

    public class Legend
    {
        public string Name { get; set; }
        public DefaultBoolean Visibility { get; set; }
    }

    public class FillStyle
    {
        public FillMode FillMode { get; set; }
    }

    public class SeriesLabelBase : ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public Color BackColor { get; set; }
        public Color TextColor { get; set; }
        public BorderOptions Border { get; } = new BorderOptions();
        public FillStyle FillStyle { get; } = new FillStyle();
        public DefaultBoolean LineVisibility { get; set; }
        public string TextPattern { get; set; }
    }

    public class PieSeriesLabel : SeriesLabelBase
    {
        public PieSeriesLabelPosition Position { get; set; }
    }

    public class SeriesViewBase : ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }
    public class PieSeriesView : SeriesViewBase
    {
        public int Rotation { get; set; }
    }

    public class SeriesPoint
    {
        public SeriesPoint(object argument, params double[] values) { Argument = argument?.ToString(); Values = values; }
        public SeriesPoint(object argument, object[] values, int id) { Argument = argument?.ToString(); Values = values.Select(Convert.ToDouble).ToArray(); Id = id; }
        public string Argument { get; set; }
        public double[] Values { get; set; }
        public int Id { get; }
        public Color Color { get; set; }
    }

    public class SeriesPointCollection : List<SeriesPoint> { }

    public class Series : ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public Series() { }
        /// <summary>
        /// This stub ignores viewType, so View stays the PieSeriesView set below. DevExpress
        /// creates the view that matches the given view type.
        /// </summary>
        public Series(string name, ViewType viewType) { Name = name; }
        public string Name { get; set; }
        public SeriesPointCollection Points { get; } = new SeriesPointCollection();
        public SeriesLabelBase Label { get; set; } = new PieSeriesLabel();
        public SeriesViewBase View { get; set; } = new PieSeriesView();
        public DefaultBoolean LabelsVisibility { get; set; }
        public DefaultBoolean ShowInLegend { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class SeriesCollection : List<Series> { }

    /// <summary>Draws its series as pie charts, one beside the other, with the colours of the palette named PaletteName.</summary>
    public class ChartControl : Control, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public ChartControl() { SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true); }
        public SeriesCollection Series { get; } = new SeriesCollection();
        public Series[] SeriesSerializable { get => Series.ToArray(); set { Series.Clear(); if (value != null) Series.AddRange(value); Invalidate(); } }
        public Series SeriesTemplate { get; } = new Series();
        public PaletteRepository PaletteRepository { get; } = new PaletteRepository();
        public string PaletteName { get; set; }
        public BorderOptions BorderOptions { get; } = new BorderOptions();
        public Legend Legend { get; } = new Legend();
        public new object DataBindings { get; set; }
        /// <summary>
        /// This stub only stores the data source, and RefreshData only repaints. In DevExpress, a
        /// data source fills the series with points taken from its data.
        /// </summary>
        public object DataSource { get; set; }
        public void RefreshData() => Invalidate();

        static readonly Color[] DefaultColors = { Color.SteelBlue, Color.DarkOrange, Color.ForestGreen, Color.Firebrick, Color.MediumPurple };

        /// <summary>
        /// Unlike DevExpress, this stub never draws labels, the legend or the border. It also
        /// ignores the palette's Color2 and ScaleMode, so palette colours simply repeat by point
        /// index.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var series = Series.Where(s => s.Visible).ToList();
            if (series.Count == 0) return;
            PaletteRepository.TryGetValue(PaletteName ?? string.Empty, out var palette);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int width = ClientSize.Width / series.Count;
            for (int s = 0; s < series.Count; s++)
            {
                int size = Math.Max(1, Math.Min(width, ClientSize.Height) - 4);
                var bounds = new Rectangle(s * width + (width - size) / 2, (ClientSize.Height - size) / 2, size, size);
                double total = series[s].Points.Sum(p => p.Values.Length > 0 ? Math.Max(0, p.Values[0]) : 0);
                if (total <= 0) continue;
                float start = -90;
                for (int i = 0; i < series[s].Points.Count; i++)
                {
                    var point = series[s].Points[i];
                    float sweep = (float)(360 * Math.Max(0, point.Values.Length > 0 ? point.Values[0] : 0) / total);
                    var color = !point.Color.IsEmpty ? point.Color : palette != null && palette.Count > 0 ? palette[i % palette.Count].Color : DefaultColors[i % DefaultColors.Length];
                    using (var brush = new SolidBrush(color)) e.Graphics.FillPie(brush, bounds, start, sweep);
                    start += sweep;
                }
            }
        }
    }
}
