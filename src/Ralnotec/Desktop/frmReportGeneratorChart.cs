/*
 * Holds a single chart view docked to fill the client area, which starts at 900 by 600 pixels, so
 * resizing the form resizes the chart; the window stays off the taskbar.
 */
using System.Windows.Forms;
using com.ixnerel.chart2dnet;

namespace Ralnotec.Desktop
{
  /// <summary>
  /// Host form for the report charts: frmReportGenerator draws each plot into ChartView, which
  /// fills the form, sizes the form for the plot and takes the chart image.
  /// </summary>
  public class frmReportGeneratorChart : Form
  {
    public frmReportGeneratorChart()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Gives the same view instance on every call; that instance exists once the constructor has
    /// run InitializeComponent.
    /// </summary>
    public ChartView ChartView
    {
      get { return chartView; }
    }

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components = null;
    private ChartView chartView;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.chartView = new com.ixnerel.chart2dnet.ChartView();
      this.SuspendLayout();
      // 
      // chartView
      // 
      this.chartView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.chartView.Location = new System.Drawing.Point(0, 0);
      this.chartView.Name = "chartView";
      this.chartView.Size = new System.Drawing.Size(900, 600);
      this.chartView.TabIndex = 0;
      // 
      // frmReportGeneratorChart
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(900, 600);
      this.Controls.Add(this.chartView);
      this.Name = "frmReportGeneratorChart";
      this.ShowInTaskbar = false;
      this.Text = "Report Chart";
      this.ResumeLayout(false);
    }

    #endregion
  }
}
