/*
 * Draws a thermal method as temperature over time in two stacked charts, only one shown at a time:
 * one for the main method and one for the pre-method. Callers hand over point lists, and the
 * control subscribes to each list's change event so that every change re-binds or rebuilds the
 * matching chart series. Lists longer than a set count are copied on a worker thread into a fast
 * line series, which is then swapped in on the UI thread. The method chart also handles legend
 * toggling, Ctrl+wheel zoom, a reused fullscreen window, copying as an image and, when editing is
 * on, dragging mount points vertically and reporting the result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Specialized;
using System.Threading;
using System.Windows.Forms.DataVisualization.Charting;
using System.Runtime.InteropServices;
using System.IO;

namespace MethodEditor
{
    internal partial class ControlChart : UserControl, IMessageFilter
    {
        /// <summary>
        /// Chooses between binding annotation, tooltip and label fields and binding plain points;
        /// InitializeMethod sets it and every method-series handler reads it when it runs.
        /// </summary>
        bool annotations = true;
        /// <summary>
        /// Only while this is true does a left click on a mount point start a drag;
        /// InitializeMethod also drops any drag in progress when it turns editing off.
        /// </summary>
        bool enableEdit = false;

        /// <summary>
        /// Built once in the constructor and kept here, because the Show and Hide methods swap
        /// this.ContextMenu between this menu and null.
        /// </summary>
        ContextMenu contextMenu;

        /// <summary>
        /// These four colors paint the series at construction and are also the colors restored when
        /// a hidden series is shown again from its legend item.
        /// </summary>
        Color colorMount = Color.FromArgb(65, 140, 240);
        Color colorLid = Color.FromArgb(252, 180, 65);
        Color colorOvershoot = Color.FromArgb(223, 58, 2);
        Color colorReal = Color.FromArgb(5, 100, 146);

        /// <summary>
        /// Created once and reused: entering fullscreen moves this control into it and leaving
        /// takes it back out and hides the form, so the form is never rebuilt.
        /// </summary>
        Form fullscreenForm = new Form();

        /// <summary>
        /// Raised after the control has been moved into, or out of, the fullscreen form.
        /// </summary>
        internal event EventHandler EnterFullscreen;
        internal event EventHandler ExitFullscreen;

        /// <summary>
        /// Raised after the mount series of either chart is rebound, and once from
        /// InitializePreMethod.
        /// </summary>
        internal event EventHandler DurationChanged;
        /// <summary>
        /// Carries the dragged point's custom properties, which come from the bound fields,
        /// together with its new Y value.
        /// </summary>
        internal event EventHandler<DataPointMovedEventArgs> DataPointMoved;

        /// <summary>
        /// The mount point held under the left button; MouseDown sets it, MouseMove edits its Y
        /// value, and MouseUp reports it and clears it.
        /// </summary>
        private DataPoint _draggedPoint;

        /// <summary>
        /// Each pair names a solid series and its dashed twin; the twin takes the same color and
        /// width, is hidden from the legend, and is shown, hidden and recolored along with the
        /// solid one.
        /// </summary>
        private const string SERIES_PRE_MOUNT = "SeriesPreMethodMount";
        private const string SERIES_PRE_MOUNT_POST = "SeriesPreMethodMount2";

        private const string SERIES_PRE_LID = "SeriesPreMethodLid";
        private const string SERIES_PRE_LID_POST = "SeriesPreMethodLid2";

        private const string SERIES_V = "SeriesVirtual";
        private const string SERIES_V_POST = "SeriesVirtual2";

        private const string SERIES_T = "SeriesReal";
        private const string SERIES_T_POST = "SeriesReal2";

        private const string SERIES_OSR = "SeriesOvershootReal";
        private const string SERIES_OSR_POST = "SeriesOvershootReal2";

        private const string SERIES_LID = "SeriesLid";
        private const string SERIES_LID_POST = "SeriesLid2";

        /// <summary>
        /// The icon goes onto the fullscreen form so that the separate window shows it; all series
        /// are built here so the handlers can later find them by name and by index.
        /// </summary>
        public ControlChart(Icon icon)
        {
            InitializeComponent();

            fullscreenForm.Icon = icon;

            // Menu item 0 must stay the fullscreen entry: the fullscreen handlers and the Escape
            // check reach it by index and swap its text, check mark and handler.
            contextMenu = new ContextMenu();
            contextMenu.MenuItems.Add(new MenuItem("Fullscreen", ControlChart_FullscreenClick));
            contextMenu.MenuItems.Add(new MenuItem("-"));
            contextMenu.MenuItems.Add(new MenuItem("Restore Default Zoom", ResetZoom));
            contextMenu.MenuItems.Add(new MenuItem("Copy", ControlChart_CopyClick));
            contextMenu.MenuItems.Add(new MenuItem("-"));
            // This assignment is immediately undone by HideCharts, so the menu first shows up only
            // when ShowMethodChart is called.
            this.ContextMenu = contextMenu;

            // The pre-method chart gets only legend toggling; zoom, drag and key handling are
            // wired to the method chart alone.
            chartPreMethods.MouseDown += ChartPreMethods_MouseDown;

            chartMethods.MouseDown += ChartMethods_MouseDown;
            chartMethods.PreviewKeyDown += ChartMethods_PreviewKeyDown;
            chartMethods.MouseWheel += ChartMethods_MouseWheel;
            chartMethods.MouseMove += ChartMethods_MouseMove;
            chartMethods.MouseUp += ChartMethods_MouseUp;

            // Both charts start hidden and without a menu until a caller picks a view.
            this.HideCharts();

            #region PreMethods

            //AXIS X
            chartPreMethods.ChartAreas[0].AxisX.IsMarginVisible = false;

            //LINE SERIES STEP Line 1
            Series series6 = new Series(SERIES_PRE_MOUNT);

            series6.ChartType = SeriesChartType.Line;
            series6.Palette = ChartColorPalette.None;
            series6.Color = colorMount;
            series6.BorderWidth = 6;
            series6.LabelForeColor = Color.DimGray;

            series6.LegendText = "Target Mount Temp.";

            // The pre-method series end up ordered lid, dashed lid, mount, dashed mount, because
            // the lid pair is inserted at positions 0 and 1 after the mount pair has been added.
            chartPreMethods.Series.Add(series6);

            Series series7 = new Series(SERIES_PRE_MOUNT_POST);

            series7.ChartType = SeriesChartType.Line;
            series7.Palette = ChartColorPalette.None;
            series7.Color = series6.Color;
            series7.BorderDashStyle = ChartDashStyle.Dash;
            series7.BorderWidth = 6;
            series7.LabelForeColor = Color.DimGray;

            series7.IsVisibleInLegend = false;

            chartPreMethods.Series.Add(series7);

            //LINE SERIES STEP Line 2
            Series series8 = new Series(SERIES_PRE_LID);

            series8.ChartType = SeriesChartType.Line;
            series8.Palette = ChartColorPalette.None;
            series8.Color = colorLid;
            series8.BorderDashStyle = ChartDashStyle.Solid;
            series8.BorderWidth = 3;
            series8.LabelForeColor = Color.DimGray;

            series8.LegendText = "Target Lid Temp.";
            series8.MarkerSize = 15;

            // Inserting at 0 rather than adding puts the lid series ahead of the mount series in
            // the collection.
            chartPreMethods.Series.Insert(0, series8);

            Series series9 = new Series(SERIES_PRE_LID_POST);

            series9.ChartType = SeriesChartType.Line;
            series9.Palette = ChartColorPalette.None;
            series9.Color = colorLid;
            series9.BorderDashStyle = ChartDashStyle.Dash;
            series9.BorderWidth = 3;
            series9.LabelForeColor = Color.DimGray;

            series9.IsVisibleInLegend = false;

            chartPreMethods.Series.Insert(1, series9);

            #endregion

            #region Method

            //AXIS X
            chartMethods.ChartAreas[0].AxisX.IsMarginVisible = false;

            //MOUNT SERIES V
            Series series4 = new Series(SERIES_V);

            // The method series are laid out in a fixed order that the update handlers rely on by
            // index: 0 lid, 1 dashed lid, 2 mount, 3 dashed mount, 4 target, 5 dashed target, 6
            // real mount, 7 dashed real mount.
            series4.ChartType = SeriesChartType.Line;
            series4.Palette = ChartColorPalette.None;
            series4.Color = colorMount;
            series4.BorderWidth = 6;
            series4.LabelForeColor = Color.DimGray;

            series4.LegendText = "Mount Temperature";

            chartMethods.Series.Add(series4);

            Series series5 = new Series(SERIES_V_POST);
            series5.ChartType = SeriesChartType.Line;
            series5.Palette = ChartColorPalette.None;
            series5.Color = colorMount;
            series5.BorderDashStyle = ChartDashStyle.Dash;
            series5.BorderWidth = 6;
            series5.LabelForeColor = Color.DimGray;

            series5.IsVisibleInLegend = false;

            // With only the mount series present, index 1 is simply the end of the collection, so
            // the dashed mount series follows it.
            chartMethods.Series.Insert(1, series5);

            //MOUNT SERIES T
            Series series2 = new Series(SERIES_T);

            series2.ChartType = SeriesChartType.Line;
            series2.Palette = ChartColorPalette.None;
            series2.Color = colorReal;
            series2.BorderDashStyle = ChartDashStyle.Solid;
            series2.BorderWidth = 3;
            series2.LabelForeColor = Color.DimGray;

            series2.LegendText = "Target Temperature";

            chartMethods.Series.Add(series2);

            Series series3 = new Series(SERIES_T_POST);

            series3.ChartType = SeriesChartType.Line;
            series3.Palette = ChartColorPalette.None;
            series3.Color = series2.Color;
            series3.BorderDashStyle = ChartDashStyle.Dash;
            series3.BorderWidth = 3;
            series3.LabelForeColor = Color.DimGray;

            series3.IsVisibleInLegend = false;

            chartMethods.Series.Add(series3);

            //MOUNT SERIES OSR
            Series series10 = new Series(SERIES_OSR);

            series10.ChartType = SeriesChartType.Line;
            series10.Palette = ChartColorPalette.None;
            series10.Color = colorOvershoot;
            series10.BorderDashStyle = ChartDashStyle.Solid;
            series10.BorderWidth = 2;
            series10.LabelForeColor = Color.DimGray;

            series10.LegendText = "Real Mount Temperature";

            chartMethods.Series.Add(series10);

            Series series11 = new Series(SERIES_OSR_POST);

            series11.ChartType = SeriesChartType.Line;
            series11.Palette = ChartColorPalette.None;
            series11.Color = colorOvershoot;
            series11.BorderDashStyle = ChartDashStyle.Dash;
            series11.BorderWidth = 2;
            series11.LabelForeColor = Color.DimGray;

            series11.IsVisibleInLegend = false;

            chartMethods.Series.Add(series11);

            //LINE SERIES STEP Line 1
            Series series1 = new Series(SERIES_LID);

            series1.ChartType = SeriesChartType.Line;
            series1.Palette = ChartColorPalette.None;
            series1.Color = colorLid;
            series1.BorderDashStyle = ChartDashStyle.Solid;
            series1.BorderWidth = 3;
            series1.LabelForeColor = Color.DimGray;

            series1.LegendText = "Lid Temperature";

            // Inserting the lid at 0 shifts every earlier series up by one; for example the mount
            // series moves from 0 to 1 and then, after the next insert, to 2.
            chartMethods.Series.Insert(0, series1);

            Series series = new Series(SERIES_LID_POST);

            series.ChartType = SeriesChartType.Line;
            series.Palette = ChartColorPalette.None;
            series.Color = colorLid;
            series.BorderDashStyle = ChartDashStyle.Dash;
            series.BorderWidth = 3;
            series.LabelForeColor = Color.DimGray;

            series.IsVisibleInLegend = false;

            // This last insert gives the final layout, so Series[2] is the mount, Series[4] the
            // target, Series[6] the real mount and Series[0] the lid.
            chartMethods.Series.Insert(1, series);

            #endregion

            // Registers PreFilterMessage for every message the application's message loop
            // dispatches, not just those sent to this control.
            Application.AddMessageFilter(this);
        }

        /// <summary>
        /// Ctrl with the wheel zooms the time axis of the method chart; any exception is swallowed
        /// so that a bad zoom request leaves the view as it was.
        /// </summary>
        private void ChartMethods_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                // The comparison is exact, so Ctrl combined with Shift or Alt does nothing.
                if (ModifierKeys == Keys.Control)
                {
                    // Scrolling down undoes one zoom level and moves the X cursor to -1.
                    if (e.Delta < 0)
                    {
                        chartMethods.ChartAreas[0].AxisX.ScaleView.ZoomReset();
                        chartMethods.ChartAreas[0].CursorX.Position = -1;
                    }

                    // Scrolling up halves the visible width around the mouse: a view of 0 to 100
                    // with the mouse at 30 becomes 5 to 55.
                    if (e.Delta > 0)
                    {
                        double xMin = chartMethods.ChartAreas[0].AxisX.ScaleView.ViewMinimum;
                        double xMax = chartMethods.ChartAreas[0].AxisX.ScaleView.ViewMaximum;

                        // Once the view spans 1 unit or less, zooming in stops.
                        if (xMax - xMin <= 1)
                            return;

                        // A quarter of the width on each side of the value under the mouse gives a
                        // window half as wide, and it may reach past the data bounds.
                        double posXStart = chartMethods.ChartAreas[0].AxisX.PixelPositionToValue(e.Location.X) - (xMax - xMin) / 4;
                        double posXFinish = chartMethods.ChartAreas[0].AxisX.PixelPositionToValue(e.Location.X) + (xMax - xMin) / 4;

                        chartMethods.ChartAreas[0].AxisX.ScaleView.Zoom(posXStart, posXFinish);
                    }
                }
            }
            catch {}
        }

        #region ContextMenu

        /// <summary>
        /// Moves this control out of its parent into the borderless, maximized fullscreen form,
        /// then switches menu item 0 into an exit command.
        /// </summary>
        private void ControlChart_FullscreenClick(object sender, EventArgs e)
        {
            fullscreenForm.FormBorderStyle = FormBorderStyle.None;
            fullscreenForm.WindowState = FormWindowState.Maximized;

            // The handler is swapped rather than added, so each click of item 0 toggles fullscreen
            // exactly once.
            MenuItem item = this.ContextMenu.MenuItems[0];

            item.Checked = true;
            item.Text = "Exit Fullscreen\tESC";
            item.Click -= ControlChart_FullscreenClick;
            item.Click += Fullscreen_ExitClick;

            // Adding the control to the form removes it from its current parent; the caller gets
            // it back through ExitFullscreen.
            fullscreenForm.Controls.Add(this);
            fullscreenForm.Show();

            EnterFullscreen(this, null);
        }

        /// <summary>
        /// Copies only the method chart as a JPEG image to the clipboard; the menu holding this
        /// command is attached only while the method chart is shown.
        /// </summary>
        private void ControlChart_CopyClick(object sender, EventArgs e)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                chartMethods.SaveImage(ms, ChartImageFormat.Jpeg);
                // SetImage runs inside the using block, while the stream that an Image.FromStream
                // image depends on is still open; the image is read from the stream's start.
                ms.Position = 0;
                Clipboard.SetImage(Image.FromStream(ms));
            }
        }

        /// <summary>
        /// Mirrors the fullscreen handler: it restores item 0, takes the control off the fullscreen
        /// form and hides the form, which is kept for the next use.
        /// </summary>
        private void Fullscreen_ExitClick(object sender, EventArgs e)
        {
            MenuItem item = this.ContextMenu.MenuItems[0];

            item.Checked = false;
            item.Text = "Fullscreen";
            item.Click -= Fullscreen_ExitClick;
            item.Click += ControlChart_FullscreenClick;

            // After removal the control has no parent until an ExitFullscreen subscriber places it
            // back.
            fullscreenForm.Controls.Remove(this);
            fullscreenForm.Hide();

            ExitFullscreen(this, null);
        }

        /// <summary>
        /// Each ZoomReset call undoes a single zoom level, so it loops until no zoom is left; a
        /// Ctrl+wheel trail of three zoom-ins, for example, takes three passes.
        /// </summary>
        private void ResetZoom(object sender, EventArgs e)
        {
            while (chartMethods.ChartAreas[0].AxisX.ScaleView.IsZoomed)
            {
                chartMethods.ChartAreas[0].AxisX.ScaleView.ZoomReset();
            }
            chartMethods.ChartAreas[0].CursorX.Position = -1;
        }

        /// <summary>
        /// Escape leaves fullscreen only when item 0 is checked, which is true only while in
        /// fullscreen.
        /// </summary>
        private void ChartMethods_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && contextMenu.MenuItems[0].Checked)
            {
                Fullscreen_ExitClick(this, null);
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Attaches the eight method lists: each one is drawn once right away and then redrawn
        /// whenever it changes, and the two flags take effect from here on.
        /// </summary>
        public void InitializeMethod(
            MECore.NotifyList<MECore.ChartPoint> virtual1,
            MECore.NotifyList<MECore.ChartPoint> virtual2,
            MECore.NotifyList<MECore.ChartPoint> real1,
            MECore.NotifyList<MECore.ChartPoint> real2,
            MECore.NotifyList<MECore.ChartPoint> overshootReal1,
            MECore.NotifyList<MECore.ChartPoint> overshootReal2,
            MECore.NotifyList<MECore.ChartPoint> lid1,
            MECore.NotifyList<MECore.ChartPoint> lid2,
            bool annotations,
            bool enableEdit)
        {
            this.annotations = annotations;
            this.enableEdit = enableEdit;

            // Turning editing off drops a drag in progress, so the next MouseUp reports nothing.
            if (!enableEdit)
            {
                _draggedPoint = null;
            }

            // Each new method starts from the default horizontal view, with every zoom level undone.
            while (chartMethods.ChartAreas[0].AxisX.ScaleView.IsZoomed)
                chartMethods.ChartAreas[0].AxisX.ScaleView.ZoomReset();

            // Detaching first means that passing the same lists again does not leave handlers
            // attached twice, which would redraw each series once more per change; removing a
            // handler that was never attached does nothing.
            virtual1.CollectionChanged -= Method_Virtual1_CollectionChanged;
            virtual2.CollectionChanged -= Method_Virtual2_CollectionChanged;
            real1.CollectionChanged -= Method_Real1_CollectionChanged;
            real2.CollectionChanged -= Method_Real2_CollectionChanged;
            overshootReal1.CollectionChanged -= Method_OvershootReal1_CollectionChanged;
            overshootReal2.CollectionChanged -= Method_OvershootReal2_CollectionChanged;
            lid1.CollectionChanged -= Method_Lid1_CollectionChanged;
            lid2.CollectionChanged -= Method_Lid2_CollectionChanged;

            // Each handler is called directly with null event data to draw the current contents;
            // the handlers only use the sender.
            Method_Virtual1_CollectionChanged(virtual1, null);
            Method_Virtual2_CollectionChanged(virtual2, null);

            Method_Real1_CollectionChanged(real1, null);
            Method_Real2_CollectionChanged(real2, null);

            Method_OvershootReal1_CollectionChanged(overshootReal1, null);
            Method_OvershootReal2_CollectionChanged(overshootReal2, null);

            Method_Lid1_CollectionChanged(lid1, null);
            Method_Lid2_CollectionChanged(lid2, null);

            // Subscribing last keeps these initial draws from running twice through the event.
            virtual1.CollectionChanged += Method_Virtual1_CollectionChanged;
            virtual2.CollectionChanged += Method_Virtual2_CollectionChanged;
            real1.CollectionChanged += Method_Real1_CollectionChanged;
            real2.CollectionChanged += Method_Real2_CollectionChanged;
            overshootReal1.CollectionChanged += Method_OvershootReal1_CollectionChanged;
            overshootReal2.CollectionChanged += Method_OvershootReal2_CollectionChanged;
            lid1.CollectionChanged += Method_Lid1_CollectionChanged;
            lid2.CollectionChanged += Method_Lid2_CollectionChanged;
        }

        /// <summary>
        /// Rebuilds the mount series from its list and then raises DurationChanged. Unlike the
        /// other series handlers, it works on the calling thread without marshalling to the UI.
        /// </summary>
        private void Method_Virtual1_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MECore.NotifyList<MECore.ChartPoint> points = sender as MECore.NotifyList<MECore.ChartPoint>;

            // With more than 400 points the copy runs on a worker thread, and DurationChanged
            // below is raised before that series has been swapped in.
            if (points.Count > 400)
            {
                new Thread(ProcessSeriesV).Start(points);
            }
            else
            {
                // A fresh series replaces the old one rather than rebinding it, and it keeps the
                // name SERIES_V so that lookups by name still find it.
                Series serieV = new Series(SERIES_V);

                serieV.ChartType = SeriesChartType.Line;
                serieV.Palette = ChartColorPalette.None;
                // Taking the color from the current series keeps a legend-hidden, transparent
                // state across rebuilds; the label color is reset to DimGray, though.
                serieV.Color = chartMethods.Series[2].Color;
                serieV.BorderWidth = 6;
                serieV.LabelForeColor = Color.DimGray;

                serieV.LegendText = "Mount Temperature";

                // An empty list leaves the new series empty, which clears the curve.
                if (points.Count != 0)
                {
                    try
                    {
                        // Without annotations only the Tag field is bound, as the StepTag custom
                        // property, and that property then reaches DataPointMoved through the
                        // dragged point's custom properties.
                        if (annotations)
                            serieV.Points.DataBind(points, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
                        else
                            serieV.Points.DataBind(points, "Xvalue", "Yvalue", "StepTag=Tag");
                    }
                    catch (InvalidOperationException) { }
                }

                // Copying Enabled keeps the choice made by SetMethodSeries.
                serieV.Enabled = chartMethods.Series[2].Enabled;

                chartMethods.Series[2].Dispose();
                // The replacement keeps index 2, which the other mount code and the legend hit
                // test depend on.
                chartMethods.Series[2] = serieV;
            }

            // Invoked only when subscribers exist; sender is this control and the event data is
            // null.
            DurationChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Worker-thread body for large mount lists: copies X and Y into a FastLine series while
        /// holding the list's update lock, then swaps the series in on the UI thread. Custom
        /// properties, labels and tooltips are not copied, so these points have none.
        /// </summary>
        private void ProcessSeriesV(object obj)
        {
            Series serieV = new Series(SERIES_V);

            // FastLine is used only on this large-list path; the short-list path builds a Line
            // series.
            serieV.ChartType = SeriesChartType.FastLine;
            serieV.Palette = ChartColorPalette.None;
            serieV.Color = chartMethods.Series[2].Color;
            
            serieV.BorderWidth = 6;
            serieV.LabelForeColor = Color.DimGray;

            serieV.LegendText = "Mount Temperature";

            MECore.NotifyList<MECore.ChartPoint> points = obj as MECore.NotifyList<MECore.ChartPoint>;

            // The lock is held only while copying, so the list can change again while the series
            // is being swapped.
            lock (points.UpdateLock.Lock)
            {
                foreach (MECore.ChartPoint point in points)
                {
                    serieV.Points.AddXY(point.Xvalue, point.Yvalue);
                }
            }

            // If the chart field is null, the copied series is dropped.
            if (chartMethods == null)
                return;

            serieV.Enabled = chartMethods.Series[2].Enabled;

            // The dispose and the swap happen together inside the invoked delegate, so the old
            // series is not left disposed while the new one is missing.
            MethodInvoker invoker = new MethodInvoker(delegate()
            {
                chartMethods.Series[2].Dispose();
                chartMethods.Series[2] = serieV;
            });

            // BeginInvoke queues the swap without waiting for it; from the UI thread the swap runs
            // at once.
            if (InvokeRequired)
                this.BeginInvoke(invoker);
            else
                invoker.Invoke();
        }

        /// <summary>
        /// Rebinds the dashed mount series in place on the UI thread; it leaves the solid series
        /// alone, keeps the series object and raises no event.
        /// </summary>
        private void Method_Virtual2_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MECore.NotifyList<MECore.ChartPoint> points = sender as MECore.NotifyList<MECore.ChartPoint>;

            MethodInvoker invoker = new MethodInvoker(delegate()
            {
                if (annotations)
                    chartMethods.Series[SERIES_V_POST].Points.DataBind(points, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
                else
                    chartMethods.Series[SERIES_V_POST].Points.DataBind(points, "Xvalue", "Yvalue", null);
            });

            if (InvokeRequired)
                this.BeginInvoke(invoker);
            else
                invoker.Invoke();
        }
        
        /// <summary>
        /// Target-series handler: the whole decision, including starting the worker thread, runs
        /// inside the UI-thread delegate, unlike the mount handler.
        /// </summary>
        private void Method_Real1_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MECore.NotifyList<MECore.ChartPoint> points = sender as MECore.NotifyList<MECore.ChartPoint>;

            MethodInvoker invoker = new MethodInvoker(delegate()
            {
                // Lists above 400 points go to ProcessSeriesT; otherwise a new series is built and
                // bound here.
                if (points.Count > 400)
                {
                    new Thread(ProcessSeriesT).Start(points);
                }
                else
                {
                    Series serieT = new Series(SERIES_T);

                    serieT.ChartType = SeriesChartType.Line;
                    serieT.Palette = ChartColorPalette.None;
                    serieT.Color = chartMethods.Series[4].Color;
                    serieT.BorderDashStyle = ChartDashStyle.Solid;
                    serieT.BorderWidth = 3;
                    serieT.LabelForeColor = Color.DimGray;

                    serieT.LegendText = "Target Temperature";

                    if (points.Count != 0)
                    {
                        try
                        {
                            serieT.Points.DataBind(points, "Xvalue", "Yvalue", null);
                            // The annotation flag picks the field mapping the same way as for the
                            // mount series, but the non-annotated binding maps no custom
                            // properties.
                            if (annotations)
                                serieT.Points.DataBind(points, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
                            else
                                serieT.Points.DataBind(points, "Xvalue", "Yvalue", null);
                        }
                        catch (InvalidOperationException) { }
                    }

                    serieT.Enabled = chartMethods.Series[4].Enabled;

                    chartMethods.Series[4].Dispose();
                    chartMethods.Series[4] = serieT;
                }

            });

            if (InvokeRequired)
                this.BeginInvoke(invoker);
            else
                invoker.Invoke();
        }
                
        /// <summary>
        /// Same copy-and-swap as ProcessSeriesV, but for index 4 with a 3-pixel solid line.
        /// </summary>
        private void ProcessSeriesT(object obj)
        {
            Series serieT = new Series(SERIES_T);

            serieT.ChartType = SeriesChartType.FastLine;
            serieT.Palette = ChartColorPalette.None;
            serieT.Color = chartMethods.Series[4].Color;
            serieT.BorderDashStyle = ChartDashStyle.Solid;
            serieT.BorderWidth = 3;
            serieT.LabelForeColor = Color.DimGray;

            serieT.LegendText = "Target Temperature";

            MECore.NotifyList<MECore.ChartPoint> points = obj as MECore.NotifyList<MECore.ChartPoint>;

            lock (points.UpdateLock.Lock)
            {
                foreach (MECore.ChartPoint point in points)
                {
                    serieT.Points.AddXY(point.Xvalue, point.Yvalue);
                }
            }

            if (chartMethods == null)
                return;

            serieT.Enabled = chartMethods.Series[4].Enabled;

            MethodInvoker invoker = new MethodInvoker(delegate()
            {
                chartMethods.Series[4].Dispose();
                chartMethods.Series[4] = serieT;
            });
            
            if (InvokeRequired)
                this.BeginInvoke(invoker);
            else
                invoker.Invoke();
        }
        
        /// <summary>
        /// Rebinds the dashed target series on the UI thread, except that an empty list is cleared
        /// directly on the calling thread.
        /// </summary>
        private void Method_Real2_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MECore.NotifyList<MECore.ChartPoint> points = sender as MECore.NotifyList<MECore.ChartPoint>;

            // An empty list empties the dashed series.
            if (points.Count == 0)
            {
                chartMethods.Series[SERIES_T_POST].Points.Clear();
                return;
            }

            MethodInvoker invoker = new MethodInvoker(delegate()
            {
                if (annotations)
                    chartMethods.Series[SERIES_T_POST].Points.DataBind(points, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
                else
                    chartMethods.Series[SERIES_T_POST].Points.DataBind(points, "Xvalue", "Yvalue", null);
            });

            if (InvokeRequired)
                this.BeginInvoke(invoker);
            else
                invoker.Invoke();
        }
        
        /// <summary>
        /// Real-mount handler: it follows the target handler's pattern but targets index 6 with a
        /// 2-pixel line.
        /// </summary>
        private void Method_OvershootReal1_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MECore.NotifyList<MECore.ChartPoint> points = sender as MECore.NotifyList<MECore.ChartPoint>;

            MethodInvoker invoker = new MethodInvoker(delegate()
            {
                // Like the target and mount handlers, it moves to a worker thread above 400
                // points.
                if (points.Count > 400)
                {
                    new Thread(ProcessSeriesOSR).Start(points);
                }
                else
                {
                    Series serieOSR = new Series(SERIES_OSR);

                    serieOSR.ChartType = SeriesChartType.Line;
                    serieOSR.Palette = ChartColorPalette.None;
                    serieOSR.Color = chartMethods.Series[6].Color;
                    serieOSR.BorderDashStyle = ChartDashStyle.Solid;
                    serieOSR.BorderWidth = 2;
                    serieOSR.LabelForeColor = Color.DimGray;

                    serieOSR.LegendText = "Real Mount Temperature";

                    if (points.Count != 0)
                    {
                        try
                        {
                            if (annotations)
                                serieOSR.Points.DataBind(points, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
                            else
                                serieOSR.Points.DataBind(points, "Xvalue", "Yvalue", null);
                        }
                        catch (InvalidOperationException) { }
                    }

                    serieOSR.Enabled = chartMethods.Series[6].Enabled;

                    chartMethods.Series[6].Dispose();
                    chartMethods.Series[6] = serieOSR;
                }

            });

            if (InvokeRequired)
                this.BeginInvoke(invoker);
            else
                invoker.Invoke();
        }

        /// <summary>
        /// Same copy-and-swap as ProcessSeriesV, but for index 6.
        /// </summary>
        private void ProcessSeriesOSR(object obj)
        {
            Series serieOSR = new Series(SERIES_OSR);

            serieOSR.ChartType = SeriesChartType.FastLine;
            serieOSR.Palette = ChartColorPalette.None;
            serieOSR.Color = chartMethods.Series[6].Color;
            serieOSR.BorderDashStyle = ChartDashStyle.Solid;
            serieOSR.BorderWidth = 2;
            serieOSR.LabelForeColor = Color.DimGray;

            serieOSR.LegendText = "Real Mount Temperature";

            MECore.NotifyList<MECore.ChartPoint> points = obj as MECore.NotifyList<MECore.ChartPoint>;

            lock (points.UpdateLock.Lock)
            {
                foreach (MECore.ChartPoint point in points)
                {
                    serieOSR.Points.AddXY(point.Xvalue, point.Yvalue);
                }
            }

            if (chartMethods == null)
                return;

            serieOSR.Enabled = chartMethods.Series[6].Enabled;

            MethodInvoker invoker = new MethodInvoker(delegate()
            {
                chartMethods.Series[6].Dispose();
                chartMethods.Series[6] = serieOSR;
            });

            if (InvokeRequired)
                this.BeginInvoke(invoker);
            else
                invoker.Invoke();
        }

        /// <summary>
        /// Dashed real-mount handler: an empty list clears the series right away on the calling
        /// thread, and any other list is rebound on the UI thread.
        /// </summary>
        private void Method_OvershootReal2_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MECore.NotifyList<MECore.ChartPoint> points = sender as MECore.NotifyList<MECore.ChartPoint>;

            // The clear skips the invoker, so it runs before any rebind that is still queued.
            if (points.Count == 0)
            {
                chartMethods.Series[SERIES_OSR_POST].Points.Clear();
                return;
            }

            MethodInvoker invoker = new MethodInvoker(delegate()
            {
                if (annotations)
                    chartMethods.Series[SERIES_OSR_POST].Points.DataBind(points, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
                else
                    chartMethods.Series[SERIES_OSR_POST].Points.DataBind(points, "Xvalue", "Yvalue", null);
            });

            if (InvokeRequired)
                this.BeginInvoke(invoker);
            else
                invoker.Invoke();
        }

        /// <summary>
        /// Lid handler: it works like the target handler but targets index 0.
        /// </summary>
        private void Method_Lid1_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MECore.NotifyList<MECore.ChartPoint> points = sender as MECore.NotifyList<MECore.ChartPoint>;

            MethodInvoker invoker = new MethodInvoker(delegate()
            {
                // The lid moves to a worker thread sooner than the other series: above 250 points
                // instead of 400.
                if (points.Count > 250)
                {
                    new Thread(ProcessSeriesLID).Start(points);
                }
                else
                {
                    Series serieLID = new Series(SERIES_LID);

                    serieLID.ChartType = SeriesChartType.Line;
                    serieLID.Palette = ChartColorPalette.None;
                    serieLID.Color = chartMethods.Series[0].Color;
                    serieLID.BorderDashStyle = ChartDashStyle.Solid;
                    serieLID.BorderWidth = 3;
                    serieLID.LabelForeColor = Color.DimGray;

                    serieLID.LegendText = "Lid Temperature";

                    if (points.Count != 0)
                    {
                        try
                        {
                            if (annotations)
                                serieLID.Points.DataBind(points, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
                            else
                                serieLID.Points.DataBind(points, "Xvalue", "Yvalue", null);
                        }
                        catch (InvalidOperationException) { }
                    }

                    serieLID.Enabled = chartMethods.Series[0].Enabled;

                    chartMethods.Series[0].Dispose();
                    chartMethods.Series[0] = serieLID;
                }

            });

            if (InvokeRequired)
                this.BeginInvoke(invoker);
            else
                invoker.Invoke();
        }

        /// <summary>
        /// Same copy-and-swap as ProcessSeriesV, but for index 0.
        /// </summary>
        private void ProcessSeriesLID(object obj)
        {
            Series serieLID = new Series(SERIES_LID);

            serieLID.ChartType = SeriesChartType.FastLine;
            serieLID.Palette = ChartColorPalette.None;
            serieLID.Color = chartMethods.Series[0].Color;
            serieLID.BorderDashStyle = ChartDashStyle.Solid;
            serieLID.BorderWidth = 3;
            serieLID.LabelForeColor = Color.DimGray;

            serieLID.LegendText = "Lid Temperature";

            MECore.NotifyList<MECore.ChartPoint> points = obj as MECore.NotifyList<MECore.ChartPoint>;

            lock (points.UpdateLock.Lock)
            {
                foreach (MECore.ChartPoint point in points)
                {
                    serieLID.Points.AddXY(point.Xvalue, point.Yvalue);
                }
            }

            if (chartMethods == null)
                return;

            serieLID.Enabled = chartMethods.Series[0].Enabled;

            MethodInvoker invoker = new MethodInvoker(delegate()
            {
                chartMethods.Series[0].Dispose();
                chartMethods.Series[0] = serieLID;
            });

            if (InvokeRequired)
                this.BeginInvoke(invoker);
            else
                invoker.Invoke();
        }

        /// <summary>
        /// Rebinds the dashed lid series in place on the UI thread, including for an empty list.
        /// </summary>
        private void Method_Lid2_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MECore.NotifyList<MECore.ChartPoint> points = sender as MECore.NotifyList<MECore.ChartPoint>;

            MethodInvoker invoker = new MethodInvoker(delegate()
            {
                if (annotations)
                    chartMethods.Series[SERIES_LID_POST].Points.DataBind(points, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
                else
                    chartMethods.Series[SERIES_LID_POST].Points.DataBind(points, "Xvalue", "Yvalue", null);
            });

            if (InvokeRequired)
                this.BeginInvoke(invoker);
            else
                invoker.Invoke();
        }

        #endregion

        #region PreMethod

        /// <summary>
        /// Binds the four pre-method lists, always with annotation fields, raises DurationChanged
        /// once, and then subscribes so that later changes rebind the matching series.
        /// </summary>
        public void InitializePreMethod(
            MECore.NotifyList<MECore.ChartPoint> mount,
            MECore.NotifyList<MECore.ChartPoint> mount2,
            MECore.NotifyList<MECore.ChartPoint> lid,
            MECore.NotifyList<MECore.ChartPoint> lid2)
        {
            // Detaching first keeps repeated calls with the same lists from attaching duplicate
            // handlers.
            mount.CollectionChanged -= PreMethod_Mount_CollectionChanged;
            mount2.CollectionChanged -= PreMethod_Mount2_CollectionChanged;
            lid.CollectionChanged -= PreMethod_Lid_CollectionChanged;
            lid2.CollectionChanged -= PreMethod_Lid2_CollectionChanged;


            // Every pre-method series is rebound in place and looked up by name; there is no
            // worker-thread path here, however long the list.
            chartPreMethods.Series[SERIES_PRE_MOUNT].Points.DataBind(mount, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
            chartPreMethods.Series[SERIES_PRE_MOUNT_POST].Points.DataBind(mount2, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
            chartPreMethods.Series[SERIES_PRE_LID].Points.DataBind(lid, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
            chartPreMethods.Series[SERIES_PRE_LID_POST].Points.DataBind(lid2, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");

            // Raised between binding and subscribing, so it fires once for the whole setup.
            DurationChanged?.Invoke(this, null);

            // These handlers bind on whatever thread raises the list event, with no UI
            // marshalling.
            mount.CollectionChanged += PreMethod_Mount_CollectionChanged;
            mount2.CollectionChanged += PreMethod_Mount2_CollectionChanged;
            lid.CollectionChanged += PreMethod_Lid_CollectionChanged;
            lid2.CollectionChanged += PreMethod_Lid2_CollectionChanged;
        }

        /// <summary>
        /// Of the four pre-method handlers, only this mount one raises DurationChanged after
        /// rebinding.
        /// </summary>
        private void PreMethod_Mount_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MECore.NotifyList<MECore.ChartPoint> points = sender as MECore.NotifyList<MECore.ChartPoint>;

            chartPreMethods.Series[SERIES_PRE_MOUNT].Points.DataBind(points, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");

            // Changes to the dashed mount list or to either lid list do not raise it.
            DurationChanged?.Invoke(this, null);
        }

        /// <summary>
        /// The remaining three handlers each rebind one named pre-method series and do nothing
        /// else.
        /// </summary>
        private void PreMethod_Mount2_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MECore.NotifyList<MECore.ChartPoint> points = sender as MECore.NotifyList<MECore.ChartPoint>;
            chartPreMethods.Series[SERIES_PRE_MOUNT_POST].Points.DataBind(points, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
        }

        private void PreMethod_Lid_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MECore.NotifyList<MECore.ChartPoint> points = sender as MECore.NotifyList<MECore.ChartPoint>;
            chartPreMethods.Series[SERIES_PRE_LID].Points.DataBind(points, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
        }

        private void PreMethod_Lid2_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MECore.NotifyList<MECore.ChartPoint> points = sender as MECore.NotifyList<MECore.ChartPoint>;
            chartPreMethods.Series[SERIES_PRE_LID_POST].Points.DataBind(points, "Xvalue", "Yvalue", "AnnotationPosX=AnnotationPosX,AnnotationPosY=AnnotationPosY,AnnotationValue=AnnotationValue,Tooltip=Tooltip,Label=Label");
        }

        #endregion

        /// <summary>
        /// Shows the method chart and attaches the context menu, so Fullscreen, zoom reset and Copy
        /// are offered only in this view.
        /// </summary>
        public void ShowMethodChart()
        {
            chartPreMethods.Visible = false;
            chartMethods.Visible = true;

            // Pointing the menu back at the stored instance keeps item 0's fullscreen state as it
            // was left.
            this.ContextMenu = this.contextMenu;
        }

        /// <summary>
        /// Shows the pre-method chart without a context menu.
        /// </summary>
        public void ShowPreMethodChart()
        {
            chartPreMethods.Visible = true;
            chartMethods.Visible = false;

            // With the menu removed, the Escape check still reads the stored menu's item 0.
            this.ContextMenu = null;
        }

        /// <summary>
        /// Hides both charts and the menu; the constructor calls it so the control starts blank.
        /// </summary>
        public void HideCharts()
        {
            chartPreMethods.Visible = false;
            chartMethods.Visible = false;

            this.ContextMenu = null;
        }

        /// <summary>
        /// Sets which method series groups are shown; each null argument leaves its group
        /// unchanged. For example, (false, null, null, true) hides the lid pair, shows the
        /// real-mount pair and leaves the rest as they were.
        /// </summary>
        public void SetMethodSeries(bool? lid, bool? mount, bool? target, bool? real)
        {
            // The solid series also leaves or rejoins the legend, while its dashed twin only
            // toggles Enabled, since it is never in the legend.
            if (lid != null)
            {
                chartMethods.Series[SERIES_LID].Enabled = lid.Value;
                chartMethods.Series[SERIES_LID].IsVisibleInLegend = lid.Value;

                chartMethods.Series[SERIES_LID_POST].Enabled = lid.Value;
            }

            if (mount != null)
            {
                chartMethods.Series[SERIES_V].Enabled = mount.Value;
                chartMethods.Series[SERIES_V].IsVisibleInLegend = mount.Value;

                chartMethods.Series[SERIES_V_POST].Enabled = mount.Value;
            }

            if (target != null)
            {
                chartMethods.Series[SERIES_T].Enabled = target.Value;
                chartMethods.Series[SERIES_T].IsVisibleInLegend = target.Value;

                chartMethods.Series[SERIES_T_POST].Enabled = target.Value;
            }

            if (real != null)
            {
                chartMethods.Series[SERIES_OSR].Enabled = real.Value;
                chartMethods.Series[SERIES_OSR].IsVisibleInLegend = real.Value;

                chartMethods.Series[SERIES_OSR_POST].Enabled = real.Value;
            }
        }

        /// <summary>
        /// Reports each group's Enabled state from its solid series alone; legend-click hiding
        /// changes only colors, so a series hidden that way still reads as enabled.
        /// </summary>
        public void GetMethodSeries(out bool lid, out bool mount, out bool target, out bool real)
        {
            lid = chartMethods.Series[SERIES_LID].Enabled;
            mount = chartMethods.Series[SERIES_V].Enabled;
            target = chartMethods.Series[SERIES_T].Enabled;
            real = chartMethods.Series[SERIES_OSR].Enabled;
        }

        public void EnableMethodSeriesAnnotation(bool mount, bool target, bool real)
        {
        }

        /// <summary>
        /// Toggles only the method chart's legend; because legend clicks are what hide and show
        /// series, turning the legend off also removes that control.
        /// </summary>
        public void ShowMethodLegend()
        {
            chartMethods.Legends[0].Enabled = true;
        }

        public void HideMethodLegend()
        {
            chartMethods.Legends[0].Enabled = false;
        }

        #region Events

        /// <summary>
        /// Handles two things on the method chart: picking up a mount point to drag, and toggling a
        /// series pair when its legend item is clicked.
        /// </summary>
        private void ChartMethods_MouseDown(object sender, MouseEventArgs e)
        {
            // Focusing the control on a click lets it receive key presses such as Escape.
            this.Focus();

            // The hit test uses the pixel under the mouse and may return a point, a legend item or
            // nothing useful.
            HitTestResult result = chartMethods.HitTest(e.X, e.Y);

            // With editing on, a point of the mount curve is picked up to be dragged.
            if (enableEdit && e.Button == MouseButtons.Left && result != null && result.Object is DataPoint && result.Series.Name == SERIES_V)
            {
                _draggedPoint = (DataPoint)result.Object;
            }

            // A legend click hides a pair by making both of its lines transparent rather than
            // disabling them, so the legend item stays present and clickable.
            if (result != null && result.Object != null && 
                result.Object is LegendItem)
            {
                // A transparent series counts as hidden; clicking it restores the fixed color for
                // its pair and the label color.
                if (result.Series.Color == Color.Transparent)
                {
                    if (result.Series.Name == SERIES_LID)
                    {
                        result.Series.Color = colorLid;
                        (sender as Chart).Series[SERIES_LID_POST].Color = colorLid;
                    }
                    else if (result.Series.Name == SERIES_V)
                    {
                        result.Series.Color = colorMount;
                        (sender as Chart).Series[SERIES_V_POST].Color = colorMount;
                    }
                    else if (result.Series.Name == SERIES_T)
                    {
                        result.Series.Color = colorReal;
                        (sender as Chart).Series[SERIES_T_POST].Color = colorReal;
                    }
                    else if (result.Series.Name == SERIES_OSR)
                    {
                        result.Series.Color = colorOvershoot;
                        (sender as Chart).Series[SERIES_OSR_POST].Color = colorOvershoot;
                    }
                    else
                    {
                        // A series without a known pair gets Color.Empty rather than a fixed
                        // color.
                        result.Series.Color = Color.Empty;
                    }

                    // Labels are restored together with the line, because hiding made them
                    // transparent too.
                    result.Series.LabelForeColor = Color.DimGray;
                }
                else
                {
                    // Hiding sets the dashed twin's color first, then the solid series' line and
                    // label colors below.
                    if (result.Series.Name == SERIES_LID)
                    {
                        (sender as Chart).Series[SERIES_LID_POST].Color = Color.Transparent;
                    }
                    else if (result.Series.Name == SERIES_V)
                    {
                        (sender as Chart).Series[SERIES_V_POST].Color = Color.Transparent;
                    }
                    else if (result.Series.Name == SERIES_T)
                    {
                        (sender as Chart).Series[SERIES_T_POST].Color = Color.Transparent;
                    }
                    else if (result.Series.Name == SERIES_OSR)
                    {
                        (sender as Chart).Series[SERIES_OSR_POST].Color = Color.Transparent;
                    }

                    // These assignments apply to any clicked series, including one without a
                    // dashed twin.
                    result.Series.Color = Color.Transparent;
                    result.Series.LabelForeColor = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Only the Y value changes; the point keeps its X and custom properties.
        /// </summary>
        private void ChartMethods_MouseMove(object sender, MouseEventArgs e)
        {
            // The picked-up point follows the mouse up and down; MouseUp reports it.
            if (_draggedPoint != null && e.Button == MouseButtons.Left)
            {
                // The pixel row is converted to an axis value with no limit, so a drag above or
                // below the plot area gives values outside the visible range.
                _draggedPoint.YValues[0] = chartMethods.ChartAreas[0].AxisY.PixelPositionToValue(e.Y);
                chartMethods.Invalidate();
            }
        }

        /// <summary>
        /// Reports a moved point at most once per press, because _draggedPoint is cleared after the event.
        /// </summary>
        private void ChartMethods_MouseUp(object sender, MouseEventArgs e)
        {
            // A press that picked up no point, or that began with editing off, reports nothing.
            if (_draggedPoint != null)
            {
                // The new Y value is read at release; the point's custom properties, set by the
                // binding, identify which point it is.
                DataPointMovedEventArgs args = new DataPointMovedEventArgs(_draggedPoint.CustomProperties, _draggedPoint.YValues[0]);

                DataPointMoved?.Invoke(this, args);

                // Clearing the point after raising the event ends the drag.
                _draggedPoint = null;
            }
        }

        /// <summary>
        /// Legend toggling for the pre-method chart: the same transparency scheme, but only for the
        /// mount and lid pairs.
        /// </summary>
        private void ChartPreMethods_MouseDown(object sender, MouseEventArgs e)
        {
            HitTestResult result = chartPreMethods.HitTest(e.X, e.Y);

            if (result != null && result.Object != null && 
                result.Object is LegendItem)
            {
                // A clicked series that is already transparent gets its color back only if it is
                // one of the two named series; otherwise only its label color changes.
                if (result.Series.Color == Color.Transparent)
                {
                    if (result.Series.Name == SERIES_PRE_MOUNT)
                    {
                        result.Series.Color = colorMount;
                        (sender as Chart).Series[SERIES_PRE_MOUNT_POST].Color = colorMount;
                    }
                    else if (result.Series.Name == SERIES_PRE_LID)
                    {
                        result.Series.Color = colorLid;
                        (sender as Chart).Series[SERIES_PRE_LID_POST].Color = colorLid;
                    }

                    result.Series.LabelForeColor = Color.DimGray;
                }
                else
                {
                    if (result.Series.Name == SERIES_PRE_MOUNT)
                    {
                        result.Series.Color = Color.Transparent;
                        (sender as Chart).Series[SERIES_PRE_MOUNT_POST].Color = Color.Transparent;
                    }
                    else if (result.Series.Name == SERIES_PRE_LID)
                    {
                        result.Series.Color = Color.Transparent;
                        (sender as Chart).Series[SERIES_PRE_LID_POST].Color = Color.Transparent;
                    }

                    result.Series.Color = Color.Transparent;
                    result.Series.LabelForeColor = Color.Transparent;
                }
            }
        }
        
        /// <summary>
        /// Native lookup of the window handle at a screen point.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr WindowFromPoint(Point pt);

        /// <summary>
        /// Native call that delivers a message straight to a window and waits for it to be handled.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        /// <summary>
        /// Runs for messages dispatched by the application's loop since the constructor registered
        /// it. Returning true stops a message from being dispatched further.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            // Only messages with code 522 are redirected; every other code passes through
            // unchanged.
            if (m.Msg == 522)
            {
                // The low 16 bits of LParam become x and the high 16 bits become y, both signed. For
                // example, 0x00C80064 gives the point (100, 200).
                IntPtr hWnd = WindowFromPoint(new Point((short)(m.LParam.ToInt32() & 0xFFFF), m.LParam.ToInt32() >> 16));

                // It redirects only when the window under the point is different from the
                // message's target and belongs to a control in this application, so a message is
                // never re-sent to its own target.
                if (hWnd != IntPtr.Zero && hWnd != m.HWnd && Control.FromHandle(hWnd) != null)
                {
                    // The message is resent with its original parameters to the control under the
                    // point, and the original is then dropped by returning true.
                    SendMessage(hWnd, m.Msg, m.WParam, m.LParam);
                    return true;
                }
            }
            // Messages that were not redirected continue to their original target.
            return false;
        }

        #endregion
    }
}
