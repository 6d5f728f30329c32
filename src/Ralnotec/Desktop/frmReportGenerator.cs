/*
 * Lets the user pick a Word template, an output folder, the report pages to include and the
 * heading texts, then builds a .docx report for a list of recordings. On Load the controls are
 * filled from the persisted application settings. When the first recording is of MASS type, the
 * histogram and bar group pages are turned off and locked. Generate first validates the inputs and
 * saves them back to the settings, then fills a ReportParameters object. It renders each chosen
 * plot into one chart form, captures a resized bitmap of it, and passes everything to
 * ReportGenerator.GenerateReport. Afterwards it either starts Word on the new file or opens
 * Explorer on the output folder, and keeps the file path so the report can be reopened.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using Ralnotec.Desktop.DAL;
using Ralnotec.Profiler.DAL;
using Ralnotec.Desktop.DatabaseHelpers;


/// <summary>
/// GUI Class to display the report generator options and let the user modify them
/// </summary>
namespace Ralnotec.Desktop
{
  /// <summary>
  /// Dialog form that owns no data of its own: the recordings and the main form are passed in, and
  /// every option lives in the controls and, between runs, in Properties.Settings.Default.
  /// </summary>
  public class frmReportGenerator : Form
  {
    /// <summary>
    /// Recordings the report covers. The first entry decides MASS or DIMENSION handling in
    /// LoadSettings and SaveSettings, so the list must not be empty when those run.
    /// </summary>
    List<PlotRecording> _recordingList;
    /// <summary>
    /// Main form, used only for its LINQContext, which feeds the plots, the database name and the
    /// report generator.
    /// </summary>
    frmMain _frmMain;

    // Should we open the report file or open the folder after it has been generated?
    enum AfterGenerationAction
    {
      /// <summary>
      /// Stored in the AfterReportGeneration setting as its int value, so Open is 0 and
      /// ShowInFolder is 1; reordering the members changes the meaning of saved settings.
      /// </summary>
      Open,
      ShowInFolder
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="recordingList"></param>
    /// <param name="frmMain"></param>
    public frmReportGenerator(frmMain frmMain, List<PlotRecording> recordingList)
    {
      // Fields are set before InitializeComponent, and the controls are not filled until the Load
      // event calls LoadSettings.
      _recordingList = recordingList;
      _frmMain = frmMain;

      InitializeComponent();
    }


    /// <summary>
    /// Load UI values from the persisted settings 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void frmReportGenerator_Load(object sender, EventArgs e)
    {
      // An exception thrown by LoadSettings, for an empty list or an unknown recording type, is
      // not caught in this form.
      LoadSettings();
    }


    //
    // Load UI values from the persisted settings 
    //
    private void LoadSettings()
    {
      // Report File Parameters
      txtTemplateName.Text = Properties.Settings.Default.ReportTemplatePath;
      txtFolderName.Text = Properties.Settings.Default.ReportOutputPath;

      // Recording Sections
      //    Each of the sections shows a different plot of the outcome of a recording
      //    The bar/shape plot is included by default.
      chkSummary.Checked = Properties.Settings.Default.ReportSectionSummaryChecked;
      chkBarShapePlot.Checked = Properties.Settings.Default.ReportSectionShapePlotChecked;
      chkBTBHistogram.Checked = Properties.Settings.Default.ReportSectionHistogramPlotChecked;
      chkRadialPlot.Checked = Properties.Settings.Default.ReportSectionRadialPlotChecked;
      chkBarGroupStats.Checked = Properties.Settings.Default.ReportSectionBarGroupStatsPlotChecked;
      {
        // Loading refuses an empty list outright; ValidateSettings also checks the count, but only
        // once Generate is pressed.
        if (_recordingList.Count == 0)
          throw new ApplicationException("No recordings selected.");

        // Note that for now, all recordings are the same type, so we only need one to determine whether we're talking mass or dimension
        if (_recordingList[0].RecordingType == eRecordingType.MASS)
        {
          // MASS recordings get no BTB histogram or bar group stats page. Both boxes are unchecked
          // and locked, which also makes btnGenerate_Click skip them.
          chkBTBHistogram.Checked = false;
          chkBTBHistogram.Enabled = false;

          chkBarGroupStats.Checked = false;
          chkBarGroupStats.Enabled = false;
        }
        else if (_recordingList[0].RecordingType != eRecordingType.DIMENSION)
        {
          // Any type other than MASS or DIMENSION stops loading; the message carries the type's
          // int value and the recording's ToString.
          throw new ApplicationException(string.Format("Unknown Recording Type '{0}' for recording '{1}'.", (int)_recordingList[0].RecordingType, _recordingList[0].ToString()));
        }
      }

      // Report Text Parameters
      chkIncludeHeading.Checked = Properties.Settings.Default.ReportHeadingChecked;
      chkIncludeSubheading1.Checked = Properties.Settings.Default.ReportSubheading1Checked;
      chkIncludeSubheading2.Checked = Properties.Settings.Default.ReportSubheading2Checked;
      txtReportTitle.Text = Properties.Settings.Default.ReportHeading;
      txtSubheading1.Text = Properties.Settings.Default.ReportSubheading1;
      txtSubheading2.Text = Properties.Settings.Default.ReportSubheading2;
      chkIncludeComments.Checked = Properties.Settings.Default.ReportIncludeCommentsAndNotesChecked;


      // What to do after creating the report
      rdoOpen.Checked = Properties.Settings.Default.AfterReportGeneration == (int)AfterGenerationAction.Open;
      // If the stored value is neither 0 nor 1, both radio buttons stay unchecked and nothing is
      // launched after generation.
      rdoShowInFolder.Checked = Properties.Settings.Default.AfterReportGeneration == (int)AfterGenerationAction.ShowInFolder;
    }


    /// <summary>
    /// Close the form
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnClose_Click(object sender, EventArgs e)
    {
      // The designer gives this button DialogResult.Cancel, and that result is applied before the
      // Click handler runs; assigning OK here means the caller sees OK when the form closes this
      // way.
      DialogResult = DialogResult.OK;
      Close();
    }


    /// <summary>
    /// Resize the specified image to the size specified
    /// </summary>
    /// <param name="image">Image to resize</param>
    /// <param name="width">Desired width</param>
    /// <param name="height">Desired height</param>
    /// <returns>Resized image</returns>
    private Bitmap ResizeImage(Image image, int width, int height)
    {
      // The whole source image is drawn into this rectangle, so it is stretched to width by height
      // without keeping its own aspect ratio; GetChartImage passes a matching ratio.
      var destRect = new Rectangle(0, 0, width, height);
      var destImage = new Bitmap(width, height);

      // Copying the source DPI gives the new bitmap the same resolution as the chart image it
      // replaces.
      destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

      using (var graphics = Graphics.FromImage(destImage))
      {
        // SourceCopy overwrites destination pixels instead of blending with them, and the
        // high-quality modes give bicubic resampling when the chart is scaled.
        graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
        graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
        graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

        using (var wrapMode = new System.Drawing.Imaging.ImageAttributes())
        {
          // TileFlipXY mirrors the image beyond its edges while sampling, which keeps a faint
          // border from bleeding into the outer pixels.
          wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
          graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
        }
      }

      // The caller owns the returned bitmap; the source image is not disposed here.
      return destImage;
    }


    /// <summary>
    /// Delegate function to show status messages - since the chart isn't visible, we don't need to show them 
    /// </summary>
    /// <param name="message"></param>
    private void DisplayStatusMessage(string message)
    {
    }


    /// <summary>
    /// Return a bitmap of the specified chart
    /// </summary>
    /// <param name="plot"></param>
    /// <returns></returns>
    Bitmap GetChartImage(PlotBase plot, frmReportGeneratorChart chartForm)
    {
      // The cast to double avoids integer division: a chart view 1200 wide and 800 high gives 1.5,
      // not 1.
      double ratio = (double)chartForm.ChartView.Width / chartForm.ChartView.Height;

      Bitmap image;
      // Example: with ReportChartImageHeight 600 and a ratio of 1.5, the width is 900 and the
      // bitmap comes out 900 by 600; the int casts below drop any fraction.
      double height = Properties.Settings.Default.ReportChartImageHeight;
      double width = ratio * height;

      // The plot renders its own bitmap from the chart view, which ResizeImage then resamples to
      // the height from the settings.
      image = (Bitmap)plot.GetChartImage();

      // Compress the image to get it to the right size - using the Settings image size in pixels
      return ResizeImage(image, (int)width, (int)height);
    }


    /// <summary>
    /// Generate the report
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnGenerate_Click(object sender, EventArgs e)
    {
      // With true, the chart form is kept open after the images are captured; with false it is
      // closed once every page image has been taken.
      bool displayCharts = false;
      // Declared outside the try so the catch can dispose a chart form left open by a failure.
      frmReportGeneratorChart chartForm = null;

      try
      {
        // ValidateSettings shows its own message box on failure, so a false result just ends the
        // click with nothing saved or generated.
        if (ValidateSettings())
        {
          Cursor.Current = Cursors.WaitCursor;

          // Strictly speaking - this function shouldn't update the settings -- but we probably want the user's settings
          // to be saved anyway - so they don't have to re-enter ...
          SaveSettings();

          // Construct full file path for report file
          string reportFilePath = GenerateFilename(txtFolderName.Text);

          //
          // Create the parameter structure so we can pass it to the Report Generator
          //    with all the report parameters that it will need
          //
          ReportGenerator.ReportParameters reportSettings = new ReportGenerator.ReportParameters();

          reportSettings.TemplateFilePath = txtTemplateName.Text;
          reportSettings.OutputFileFullPath = reportFilePath;
          // Unchecked headings are passed as empty strings rather than left out.
          reportSettings.ReportHeading = chkIncludeHeading.Checked ? txtReportTitle.Text : "";
          reportSettings.ReportSubheading1 = chkIncludeSubheading1.Checked ? txtSubheading1.Text : "";
          reportSettings.ReportSubheading2 = chkIncludeSubheading2.Checked ? txtSubheading2.Text : "";
          reportSettings.IncludeRecordingCommentsAndNotes = chkIncludeComments.Checked;
          // The database name from the main form's connection goes to the generator along with the
          // texts.
          reportSettings.DatabaseFileName = _frmMain.LINQContext.Connection.Database;

          //
          // Add the included report pages with their computed chart images
          //
          if (chkSummary.Checked)
          {
            // The summary page has no chart, so its entry carries a null image.
            reportSettings.PagesToInclude.Add(ReportGenerator.ReportPages.Summary, null);
          }

          //
          // Create the chart form image - we will then resize it for each chart we include below
          //
          chartForm = new frmReportGeneratorChart();
          // displayCharts sets the starting Visible state. Show is then called so the form and its
          // ChartView exist with a real size before any plot draws into them.
          chartForm.Visible = displayCharts;
          chartForm.Show();
          
          if (chkBarShapePlot.Checked)
          {
            var shapePlot = new ShapePlot(_frmMain.LINQContext, chartForm.ChartView, DisplayStatusMessage);
            // Shape and histogram plots use the maximized window. GetChartImage reads the ratio
            // from ChartView afterwards, so the window state must be set before capture.
            chartForm.WindowState = FormWindowState.Maximized;

            shapePlot.ShowChartTitle = false;
            // Axis and legend fonts are bold and use the report-specific sizes from the settings,
            // and chart titles are turned off for the document.
            shapePlot.AxisFont = new Font("Microsoft Sans Serif", Properties.Settings.Default.ReportChartAxisFontSize, FontStyle.Bold);
            shapePlot.LegendFont = new Font("Microsoft Sans Serif", Properties.Settings.Default.ReportChartLegendFontSize, FontStyle.Bold);
            // Redraw runs after the options and the window size are set, and before GetChartImage
            // captures the result.
            shapePlot.Redraw(_recordingList);

            Image image = GetChartImage(shapePlot, chartForm);
            reportSettings.PagesToInclude.Add(ReportGenerator.ReportPages.ShapePlot, image);
          }

          if (chkBTBHistogram.Checked)
          {
            var barHistogram = new BarHistogramPlot(_frmMain.LINQContext, chartForm.ChartView, DisplayStatusMessage);
            chartForm.WindowState = FormWindowState.Maximized;

            barHistogram.ShowChartTitle = false;
            barHistogram.AxisFont = new Font("Microsoft Sans Serif", Properties.Settings.Default.ReportChartAxisFontSize, FontStyle.Bold);
            barHistogram.LegendFont = new Font("Microsoft Sans Serif", Properties.Settings.Default.ReportChartLegendFontSize, FontStyle.Bold);
            barHistogram.Redraw(_recordingList);

            Image image = GetChartImage(barHistogram, chartForm);
            reportSettings.PagesToInclude.Add(ReportGenerator.ReportPages.BarHistogramPlot, image);
          }

          if (chkRadialPlot.Checked)
          {
            var radialPlot = new RadialPlotMAS(_frmMain.LINQContext, chartForm.ChartView, DisplayStatusMessage);
            // The radial plot gets a square window so its circle is not stretched; the ratio in
            // GetChartImage then comes out near 1.
            ResizeToCircle(chartForm);

            radialPlot.ShowChartTitle = false;
            radialPlot.AxisFont = new Font("Microsoft Sans Serif", Properties.Settings.Default.ReportChartAxisFontSize, FontStyle.Bold);
            radialPlot.LegendFont = new Font("Microsoft Sans Serif", Properties.Settings.Default.ReportChartLegendFontSize, FontStyle.Bold);
            radialPlot.Redraw(_recordingList);

            Image image = GetChartImage(radialPlot, chartForm);
            reportSettings.PagesToInclude.Add(ReportGenerator.ReportPages.RadialPlot, image);
          }

          if (chkBarGroupStats.Checked)
          {
            var barGroup = new BarGroupStatsPlot(_frmMain.LINQContext, chartForm.ChartView, DisplayStatusMessage);
            // Bar group stats also use the square window. Because ResizeToCircle leaves the form
            // at normal size, any later plot that needs the full width must maximize it again.
            ResizeToCircle(chartForm);

            barGroup.ShowChartTitle = false;
            barGroup.AxisFont = new Font("Microsoft Sans Serif", Properties.Settings.Default.ReportChartAxisFontSize, FontStyle.Bold);
            barGroup.LegendFont = new Font("Microsoft Sans Serif", Properties.Settings.Default.ReportChartLegendFontSize, FontStyle.Bold);
            barGroup.Redraw(_recordingList);

            Image image = GetChartImage(barGroup, chartForm);
            reportSettings.PagesToInclude.Add(ReportGenerator.ReportPages.BarGroupStatsPlot, image);
          }

          // Closing only after all pages are captured lets every plot reuse the same chart form
          // and ChartView.
          if (! displayCharts)
            chartForm.Close();


          //
          // Generate the report
          //
          ReportGenerator.GenerateReport(_frmMain.LINQContext, _recordingList, reportSettings);


          //
          // Save report file name so we can open it again if the user wants to
          //
          txtOutputFilename.Text = reportFilePath;


          //
          // What to do with the report after generating it?
          //
          if (rdoOpen.Checked)
          {
            System.Diagnostics.ProcessStartInfo pinfo = new System.Diagnostics.ProcessStartInfo();
            pinfo.FileName = "WINWORD.EXE";
            // The generated name always has a space between date and time, so the path is quoted
            // to reach Word as one argument.
            pinfo.Arguments = "\"" + txtOutputFilename.Text + "\"";
            System.Diagnostics.Process.Start(pinfo);
          }

          // The two checks are independent; if LoadSettings left both radio buttons off, nothing
          // is launched.
          if (rdoShowInFolder.Checked)
          {
            System.Diagnostics.ProcessStartInfo pinfo = new System.Diagnostics.ProcessStartInfo();
            pinfo.FileName = "EXPLORER.EXE";
            // Explorer gets the folder rather than the file, also quoted in case it contains
            // spaces.
            pinfo.Arguments = "\"" + txtFolderName.Text + "\"";
            System.Diagnostics.Process.Start(pinfo);
          }
        }
      }
      catch (Exception formException)
      {
        // Failures from SaveSettings, a plot or GenerateReport all land here. The cursor is
        // restored before the message box so it does not stay busy while the error is shown.
        Cursor.Current = Cursors.Default;
        // A chart that failed leaves the chart form open, so it is disposed here.
        if (chartForm != null)
          chartForm.Dispose();

        MessageBox.Show("Report generation failed:\r\n" + formException.Message, "An Error Occurred", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        // Also resets the cursor on success and when validation fails.
        Cursor.Current = Cursors.Default;
      }
    }


    /// <summary>
    /// Turn on a circular chart view, and resize the window accordingly
    /// </summary>
    /// <param name="chartForm"></param>
    public void ResizeToCircle(frmReportGeneratorChart chartForm)
    {
      // Maximize the window first so that we can read the available size
      chartForm.WindowState = FormWindowState.Maximized;

      // Get the size dimensions of the width - which should be close to the height, in maximized mode 
      Size maxedSize = chartForm.Size;

      // Unmaximize the window size 
      // When it maximizes the form - windows forms becomes smart about scaling our form so 
      // it wants to keep the proportions the same - we override that by "Normalizing" the window again
      // prior to changing the size
      chartForm.WindowState = FormWindowState.Normal;

      // Get the size of the width - which we use for the height 
      chartForm.Height = maxedSize.Height;
      // Both sides take the maximized height, making the window a square as large as the screen
      // allows vertically; a maximized size of 1936 by 1056 gives 1056 by 1056.
      chartForm.Width = maxedSize.Height;

      // Needed to set the form back into a state that when we regenerate the chart,
      // the window shows up with the updated size and not the previous size
      chartForm.Invalidate();
    }


    /// <summary>
    /// Validate all the settings prior to images contruction / report generation
    /// </summary>
    /// <returns></returns>
    bool ValidateSettings()
    {
      // Every check runs and appends its own line, so the user sees all problems in one box
      // instead of one at a time.
      bool settingsAreGood = true;
      string errorMessage = "";

      // Validate that something was selected
      if (_recordingList.Count == 0)
      {
        errorMessage += "\r\nNo Recordings are selected.";
        settingsAreGood = false;
      }

      // Validate template file name
      if (!string.IsNullOrEmpty(txtTemplateName.Text))
      {
        // An empty template path is allowed and passed on unchanged; only a named template must
        // exist.
        if (!File.Exists(txtTemplateName.Text))
        {
          errorMessage += "\r\nReport Template File '" + txtTemplateName.Text + "' does not exist.";
          settingsAreGood = false;
        }
      }

      // Validate report output folder
      if (string.IsNullOrEmpty(txtFolderName.Text))
      {
        errorMessage += "\r\nPlease select an Output Folder.";
        settingsAreGood = false;
      }
      else if (!Directory.Exists(txtFolderName.Text))
      {
        // Validation may create the folder itself after asking. A creation error is reported with
        // the other problems instead of being thrown.
        if (MessageBox.Show("Output Folder '" + txtFolderName.Text + "' does not exist.\r\nDo you want to create it?", "Output Folder Not Found", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
          try
          {
            Directory.CreateDirectory(txtFolderName.Text);
          }
          catch (Exception ioException)
          {
            errorMessage += "\r\nUnable to create Output Folder '" + txtFolderName.Text + "':\r\n" + ioException.Message;
            settingsAreGood = false;
          }
        }
        else
        {
          errorMessage += "\r\nOutput Folder '" + txtFolderName.Text + "' does not exist.";
          settingsAreGood = false;
        }
      }

      // Current report template (generator) will eveutally fail if they select nothing 
      // so block the user from generating those reports
      if (!chkBTBHistogram.Checked && !chkBarGroupStats.Checked && !chkBarShapePlot.Checked && !chkRadialPlot.Checked && !chkSummary.Checked)
      {
        errorMessage += "\r\nYou must select at least one Report Page to include";
        settingsAreGood = false;
      }

      // Display any error messages
      if (!settingsAreGood)
      {
        // Each message starts with a line break, so they appear one per line under this heading.
        MessageBox.Show("Some settings are invalid:" + errorMessage, "Unable To Generate Report", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      return settingsAreGood;
    }


    /// <summary>
    /// Save the UI settings
    /// </summary>
    void SaveSettings()
    {
      // Report File Parameters
      Properties.Settings.Default.ReportTemplatePath = txtTemplateName.Text;
      Properties.Settings.Default.ReportOutputPath = txtFolderName.Text;

      //
      // Save the report sections we wish to draw
      //
      Properties.Settings.Default.ReportSectionSummaryChecked = chkSummary.Checked;
      Properties.Settings.Default.ReportSectionShapePlotChecked = chkBarShapePlot.Checked;
      Properties.Settings.Default.ReportSectionRadialPlotChecked = chkRadialPlot.Checked;
      // Indexes the first recording, which relies on ValidateSettings having rejected an empty
      // list. For MASS, the histogram and bar group flags keep their stored values, since
      // LoadSettings forced those boxes off.
      if (_recordingList[0].RecordingType != eRecordingType.MASS)
      {
        if (_recordingList[0].RecordingType == eRecordingType.DIMENSION)
        {
          Properties.Settings.Default.ReportSectionHistogramPlotChecked = chkBTBHistogram.Checked;
          Properties.Settings.Default.ReportSectionBarGroupStatsPlotChecked = chkBarGroupStats.Checked;
        }
        else
        {
          // SaveSettings runs inside the try in btnGenerate_Click, so this exception reaches the
          // user as a report failure message.
          throw new ApplicationException(string.Format("Unknown Recording Type '{0}' for recording '{1}'.", (int)_recordingList[0].RecordingType, _recordingList[0].ToString()));
        }
      }


      //
      // Save all the report text - only if the user isn't worried about the headings being modified preserving the defaults
      //
      if (chkSaveHeadings.Checked)
      {
        // Heading texts and include flags are written only when the save box is ticked; otherwise
        // the earlier stored headings stay in place for next time.
        Properties.Settings.Default.ReportHeadingChecked = chkIncludeHeading.Checked;
        Properties.Settings.Default.ReportSubheading1Checked = chkIncludeSubheading1.Checked;
        Properties.Settings.Default.ReportSubheading2Checked = chkIncludeSubheading2.Checked;
        Properties.Settings.Default.ReportHeading = txtReportTitle.Text;
        Properties.Settings.Default.ReportSubheading1 = txtSubheading1.Text;
        Properties.Settings.Default.ReportSubheading2 = txtSubheading2.Text;
        Properties.Settings.Default.ReportIncludeCommentsAndNotesChecked = chkIncludeComments.Checked;
      }

      //
      // Report Generation Settings
      //
      if (rdoOpen.Checked)
      {
        // With neither radio button checked, the stored action is left unchanged.
        Properties.Settings.Default.AfterReportGeneration = (int)AfterGenerationAction.Open;
      }
      else if (rdoShowInFolder.Checked)
      {
        Properties.Settings.Default.AfterReportGeneration = (int)AfterGenerationAction.ShowInFolder;
      }

      //
      // Save all settings
      //
      Properties.Settings.Default.Save();
    }


    /// <summary>
    /// Display a folder browser dialog to select an output folder
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnReportGeneratorFolderBrowse_Click(object sender, EventArgs e)
    {
      // ShowNewFolderButton lets the user create the output folder from the dialog; cancelling
      // leaves the text box as it was.
      FolderBrowserDialog folderDlg = new FolderBrowserDialog();
      folderDlg.ShowNewFolderButton = true;
      DialogResult result = folderDlg.ShowDialog();

      if (result == DialogResult.OK)
      {
        txtFolderName.Text = folderDlg.SelectedPath;
      }
    }


    /// <summary>
    /// Display a file dialog to select a report template
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnReportGeneratorTemplateBrowse_Click(object sender, EventArgs e)
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      // The template dialog starts in the stored report output folder, falling back to the drive
      // root when none is stored.
      openFileDialog.InitialDirectory = string.IsNullOrEmpty(Properties.Settings.Default.ReportOutputPath) ? @"c:\" : Properties.Settings.Default.ReportOutputPath;
      openFileDialog.Filter = "Microsoft Word Template Files (*.dotx)|*.dotx|All files (*.*)|*.*";
      openFileDialog.FilterIndex = 1;
      openFileDialog.RestoreDirectory = true;
      openFileDialog.Title = "Select file(s) to import";
      openFileDialog.Multiselect = false;

      if (openFileDialog.ShowDialog() != DialogResult.OK)
        return;

      // With Multiselect off, FileNames holds at most one entry, and only the first is used.
      if (openFileDialog.FileNames.Count<string>() == 0)
      {
        MessageBox.Show("No files selected.");
        return;
      }

      FileInfo f = new FileInfo(openFileDialog.FileNames[0]);
      // FileInfo turns the chosen name into a full path.
      txtTemplateName.Text = f.FullName;
    }


    /// <summary>
    /// Open the generated report
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnOpenReport_Click(object sender, EventArgs e)
    {
      // Holds the path from the last successful generation in this form; it stays empty until
      // then, and the button does nothing.
      string fileName = txtOutputFilename.Text;

      if (! string.IsNullOrEmpty(fileName))
      {
        // Unlike the Open option, this hands the path straight to Process.Start instead of naming
        // Word.
        System.Diagnostics.Process.Start(fileName);
      }
    }


    /// <summary>
    /// Create a time-stamped report file path in the output folder
    /// </summary>
    /// <returns></returns>
    string GenerateFilename(string outputFolder)
    {
      // The format gives the year, the full month name and the day, then hours, minutes and
      // seconds. Colons are not allowed in Windows file names, so they become hyphens. Two reports
      // made in the same second map to the same path.
      string fileName = System.DateTime.Now.ToString("yyyy-MMMM-dd HH:mm:ss");
      fileName = fileName.Replace(":", "-");
      fileName += ".docx";

      // Path.Combine inserts the separator between the folder and the name.
      fileName = Path.Combine(outputFolder, fileName);

      return fileName;
    }


    #region Windows Form Designer generated code

    /// <summary>
    /// Designer container for components, released in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private Button btnGenerate;
    private Button btnClose;
    private Label label2;
    private TextBox txtFolderName;
    private Button btnReportGeneratorFolderBrowse;
    private GroupBox grpWhatToReport;
    private CheckBox chkRadialPlot;
    private CheckBox chkBarShapePlot;
    private CheckBox chkSummary;
    private GroupBox grpReportText;
    private CheckBox chkSaveHeadings;
    private CheckBox chkIncludeSubheading2;
    private Label lblSubheading2;
    private TextBox txtSubheading2;
    private CheckBox chkIncludeSubheading1;
    private CheckBox chkIncludeHeading;
    private Label lblSubheading1;
    private TextBox txtSubheading1;
    private Label lblReportTitle;
    private TextBox txtReportTitle;
    private GroupBox groupBox1;
    private Button btnReportGeneratorTemplateBrowse;
    private Label label1;
    private TextBox txtTemplateName;
    private CheckBox chkIncludeComments;
    private CheckBox chkBTBHistogram;
    private CheckBox chkBarGroupStats;
    private RadioButton rdoShowInFolder;
    private RadioButton rdoOpen;
    private Label label3;
    private TextBox txtOutputFilename;
    private Button btnOpenReport;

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

    /// <summary>
    /// Designer layout code. The Checked defaults and the heading text set here are overwritten by
    /// LoadSettings when the form loads.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmReportGenerator));
      this.btnGenerate = new System.Windows.Forms.Button();
      this.btnClose = new System.Windows.Forms.Button();
      this.label2 = new System.Windows.Forms.Label();
      this.txtFolderName = new System.Windows.Forms.TextBox();
      this.btnReportGeneratorFolderBrowse = new System.Windows.Forms.Button();
      this.grpWhatToReport = new System.Windows.Forms.GroupBox();
      this.chkBarGroupStats = new System.Windows.Forms.CheckBox();
      this.chkBTBHistogram = new System.Windows.Forms.CheckBox();
      this.chkRadialPlot = new System.Windows.Forms.CheckBox();
      this.chkBarShapePlot = new System.Windows.Forms.CheckBox();
      this.chkSummary = new System.Windows.Forms.CheckBox();
      this.grpReportText = new System.Windows.Forms.GroupBox();
      this.chkIncludeComments = new System.Windows.Forms.CheckBox();
      this.chkSaveHeadings = new System.Windows.Forms.CheckBox();
      this.chkIncludeSubheading2 = new System.Windows.Forms.CheckBox();
      this.lblSubheading2 = new System.Windows.Forms.Label();
      this.txtSubheading2 = new System.Windows.Forms.TextBox();
      this.chkIncludeSubheading1 = new System.Windows.Forms.CheckBox();
      this.chkIncludeHeading = new System.Windows.Forms.CheckBox();
      this.lblSubheading1 = new System.Windows.Forms.Label();
      this.txtSubheading1 = new System.Windows.Forms.TextBox();
      this.lblReportTitle = new System.Windows.Forms.Label();
      this.txtReportTitle = new System.Windows.Forms.TextBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.btnOpenReport = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.txtOutputFilename = new System.Windows.Forms.TextBox();
      this.rdoShowInFolder = new System.Windows.Forms.RadioButton();
      this.rdoOpen = new System.Windows.Forms.RadioButton();
      this.btnReportGeneratorTemplateBrowse = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.txtTemplateName = new System.Windows.Forms.TextBox();
      this.grpWhatToReport.SuspendLayout();
      this.grpReportText.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnGenerate
      // 
      this.btnGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnGenerate.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnGenerate.Location = new System.Drawing.Point(206, 525);
      this.btnGenerate.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btnGenerate.Name = "btnGenerate";
      this.btnGenerate.Size = new System.Drawing.Size(150, 48);
      this.btnGenerate.TabIndex = 9;
      this.btnGenerate.Text = "Generate";
      this.btnGenerate.UseVisualStyleBackColor = true;
      this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
      // 
      // btnClose
      // 
      this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnClose.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnClose.Location = new System.Drawing.Point(364, 525);
      this.btnClose.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new System.Drawing.Size(150, 48);
      this.btnClose.TabIndex = 10;
      this.btnClose.Text = "Close";
      this.btnClose.UseVisualStyleBackColor = true;
      this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label2.Location = new System.Drawing.Point(10, 61);
      this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(107, 21);
      this.label2.TabIndex = 3;
      this.label2.Text = "Output Folder";
      this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtFolderName
      // 
      this.txtFolderName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.txtFolderName.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.txtFolderName.Location = new System.Drawing.Point(118, 58);
      this.txtFolderName.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
      this.txtFolderName.Name = "txtFolderName";
      this.txtFolderName.Size = new System.Drawing.Size(355, 29);
      this.txtFolderName.TabIndex = 4;
      // 
      // btnReportGeneratorFolderBrowse
      // 
      this.btnReportGeneratorFolderBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnReportGeneratorFolderBrowse.Location = new System.Drawing.Point(483, 58);
      this.btnReportGeneratorFolderBrowse.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btnReportGeneratorFolderBrowse.Name = "btnReportGeneratorFolderBrowse";
      this.btnReportGeneratorFolderBrowse.Size = new System.Drawing.Size(30, 30);
      this.btnReportGeneratorFolderBrowse.TabIndex = 5;
      this.btnReportGeneratorFolderBrowse.Text = "...";
      this.btnReportGeneratorFolderBrowse.UseVisualStyleBackColor = true;
      this.btnReportGeneratorFolderBrowse.Click += new System.EventHandler(this.btnReportGeneratorFolderBrowse_Click);
      // 
      // grpWhatToReport
      // 
      this.grpWhatToReport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.grpWhatToReport.Controls.Add(this.chkBarGroupStats);
      this.grpWhatToReport.Controls.Add(this.chkBTBHistogram);
      this.grpWhatToReport.Controls.Add(this.chkRadialPlot);
      this.grpWhatToReport.Controls.Add(this.chkBarShapePlot);
      this.grpWhatToReport.Controls.Add(this.chkSummary);
      this.grpWhatToReport.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.grpWhatToReport.Location = new System.Drawing.Point(14, 103);
      this.grpWhatToReport.Name = "grpWhatToReport";
      this.grpWhatToReport.Size = new System.Drawing.Size(500, 98);
      this.grpWhatToReport.TabIndex = 6;
      this.grpWhatToReport.TabStop = false;
      this.grpWhatToReport.Text = "Report Pages To Include";
      // 
      // chkBarGroupStats
      // 
      this.chkBarGroupStats.AutoSize = true;
      this.chkBarGroupStats.Checked = true;
      this.chkBarGroupStats.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkBarGroupStats.Location = new System.Drawing.Point(188, 59);
      this.chkBarGroupStats.Name = "chkBarGroupStats";
      this.chkBarGroupStats.Size = new System.Drawing.Size(137, 25);
      this.chkBarGroupStats.TabIndex = 4;
      this.chkBarGroupStats.Text = "Bar Group Stats";
      this.chkBarGroupStats.UseVisualStyleBackColor = true;
      // 
      // chkBTBHistogram
      // 
      this.chkBTBHistogram.AutoSize = true;
      this.chkBTBHistogram.Checked = true;
      this.chkBTBHistogram.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkBTBHistogram.Location = new System.Drawing.Point(350, 28);
      this.chkBTBHistogram.Name = "chkBTBHistogram";
      this.chkBTBHistogram.Size = new System.Drawing.Size(131, 25);
      this.chkBTBHistogram.TabIndex = 2;
      this.chkBTBHistogram.Text = "BTB Histogram";
      this.chkBTBHistogram.UseVisualStyleBackColor = true;
      // 
      // chkRadialPlot
      // 
      this.chkRadialPlot.AutoSize = true;
      this.chkRadialPlot.Checked = true;
      this.chkRadialPlot.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkRadialPlot.Location = new System.Drawing.Point(15, 59);
      this.chkRadialPlot.Name = "chkRadialPlot";
      this.chkRadialPlot.Size = new System.Drawing.Size(103, 25);
      this.chkRadialPlot.TabIndex = 3;
      this.chkRadialPlot.Text = "Radial Plot";
      this.chkRadialPlot.UseVisualStyleBackColor = true;
      // 
      // chkBarShapePlot
      // 
      this.chkBarShapePlot.AutoSize = true;
      this.chkBarShapePlot.Checked = true;
      this.chkBarShapePlot.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkBarShapePlot.Location = new System.Drawing.Point(188, 28);
      this.chkBarShapePlot.Name = "chkBarShapePlot";
      this.chkBarShapePlot.Size = new System.Drawing.Size(132, 25);
      this.chkBarShapePlot.TabIndex = 1;
      this.chkBarShapePlot.Text = "Bar/Shape Plot";
      this.chkBarShapePlot.UseVisualStyleBackColor = true;
      // 
      // chkSummary
      // 
      this.chkSummary.AutoSize = true;
      this.chkSummary.Checked = true;
      this.chkSummary.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkSummary.Location = new System.Drawing.Point(15, 28);
      this.chkSummary.Name = "chkSummary";
      this.chkSummary.Size = new System.Drawing.Size(172, 25);
      this.chkSummary.TabIndex = 0;
      this.chkSummary.Text = "Recording Summary";
      this.chkSummary.UseVisualStyleBackColor = true;
      // 
      // grpReportText
      // 
      this.grpReportText.Controls.Add(this.chkIncludeComments);
      this.grpReportText.Controls.Add(this.chkSaveHeadings);
      this.grpReportText.Controls.Add(this.chkIncludeSubheading2);
      this.grpReportText.Controls.Add(this.lblSubheading2);
      this.grpReportText.Controls.Add(this.txtSubheading2);
      this.grpReportText.Controls.Add(this.chkIncludeSubheading1);
      this.grpReportText.Controls.Add(this.chkIncludeHeading);
      this.grpReportText.Controls.Add(this.lblSubheading1);
      this.grpReportText.Controls.Add(this.txtSubheading1);
      this.grpReportText.Controls.Add(this.lblReportTitle);
      this.grpReportText.Controls.Add(this.txtReportTitle);
      this.grpReportText.Location = new System.Drawing.Point(14, 207);
      this.grpReportText.Name = "grpReportText";
      this.grpReportText.Size = new System.Drawing.Size(498, 198);
      this.grpReportText.TabIndex = 7;
      this.grpReportText.TabStop = false;
      this.grpReportText.Text = "Report Text";
      // 
      // chkIncludeComments
      // 
      this.chkIncludeComments.AutoSize = true;
      this.chkIncludeComments.Location = new System.Drawing.Point(13, 132);
      this.chkIncludeComments.Name = "chkIncludeComments";
      this.chkIncludeComments.Size = new System.Drawing.Size(296, 25);
      this.chkIncludeComments.TabIndex = 9;
      this.chkIncludeComments.Text = "Include Recording Comments && Notes";
      this.chkIncludeComments.UseVisualStyleBackColor = true;
      // 
      // chkSaveHeadings
      // 
      this.chkSaveHeadings.AutoSize = true;
      this.chkSaveHeadings.Checked = true;
      this.chkSaveHeadings.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkSaveHeadings.Location = new System.Drawing.Point(236, 163);
      this.chkSaveHeadings.Name = "chkSaveHeadings";
      this.chkSaveHeadings.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
      this.chkSaveHeadings.Size = new System.Drawing.Size(253, 25);
      this.chkSaveHeadings.TabIndex = 10;
      this.chkSaveHeadings.Text = "Save these settings for next time";
      this.chkSaveHeadings.UseVisualStyleBackColor = true;
      // 
      // chkIncludeSubheading2
      // 
      this.chkIncludeSubheading2.AutoSize = true;
      this.chkIncludeSubheading2.Location = new System.Drawing.Point(13, 99);
      this.chkIncludeSubheading2.Name = "chkIncludeSubheading2";
      this.chkIncludeSubheading2.Size = new System.Drawing.Size(15, 14);
      this.chkIncludeSubheading2.TabIndex = 6;
      this.chkIncludeSubheading2.UseVisualStyleBackColor = true;
      // 
      // lblSubheading2
      // 
      this.lblSubheading2.AutoSize = true;
      this.lblSubheading2.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblSubheading2.Location = new System.Drawing.Point(29, 95);
      this.lblSubheading2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.lblSubheading2.Name = "lblSubheading2";
      this.lblSubheading2.Size = new System.Drawing.Size(106, 21);
      this.lblSubheading2.TabIndex = 7;
      this.lblSubheading2.Text = "Subheading 2";
      this.lblSubheading2.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtSubheading2
      // 
      this.txtSubheading2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSubheading2.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.txtSubheading2.Location = new System.Drawing.Point(147, 92);
      this.txtSubheading2.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
      this.txtSubheading2.Name = "txtSubheading2";
      this.txtSubheading2.Size = new System.Drawing.Size(342, 29);
      this.txtSubheading2.TabIndex = 8;
      // 
      // chkIncludeSubheading1
      // 
      this.chkIncludeSubheading1.AutoSize = true;
      this.chkIncludeSubheading1.Location = new System.Drawing.Point(13, 64);
      this.chkIncludeSubheading1.Name = "chkIncludeSubheading1";
      this.chkIncludeSubheading1.Size = new System.Drawing.Size(15, 14);
      this.chkIncludeSubheading1.TabIndex = 3;
      this.chkIncludeSubheading1.UseVisualStyleBackColor = true;
      // 
      // chkIncludeHeading
      // 
      this.chkIncludeHeading.AutoSize = true;
      this.chkIncludeHeading.Checked = true;
      this.chkIncludeHeading.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkIncludeHeading.Location = new System.Drawing.Point(13, 29);
      this.chkIncludeHeading.Name = "chkIncludeHeading";
      this.chkIncludeHeading.Size = new System.Drawing.Size(15, 14);
      this.chkIncludeHeading.TabIndex = 0;
      this.chkIncludeHeading.UseVisualStyleBackColor = true;
      // 
      // lblSubheading1
      // 
      this.lblSubheading1.AutoSize = true;
      this.lblSubheading1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblSubheading1.Location = new System.Drawing.Point(29, 60);
      this.lblSubheading1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.lblSubheading1.Name = "lblSubheading1";
      this.lblSubheading1.Size = new System.Drawing.Size(106, 21);
      this.lblSubheading1.TabIndex = 4;
      this.lblSubheading1.Text = "Subheading 1";
      this.lblSubheading1.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtSubheading1
      // 
      this.txtSubheading1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSubheading1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.txtSubheading1.Location = new System.Drawing.Point(147, 57);
      this.txtSubheading1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
      this.txtSubheading1.Name = "txtSubheading1";
      this.txtSubheading1.Size = new System.Drawing.Size(342, 29);
      this.txtSubheading1.TabIndex = 5;
      // 
      // lblReportTitle
      // 
      this.lblReportTitle.AutoSize = true;
      this.lblReportTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblReportTitle.Location = new System.Drawing.Point(29, 25);
      this.lblReportTitle.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.lblReportTitle.Name = "lblReportTitle";
      this.lblReportTitle.Size = new System.Drawing.Size(68, 21);
      this.lblReportTitle.TabIndex = 1;
      this.lblReportTitle.Text = "Heading";
      // 
      // txtReportTitle
      // 
      this.txtReportTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.txtReportTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.txtReportTitle.Location = new System.Drawing.Point(147, 22);
      this.txtReportTitle.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
      this.txtReportTitle.Name = "txtReportTitle";
      this.txtReportTitle.Size = new System.Drawing.Size(342, 29);
      this.txtReportTitle.TabIndex = 2;
      this.txtReportTitle.Text = "Measurement Report";
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.btnOpenReport);
      this.groupBox1.Controls.Add(this.label3);
      this.groupBox1.Controls.Add(this.txtOutputFilename);
      this.groupBox1.Controls.Add(this.rdoShowInFolder);
      this.groupBox1.Controls.Add(this.rdoOpen);
      this.groupBox1.Location = new System.Drawing.Point(14, 411);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(500, 106);
      this.groupBox1.TabIndex = 8;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "After Generation";
      // 
      // btnOpenReport
      // 
      this.btnOpenReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOpenReport.Location = new System.Drawing.Point(459, 64);
      this.btnOpenReport.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btnOpenReport.Name = "btnOpenReport";
      this.btnOpenReport.Size = new System.Drawing.Size(30, 30);
      this.btnOpenReport.TabIndex = 4;
      this.btnOpenReport.Text = "...";
      this.btnOpenReport.UseVisualStyleBackColor = true;
      this.btnOpenReport.Click += new System.EventHandler(this.btnOpenReport_Click);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label3.Location = new System.Drawing.Point(12, 67);
      this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(85, 21);
      this.label3.TabIndex = 2;
      this.label3.Text = "Report File";
      this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtOutputFilename
      // 
      this.txtOutputFilename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.txtOutputFilename.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.txtOutputFilename.Location = new System.Drawing.Point(104, 64);
      this.txtOutputFilename.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
      this.txtOutputFilename.Name = "txtOutputFilename";
      this.txtOutputFilename.ReadOnly = true;
      this.txtOutputFilename.Size = new System.Drawing.Size(345, 29);
      this.txtOutputFilename.TabIndex = 3;
      // 
      // rdoShowInFolder
      // 
      this.rdoShowInFolder.AutoSize = true;
      this.rdoShowInFolder.Location = new System.Drawing.Point(147, 28);
      this.rdoShowInFolder.Name = "rdoShowInFolder";
      this.rdoShowInFolder.Size = new System.Drawing.Size(132, 25);
      this.rdoShowInFolder.TabIndex = 1;
      this.rdoShowInFolder.TabStop = true;
      this.rdoShowInFolder.Text = "Show in Folder";
      this.rdoShowInFolder.UseVisualStyleBackColor = true;
      // 
      // rdoOpen
      // 
      this.rdoOpen.AutoSize = true;
      this.rdoOpen.Location = new System.Drawing.Point(15, 28);
      this.rdoOpen.Name = "rdoOpen";
      this.rdoOpen.Size = new System.Drawing.Size(117, 25);
      this.rdoOpen.TabIndex = 0;
      this.rdoOpen.TabStop = true;
      this.rdoOpen.Text = "Open Report";
      this.rdoOpen.UseVisualStyleBackColor = true;
      // 
      // btnReportGeneratorTemplateBrowse
      // 
      this.btnReportGeneratorTemplateBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnReportGeneratorTemplateBrowse.Location = new System.Drawing.Point(483, 18);
      this.btnReportGeneratorTemplateBrowse.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btnReportGeneratorTemplateBrowse.Name = "btnReportGeneratorTemplateBrowse";
      this.btnReportGeneratorTemplateBrowse.Size = new System.Drawing.Size(30, 30);
      this.btnReportGeneratorTemplateBrowse.TabIndex = 2;
      this.btnReportGeneratorTemplateBrowse.Text = "...";
      this.btnReportGeneratorTemplateBrowse.UseVisualStyleBackColor = true;
      this.btnReportGeneratorTemplateBrowse.Click += new System.EventHandler(this.btnReportGeneratorTemplateBrowse_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label1.Location = new System.Drawing.Point(10, 21);
      this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(72, 21);
      this.label1.TabIndex = 0;
      this.label1.Text = "Template";
      this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtTemplateName
      // 
      this.txtTemplateName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.txtTemplateName.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.txtTemplateName.Location = new System.Drawing.Point(118, 18);
      this.txtTemplateName.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
      this.txtTemplateName.Name = "txtTemplateName";
      this.txtTemplateName.Size = new System.Drawing.Size(355, 29);
      this.txtTemplateName.TabIndex = 1;
      // 
      // frmReportGenerator
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.CornflowerBlue;
      this.CancelButton = this.btnClose;
      this.ClientSize = new System.Drawing.Size(526, 587);
      this.Controls.Add(this.btnReportGeneratorTemplateBrowse);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.txtTemplateName);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.grpReportText);
      this.Controls.Add(this.grpWhatToReport);
      this.Controls.Add(this.btnReportGeneratorFolderBrowse);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.txtFolderName);
      this.Controls.Add(this.btnGenerate);
      this.Controls.Add(this.btnClose);
      this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmReportGenerator";
      this.Text = "Report Generator Options";
      this.Load += new System.EventHandler(this.frmReportGenerator_Load);
      this.grpWhatToReport.ResumeLayout(false);
      this.grpWhatToReport.PerformLayout();
      this.grpReportText.ResumeLayout(false);
      this.grpReportText.PerformLayout();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
