// STAND-IN: a plain replacement for the chart library's API, with only the members the editor
// uses. Mono's System.Windows.Forms.DataVisualization is an empty shell (ChartAreas.Add throws
// NotImplementedException) and no served package implements this API for .NET Framework. It draws
// each enabled series as a polyline over the visible range, with a one-line-per-series legend.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Only two chart types exist here, and Draw never reads ChartType: every series is drawn as a
    /// polyline. The library offers many more chart types, each drawn its own way.
    /// </summary>
    public enum SeriesChartType { Line, FastLine }

    /// <summary>
    /// Palette is never read. A series with an empty Color is drawn black here, whereas the
    /// library's chart gives such a series a color from its palette.
    /// </summary>
    public enum ChartColorPalette { None }

    public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }

    public enum ChartImageFormat { Jpeg, Png, Bmp }

    public class Chart : Control, ISupportInitialize
    {
        private const int MARGIN = 40;
        private const int LEGEND_LINE = 16;

        public Chart()
        {
            ChartAreas = new ChartAreaCollection(this);
            Legends = new LegendCollection(this);
            Series = new SeriesCollection(this);
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        public ChartAreaCollection ChartAreas { get; }

        public LegendCollection Legends { get; }

        public SeriesCollection Series { get; }

        public void BeginInit() { }

        public void EndInit() { }

        internal Rectangle PlotArea
        {
            get { return new Rectangle(MARGIN, 10, Math.Max(1, Width - 2 * MARGIN), Math.Max(1, Height - MARGIN - 10)); }
        }

        private bool LegendShown
        {
            get { return Legends.Count > 0 && Legends[0].Enabled; }
        }

        private List<Series> LegendSeries
        {
            get { return Series.Where(s => s.IsVisibleInLegend).ToList(); }
        }

        private Rectangle LegendRow(int row)
        {
            return new Rectangle(Width - MARGIN - 160, 12 + row * LEGEND_LINE, 160, LEGEND_LINE);
        }

        /// <summary>
        /// The data range of an axis over all enabled series, or the axis' own limits where set.
        /// </summary>
        internal void DataRange(bool xAxis, out double min, out double max)
        {
            // The range is the exact data minimum and maximum, and IsMarginVisible is ignored. The
            // library pads an automatic axis range and rounds it to interval marks.
            var axis = xAxis ? ChartAreas[0].AxisX : ChartAreas[0].AxisY;
            var values = Series.Where(s => s.Enabled).SelectMany(s => s.Points).Select(p => xAxis ? p.XValue : p.YValues[0]).ToList();
            min = !double.IsNaN(axis.Minimum) ? axis.Minimum : values.Count > 0 ? values.Min() : 0;
            max = !double.IsNaN(axis.Maximum) ? axis.Maximum : values.Count > 0 ? values.Max() : 1;
            if (max <= min)
                max = min + 1;
        }

        private PointF ToPixel(double x, double y, double xMin, double xMax, double yMin, double yMax)
        {
            var area = PlotArea;
            return new PointF((float)(area.Left + (x - xMin) / (xMax - xMin) * area.Width),
                (float)(area.Bottom - (y - yMin) / (yMax - yMin) * area.Height));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics);
        }

        private void Draw(Graphics g)
        {
            // Only ChartAreas[0] is drawn, and Series.ChartArea is never read, unlike the library,
            // which draws each area with the series assigned to it.
            if (ChartAreas.Count == 0)
                return;
            var area = PlotArea;
            var axisX = ChartAreas[0].AxisX;
            double xMin = axisX.ScaleView.ViewMinimum, xMax = axisX.ScaleView.ViewMaximum, yMin, yMax;
            DataRange(false, out yMin, out yMax);

            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.DrawRectangle(Pens.Gray, area);
            g.DrawString(xMin.ToString("0.#") + " … " + xMax.ToString("0.#") + "  " + axisX.Title, Font, Brushes.Black, area.Left, area.Bottom + 4);
            g.DrawString(yMax.ToString("0.#"), Font, Brushes.Black, 2, area.Top);
            g.DrawString(yMin.ToString("0.#"), Font, Brushes.Black, 2, area.Bottom - Font.Height);

            g.SetClip(area);
            foreach (var series in Series.Where(s => s.Enabled && s.Points.Count > 1 && s.Color != Color.Transparent))
            {
                using (var pen = new Pen(series.Color.IsEmpty ? Color.Black : series.Color, Math.Max(1, series.BorderWidth)))
                {
                    // Only Dash is honored; Dot, DashDot and DashDotDot are drawn solid here.
                    // MarkerSize, point labels, tooltips and LabelForeColor are never shown,
                    // though the library displays them.
                    if (series.BorderDashStyle == ChartDashStyle.Dash)
                        pen.DashStyle = DashStyle.Dash;
                    g.DrawLines(pen, series.Points.Select(p => ToPixel(p.XValue, p.YValues[0], xMin, xMax, yMin, yMax)).ToArray());
                }
            }
            g.ResetClip();

            if (LegendShown)
            {
                var rows = LegendSeries;
                for (int i = 0; i < rows.Count; i++)
                {
                    var row = LegendRow(i);
                    using (var brush = new SolidBrush(rows[i].Color.IsEmpty ? Color.Black : rows[i].Color))
                        g.FillRectangle(brush, row.Left, row.Top + 5, 14, 6);
                    g.DrawString(rows[i].LegendText ?? rows[i].Name, Font, Brushes.Black, row.Left + 18, row.Top);
                }
            }
        }

        /// <summary>
        /// The legend item or the data point under a pixel; an empty result elsewhere.
        /// </summary>
        public HitTestResult HitTest(int x, int y)
        {
            var result = new HitTestResult();
            if (LegendShown)
            {
                var rows = LegendSeries;
                for (int i = 0; i < rows.Count; i++)
                {
                    if (LegendRow(i).Contains(x, y))
                    {
                        result.Series = rows[i];
                        result.Object = new LegendItem { Name = rows[i].Name };
                        return result;
                    }
                }
            }
            if (ChartAreas.Count == 0)
                return result;
            var axisX = ChartAreas[0].AxisX;
            double xMin = axisX.ScaleView.ViewMinimum, xMax = axisX.ScaleView.ViewMaximum, yMin, yMax;
            DataRange(false, out yMin, out yMax);
            // A line is hit over its drawn width; where lines overlap, the series drawn last wins.
            foreach (var series in Series.Where(s => s.Enabled))
            {
                double best = series.BorderWidth / 2.0 + 1;
                for (int i = 0; i < series.Points.Count; i++)
                {
                    var p = ToPixel(series.Points[i].XValue, series.Points[i].YValues[0], xMin, xMax, yMin, yMax);
                    var distance = Math.Sqrt((p.X - x) * (p.X - x) + (p.Y - y) * (p.Y - y));
                    if (distance <= best)
                    {
                        best = distance;
                        result.Series = series;
                        result.Object = series.Points[i];
                        result.PointIndex = i;
                    }
                }
            }
            return result;
        }

        public void SaveImage(Stream imageStream, ChartImageFormat format)
        {
            using (var bitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(BackColor);
                    Draw(g);
                }
                bitmap.Save(imageStream, format == ChartImageFormat.Png ? ImageFormat.Png : format == ChartImageFormat.Bmp ? ImageFormat.Bmp : ImageFormat.Jpeg);
            }
        }
    }

    public class ChartArea
    {
        public ChartArea()
        {
            AxisX = new Axis(true);
            AxisY = new Axis(false);
            CursorX = new Cursor();
        }

        public string Name { get; set; }

        public Axis AxisX { get; }

        public Axis AxisY { get; }

        public Cursor CursorX { get; }

        internal void Attach(Chart chart)
        {
            AxisX.Chart = chart;
            AxisY.Chart = chart;
        }
    }

    public class Axis
    {
        private readonly bool isX;

        internal Axis(bool isX)
        {
            this.isX = isX;
            ScaleView = new AxisScaleView(this);
        }

        internal Chart Chart { get; set; }

        public string Title { get; set; }

        public double Minimum { get; set; } = double.NaN;

        public double Maximum { get; set; } = double.NaN;

        public bool IsMarginVisible { get; set; } = true;

        public Color LineColor { get; set; } = Color.Black;

        public AxisScaleView ScaleView { get; }

        internal void Range(out double min, out double max)
        {
            if (Chart == null)
            {
                min = double.IsNaN(Minimum) ? 0 : Minimum;
                max = double.IsNaN(Maximum) ? 1 : Maximum;
                return;
            }
            Chart.DataRange(isX, out min, out max);
        }

        /// <summary>
        /// The value at a pixel of the plot area, in the visible range.
        /// </summary>
        public double PixelPositionToValue(double position)
        {
            if (Chart == null)
                return position;
            var area = Chart.PlotArea;
            double min = ScaleView.ViewMinimum, max = ScaleView.ViewMaximum;
            if (!isX)
                Range(out min, out max);
            return isX
                ? min + (position - area.Left) / area.Width * (max - min)
                : min + (area.Bottom - position) / area.Height * (max - min);
        }
    }

    public class AxisScaleView
    {
        private readonly Axis axis;
        private readonly Stack<Tuple<double, double>> zooms = new Stack<Tuple<double, double>>();

        internal AxisScaleView(Axis axis)
        {
            this.axis = axis;
        }

        public bool IsZoomed
        {
            get { return zooms.Count > 0; }
        }

        public double ViewMinimum
        {
            get
            {
                double min, max;
                axis.Range(out min, out max);
                return IsZoomed ? zooms.Peek().Item1 : min;
            }
        }

        public double ViewMaximum
        {
            get
            {
                double min, max;
                axis.Range(out min, out max);
                return IsZoomed ? zooms.Peek().Item2 : max;
            }
        }

        public void Zoom(double viewStart, double viewEnd)
        {
            zooms.Push(Tuple.Create(viewStart, viewEnd));
            axis.Chart?.Invalidate();
        }

        /// <summary>
        /// Undoes the last zoom.
        /// </summary>
        public void ZoomReset()
        {
            if (zooms.Count > 0)
                zooms.Pop();
            axis.Chart?.Invalidate();
        }
    }

    /// <summary>
    /// Nothing reads these properties. The stub draws no cursor and offers no mouse selection or
    /// zoom, which the library provides when IsUserEnabled and IsUserSelectionEnabled are set.
    /// </summary>
    public class Cursor
    {
        public bool IsUserEnabled { get; set; }

        public bool IsUserSelectionEnabled { get; set; }

        public double Position { get; set; } = double.NaN;
    }

    public class Legend
    {
        internal Chart Chart { get; set; }

        public string Name { get; set; }

        private bool enabled = true;

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Chart?.Invalidate(); }
        }
    }

    public class LegendItem
    {
        public string Name { get; set; }
    }

    public class HitTestResult
    {
        /// <summary>
        /// A LegendItem or a DataPoint; null where nothing was hit.
        /// </summary>
        public object Object { get; internal set; }

        public Series Series { get; internal set; }

        public int PointIndex { get; internal set; } = -1;
    }

    public class Series : IDisposable
    {
        public Series() : this(null) { }

        public Series(string name)
        {
            Name = name;
            Points = new DataPointCollection(this);
        }

        internal Chart Chart { get; set; }

        public string Name { get; set; }

        public string ChartArea { get; set; }

        public SeriesChartType ChartType { get; set; }

        public ChartColorPalette Palette { get; set; }

        private Color color;

        public Color Color
        {
            get { return color; }
            set { color = value; Chart?.Invalidate(); }
        }

        public int BorderWidth { get; set; } = 1;

        public ChartDashStyle BorderDashStyle { get; set; } = ChartDashStyle.Solid;

        public Color LabelForeColor { get; set; }

        public string LegendText { get; set; }

        public int MarkerSize { get; set; }

        public bool IsVisibleInLegend { get; set; } = true;

        private bool enabled = true;

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Chart?.Invalidate(); }
        }

        public DataPointCollection Points { get; }

        public void Dispose() { }
    }

    public class DataPoint
    {
        private readonly Dictionary<string, string> customProperties = new Dictionary<string, string>();

        public DataPoint() : this(0, 0) { }

        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new[] { yValue };
        }

        public double XValue { get; set; }

        public double[] YValues { get; set; }

        public string Label { get; set; }

        public string ToolTip { get; set; }

        /// <summary>
        /// The custom properties as "Name=Value" pairs, separated by ", ".
        /// </summary>
        public string CustomProperties
        {
            get { return string.Join(", ", customProperties.Select(p => p.Key + "=" + p.Value)); }
        }

        internal void SetCustomProperty(string name, string value)
        {
            customProperties[name] = value;
        }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        private readonly Series series;

        internal DataPointCollection(Series series)
        {
            this.series = series;
        }

        protected override void InsertItem(int index, DataPoint item)
        {
            base.InsertItem(index, item);
            series.Chart?.Invalidate();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            series.Chart?.Invalidate();
        }

        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, yValue));
            return Count - 1;
        }

        /// <summary>
        /// Replaces the points by one a data source item: X and Y from the named fields, and each
        /// "Name=Field" of otherFields into Label, ToolTip or a custom property of that name.
        /// </summary>
        public void DataBind(IEnumerable dataSource, string xField, string yFields, string otherFields)
        {
            var others = (otherFields ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(o => o.Split('=')).Where(o => o.Length == 2).ToList();
            var points = new List<DataPoint>();
            foreach (var item in dataSource.Cast<object>().ToList())
            {
                var properties = TypeDescriptor.GetProperties(item);
                // yFields is used as a single property name here, while the library also accepts a
                // comma-separated list for several Y values.
                var point = new DataPoint(Convert.ToDouble(properties[xField].GetValue(item)), Convert.ToDouble(properties[yFields].GetValue(item)));
                foreach (var other in others)
                {
                    var value = properties[other[1].Trim()]?.GetValue(item)?.ToString();
                    var name = other[0].Trim();
                    if (name == "Label")
                        point.Label = value;
                    else if (name == "Tooltip" || name == "ToolTip")
                        point.ToolTip = value;
                    else if (value != null)
                        point.SetCustomProperty(name, value);
                }
                points.Add(point);
            }
            Clear();
            foreach (var point in points)
                Add(point);
        }
    }

    public class ChartAreaCollection : Collection<ChartArea>
    {
        private readonly Chart chart;

        internal ChartAreaCollection(Chart chart)
        {
            this.chart = chart;
        }

        protected override void InsertItem(int index, ChartArea item)
        {
            item.Attach(chart);
            base.InsertItem(index, item);
        }
    }

    public class LegendCollection : Collection<Legend>
    {
        private readonly Chart chart;

        internal LegendCollection(Chart chart)
        {
            this.chart = chart;
        }

        protected override void InsertItem(int index, Legend item)
        {
            item.Chart = chart;
            base.InsertItem(index, item);
            chart.Invalidate();
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        private readonly Chart chart;

        internal SeriesCollection(Chart chart)
        {
            this.chart = chart;
        }

        public Series this[string name]
        {
            get { return this.First(s => s.Name == name); }
        }

        protected override void InsertItem(int index, Series item)
        {
            item.Chart = chart;
            base.InsertItem(index, item);
            chart.Invalidate();
        }

        protected override void SetItem(int index, Series item)
        {
            item.Chart = chart;
            base.SetItem(index, item);
            chart.Invalidate();
        }
    }
}
