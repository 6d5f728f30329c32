/*
 * Builds a Windows Forms window with one chart view that draws an antenna-style chart when the
 * form loads. The designer method creates and anchors the view and hooks up the Load handler. The
 * handler then clears the view, adds a background, axes, a grid, labels and a dashed line plot,
 * autoscales the data coordinates and redraws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using com.ixnerel.chart2dnet;

namespace Ralnotec.Desktop
{
    public class AntennaChartForm : Form
    {
        private IContainer components = null;
        private ChartView chartViewPolar;

        public AntennaChartForm()
        {
            this.InitializeComponent();
        }

        private void AntennaChartForm_Load(object sender, EventArgs e)
        {
            ChartView chartView = this.chartViewPolar;
            // Clears any chart objects already added, so a repeated load does not stack duplicate
            // layers.
            chartView.ResetChartObjectList();
            SimpleDataset simpleDataset = new SimpleDataset();
            double radius = 5.0;
            // Adds 72 points at angles 0, 5, …, 355, all with radius 5.0.
            for (int angle = 0; angle < 360; angle += 5)
            {
                simpleDataset.AddDataPoint(radius, angle);
            }
            AntennaCoordinates antennaCoordinates = new AntennaCoordinates();
            antennaCoordinates.SetGraphBorderDiagonal(0.25, 0.15, 0.75, 0.85);
            Background background = new Background(antennaCoordinates, 0, SystemColors.Window);
            chartView.AddChartObject(background);
            // The axes get their own coordinate object, separate from the one the plot uses and
            // later autoscales.
            AntennaAxes antennaAxes = new AntennaAxes(new AntennaCoordinates(0.0, 10.0));
            antennaAxes.LineColor = Color.Black;
            antennaAxes.SetAntennaAxesTicks(1.0, 5, 5.0, 6, 5.0, 10.0, 1);
            chartView.AddChartObject(antennaAxes);
            AntennaGrid antennaGrid = new AntennaGrid(antennaAxes, 2);
            antennaGrid.ChartObjAttributes = new ChartAttribute(Color.LightBlue, 1.0, DashStyle.Solid);
            chartView.AddChartObject(antennaGrid);
            // The cast throws InvalidCastException if the returned labels object is not an
            // AntennaAxesLabels.
            AntennaAxesLabels axesLabels = (AntennaAxesLabels)antennaAxes.GetCompatibleAxesLabels();
            chartView.AddChartObject(axesLabels);
            ChartAttribute lineAttributes = new ChartAttribute(Color.Blue, 1.0, DashStyle.Dash, Color.Blue);
            AntennaLineMarkerPlot linePlot = new AntennaLineMarkerPlot(antennaCoordinates, simpleDataset, lineAttributes);
            chartView.AddChartObject(linePlot);
            // Autoscaling runs after the plot is added and before UpdateDraw, so the redraw uses
            // the scaled coordinates.
            antennaCoordinates.AutoScale(simpleDataset);
            chartView.UpdateDraw();
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null and this branch is
            // skipped.
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Anchoring the chart view on all four sides makes it resize with the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.chartViewPolar = new ChartView();
            this.SuspendLayout();
            this.chartViewPolar.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            this.chartViewPolar.Location = new Point(-4, 2);
            this.chartViewPolar.Name = "chartViewPolar";
            this.chartViewPolar.Size = new Size(640, 350);
            this.chartViewPolar.TabIndex = 0;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(635, 352);
            this.Controls.Add(this.chartViewPolar);
            this.Name = "AntennaChartForm";
            this.Text = "AntennaChartForm";
            this.Load += new EventHandler(this.AntennaChartForm_Load);
            this.ResumeLayout(false);
        }
    }
}
