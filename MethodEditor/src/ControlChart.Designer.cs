namespace MethodEditor
{
    partial class ControlChart
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend2 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            this.chartMethods = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.chartPreMethods = new System.Windows.Forms.DataVisualization.Charting.Chart();
            ((System.ComponentModel.ISupportInitialize)(this.chartMethods)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartPreMethods)).BeginInit();
            this.SuspendLayout();
            // 
            // chartMethods
            // 
            chartArea1.AxisX.Title = "Time [s]";
            chartArea1.AxisY.Title = "Temperature [°C]";
            chartArea1.CursorX.IsUserEnabled = true;
            chartArea1.CursorX.IsUserSelectionEnabled = true;
            chartArea1.Name = "ChartArea1";
            this.chartMethods.ChartAreas.Add(chartArea1);
            this.chartMethods.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.Name = "Legend1";
            this.chartMethods.Legends.Add(legend1);
            this.chartMethods.Location = new System.Drawing.Point(0, 0);
            this.chartMethods.Name = "chartMethods";
            this.chartMethods.Size = new System.Drawing.Size(727, 312);
            this.chartMethods.TabIndex = 0;
            this.chartMethods.Text = "chart1";
            // 
            // chartPreMethods
            // 
            chartArea2.AxisX.Title = "Time [s]";
            chartArea2.AxisY.Title = "Temperature [°C]";
            chartArea2.Name = "ChartArea1";
            this.chartPreMethods.ChartAreas.Add(chartArea2);
            this.chartPreMethods.Dock = System.Windows.Forms.DockStyle.Fill;
            legend2.Name = "Legend1";
            this.chartPreMethods.Legends.Add(legend2);
            this.chartPreMethods.Location = new System.Drawing.Point(0, 0);
            this.chartPreMethods.Name = "chartPreMethods";
            this.chartPreMethods.Size = new System.Drawing.Size(727, 312);
            this.chartPreMethods.TabIndex = 1;
            this.chartPreMethods.Text = "chart1";
            // 
            // ControlChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chartPreMethods);
            this.Controls.Add(this.chartMethods);
            this.Name = "ControlChart";
            this.Size = new System.Drawing.Size(727, 312);
            ((System.ComponentModel.ISupportInitialize)(this.chartMethods)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartPreMethods)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataVisualization.Charting.Chart chartMethods;
        private System.Windows.Forms.DataVisualization.Charting.Chart chartPreMethods;
    }
}
