/*
 * Builds a landscape Word .docx report from a list of recordings and pre-rendered plot images
 * using the DocX library. GenerateReport creates the document and optionally applies a template.
 * It then sets the page layout, appends one section per requested page in a fixed order with page
 * breaks between sections, and saves. Every section starts with the title block from
 * InsertTitleBlock. The summary section builds a recordings-by-fields table, and each plot section
 * turns its System.Drawing image into a bitmap stream and centres it in a borderless one-cell
 * table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Ralnotec.Desktop.DAL.Compact;

using Xceed.Words.NET;
using Orientation = Xceed.Words.NET.Orientation;


namespace Ralnotec.Desktop
{
    /// <summary>
    /// This class is used to generate a Microsoft Word Dcoument (in .docx format) of the
    /// selected plots and recording details.
    /// </summary>
    public static class ReportGenerator
    {
        /// <summary>
        /// Values are powers of two, but they are used below as single dictionary keys; ContainsKey
        /// matches exact values, so a combined key such as Summary | ShapePlot would select neither
        /// section.
        /// </summary>
        [Flags]
        public enum ReportPages
        {
            Summary = 1,
            ShapePlot = 2,
            BarHistogramPlot = 4,
            ShapeData = 8,
            BarData = 16,
            RadialPlot = 32,
            BarGroupStatsPlot = 64
        }

        /// <summary>
        /// PagesToInclude both selects the sections and supplies their images. Plot sections read
        /// the image stored under their own key, which must be non-null. The Summary entry's image
        /// is never read, so any value works there.
        /// </summary>
        public class ReportParameters
        {
            /// <summary>
            /// Printed in the right column of the title block's second row; the generator does not
            /// open this file.
            /// </summary>
            public string DatabaseFileName;
            /// <summary>
            /// Optional; null or empty skips ApplyTemplate.
            /// </summary>
            public string TemplateFilePath;
            public string OutputFileFullPath;
            /// <summary>
            /// The heading and both subheadings fill the left column of every section's title
            /// block.
            /// </summary>
            public string ReportHeading;
            public string ReportSubheading1;
            public string ReportSubheading2;
            /// <summary>
            /// Adds the Recording Notes and Comments rows to the summary table.
            /// </summary>
            public bool IncludeRecordingCommentsAndNotes;
            public Dictionary<ReportPages,System.Drawing.Image> PagesToInclude = new Dictionary<ReportPages, System.Drawing.Image>();
        }

        /// <summary>
        /// These Formatting objects are shared static instances passed to every InsertText call, so
        /// changing a property alters all later reports in the process.
        /// </summary>
        private static Formatting formatTitle = new Formatting
        {
            Bold = true,
            Size = 20D,
            FontColor = System.Drawing.Color.Black
        };

        private static Formatting formatNormal = new Formatting
        {
            Size = 12D,
            FontColor = System.Drawing.Color.Black
        };

        private static Formatting formatTableHeading = new Formatting
        {
            Size = 12D,
            Bold = true,
            FontColor = System.Drawing.Color.Black
        };

        private static Formatting formatHeading1 = new Formatting
        {
            Bold = true,
            Size = 14D,
            FontColor = System.Drawing.Color.Black
        };

        private static Formatting formatFootnoteHeading = new Formatting
        {
            Bold = false,
            Italic = true,
            Size = 10D,
            FontColor = System.Drawing.Color.Black
        };

        /// <summary>
        /// Sets landscape layout and equal margins on all four sides. DocX margins are in points,
        /// so the inch setting is multiplied by 72: a setting of 0.75 gives 54 points.
        /// </summary>
        private static void InitialisePage(DocX document)
        {
            document.PageLayout.Orientation = Orientation.Landscape;
            document.DifferentOddAndEvenPages = false;
            document.MarginHeader = 0;
            document.MarginFooter = 0;
            document.MarginTop = (float)(Properties.Settings.Default.ReportDocumentMarginInches * (decimal)72.0);
            document.MarginLeft = (float)(Properties.Settings.Default.ReportDocumentMarginInches * (decimal)72.0);
            document.MarginRight = (float)(Properties.Settings.Default.ReportDocumentMarginInches * (decimal)72.0);
            document.MarginBottom = (float)(Properties.Settings.Default.ReportDocumentMarginInches * (decimal)72.0);
        }

        /// <summary>
        /// Generates a word document in docx format at the specified path.
        /// </summary>
        /// <param name="LINQContext"></param>
        /// <param name="recordingList"></param>
        /// <param name="parameters"></param>
        public static void GenerateReport(RalnotecCompact LINQContext, List<PlotRecording> recordingList, ReportParameters parameters)
        {
            // The document is built in memory and written to the output path by Save below; the
            // using block disposes it afterwards.
            using (DocX document = DocX.Create(parameters.OutputFileFullPath))
            {
                if (!string.IsNullOrEmpty(parameters.TemplateFilePath))
                {
                    document.ApplyTemplate(parameters.TemplateFilePath);
                }
                // Runs after ApplyTemplate, so these orientation and margin values are the ones
                // set last.
                InitialisePage(document);
                // Counts the sections already added. The post-increment test is false only for the
                // first included section, so a page break precedes each later one. With Summary
                // and RadialPlot selected, Summary sees 0 and gets no break, and RadialPlot sees 1
                // and gets one.
                int pageIndex = 0;
                // Sections follow this fixed order whatever the dictionary order; only the five
                // keys tested here produce output.
                if (parameters.PagesToInclude.ContainsKey(ReportPages.Summary))
                {
                    if (pageIndex++ > 0)
                    {
                        // The break follows an empty paragraph, so the next section's title block
                        // starts on a new page.
                        document.InsertParagraph().InsertPageBreakAfterSelf();                       
                    }
                    InsertRecordingSummarySection(document,recordingList,parameters);
                }
                if (parameters.PagesToInclude.ContainsKey(ReportPages.ShapePlot))
                {
                    if (pageIndex++ > 0)
                    {
                        document.InsertParagraph().InsertPageBreakAfterSelf();
                    }
                    InsertShapePlotSection(document,recordingList,parameters);
                }
                if (parameters.PagesToInclude.ContainsKey(ReportPages.BarHistogramPlot))
                {
                    if (pageIndex++ > 0)
                    {
                        document.InsertParagraph().InsertPageBreakAfterSelf();
                    }
                    InsertBarHistogramPlotSection(document,recordingList,parameters);
                }
                if (parameters.PagesToInclude.ContainsKey(ReportPages.RadialPlot))
                {
                    if (pageIndex++ > 0)
                    {
                        document.InsertParagraph().InsertPageBreakAfterSelf();
                    }
                    InsertRadialPlotSection(document, recordingList, parameters);
                }
                if (parameters.PagesToInclude.ContainsKey(ReportPages.BarGroupStatsPlot))
                {
                    if (pageIndex++ > 0)
                    {
                        document.InsertParagraph().InsertPageBreakAfterSelf();
                    }
                    InsertBarGroupStatsPlotSection(document, recordingList, parameters);
                }
                // If any section throws, control leaves the using block before this call.
                document.Save();
            }
        }

        /// <summary>
        /// Adds a borderless 3×2 table at the top of each section. The left column holds the report
        /// heading and the two subheadings. The right column holds the section heading, the
        /// database file name and the current date and time, all right-aligned. A horizontal rule
        /// paragraph then separates the block from the section body.
        /// </summary>
        private static void InsertTitleBlock(DocX document, string sectionHeading, ReportParameters parameters)
        {
            Table table = document.InsertTable(3, 2);
            table.Design = TableDesign.None;
            table.AutoFit = AutoFit.Window;
            table.Rows[0].Cells[0].Paragraphs[0].InsertText(parameters.ReportHeading,false,formatTitle);
            table.Rows[0].Cells[1].Paragraphs[0].InsertText(sectionHeading, false, formatTitle);
            table.Rows[0].Cells[1].Paragraphs[0].Alignment = Alignment.right;

            table.Rows[1].Cells[0].Paragraphs[0].InsertText(parameters.ReportSubheading1, false, formatHeading1);
            table.Rows[1].Cells[1].Paragraphs[0].InsertText(parameters.DatabaseFileName, false, formatFootnoteHeading);
            table.Rows[1].Cells[1].Paragraphs[0].Alignment = Alignment.right;
            table.Rows[2].Cells[0].Paragraphs[0].InsertText(parameters.ReportSubheading2, false, formatHeading1);
            // Generation time, not recording time, formatted with the current culture's short date
            // and time patterns.
            table.Rows[2].Cells[1].Paragraphs[0].InsertText(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString(), false, formatFootnoteHeading);
            table.Rows[2].Cells[1].Paragraphs[0].Alignment = Alignment.right;
            document.InsertParagraph().InsertHorizontalLine("single", 6, 1, "auto");
        }

        /// <summary>
        /// Encodes the image as BMP into a new memory stream for AddImage. Position is reset to 0
        /// because Save leaves it at the end, and a reader starting there would find no bytes.
        /// </summary>
        private static Stream ToStream(this System.Drawing.Image image)
        {
            var stream = new System.IO.MemoryStream();
            image.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Builds a transposed table with one column per recording and one row per field. Row 0
        /// holds recording names and column 0 holds field labels, leaving cell (0,0) empty. With 3
        /// recordings and notes excluded the table is 10 rows by 4 columns; with notes it is 12 by
        /// 4.
        /// </summary>
        private static void InsertRecordingSummarySection(DocX document, List<PlotRecording> recordingList, ReportParameters parameters)
        {
            InsertTitleBlock(document,"Recording Summary", parameters);
            document.InsertParagraph();
            
            // The order of these labels must match the order of the writes in the loop below,
            // since both advance one row at a time; a new label needs a matching write at the same
            // position.
            List<string> rows = new List<string>{"Folder","Machine","Type","Recorded","By","Distance","TIR","Max BTB","Mean BTB"};
            if (parameters.IncludeRecordingCommentsAndNotes)
            {
                rows.Add("Recording Notes");
                rows.Add("Comments");
            }
 
            // An empty recordingList still gives a table, holding only the label column.
            Table table = document.InsertTable(rows.Count+1,recordingList.Count+1); 
            table.Design = TableDesign.LightGrid;
            table.AutoFit = AutoFit.Contents; 

            int row = 1;
            foreach (string rowName in rows)    // Prepare the row headings
            {
                table.Rows[row++].Cells[0].Paragraphs[0].InsertText(rowName,false,formatTableHeading);    
            }
            int col = 1;
            foreach (PlotRecording plotRecording in recordingList)
            {
                // Each recording restarts at row 0 one column further right.
                row = 0;
                table.Rows[row++].Cells[col].Paragraphs[0].InsertText(plotRecording.ToString(false, false, false, false, false), false, formatTableHeading);
                table.Rows[row++].Cells[col].Paragraphs[0].InsertText(plotRecording.FolderName, false, formatNormal);
                table.Rows[row++].Cells[col].Paragraphs[0].InsertText(plotRecording.MachineName, false, formatNormal);
                table.Rows[row++].Cells[col].Paragraphs[0].InsertText(plotRecording.RecordingTypeText, false, formatNormal);
                table.Rows[row++].Cells[col].Paragraphs[0].InsertText(plotRecording.RecordingDatetime, false, formatNormal);
                table.Rows[row++].Cells[col].Paragraphs[0].InsertText(plotRecording.RecordedBy, false, formatNormal);
                table.Rows[row++].Cells[col].Paragraphs[0].InsertText(plotRecording.DistanceText, false, formatNormal);
                table.Rows[row++].Cells[col].Paragraphs[0].InsertText(plotRecording.TIRText, false, formatNormal);
                table.Rows[row++].Cells[col].Paragraphs[0].InsertText(plotRecording.MaxBTBText, false, formatNormal);
                table.Rows[row++].Cells[col].Paragraphs[0].InsertText(plotRecording.MeanBTBText, false, formatNormal);
                if (parameters.IncludeRecordingCommentsAndNotes)
                {
                    table.Rows[row++].Cells[col].Paragraphs[0].InsertText(plotRecording.RecordingNotes, false, formatNormal);
                    table.Rows[row++].Cells[col].Paragraphs[0].InsertText(plotRecording.Comments, false, formatNormal);
                }
                col++;
            }
            // A one-cell bordered box follows the table; the trailing blank lines give it height
            // below the Notes label.
            document.InsertParagraph("");
            table = document.InsertTable(1, 1);
            table.Design = TableDesign.TableGrid;
            table.AutoFit = AutoFit.Window;
            table.Rows[0].Cells[0].Paragraphs[0].InsertText("Notes:\r\n\r\n\r\n", false, formatTableHeading);
        }

        /// <summary>
        /// AddImage registers the bitmap in the document package, and CreatePicture makes an inline
        /// picture from it. The picture is appended, centred, to the first paragraph of a
        /// borderless one-cell table that spans the page width. The later plot sections differ only
        /// in heading and dictionary key.
        /// </summary>
        private static void InsertShapePlotSection(DocX document, List<PlotRecording> recordingList, ReportParameters parameters)
        {
            InsertTitleBlock(document, "Shape Plot", parameters);
            Image image = document.AddImage(parameters.PagesToInclude[ReportPages.ShapePlot].ToStream());
            Table table = document.InsertTable(1, 1);
            table.Design = TableDesign.None;
            table.AutoFit = AutoFit.Window;
            Paragraph paragraph = table.Rows[0].Cells[0].Paragraphs.First();

            Picture picture = image.CreatePicture();
            paragraph.AppendPicture(picture).Alignment = Alignment.center;
        }

        /// <summary>
        /// Same layout as the shape plot section, using the BarHistogramPlot image.
        /// </summary>
        private static void InsertBarHistogramPlotSection(DocX document, List<PlotRecording> recordingList, ReportParameters parameters)
        {
            InsertTitleBlock(document, "Bar-to-Bar Histogram", parameters);
            Image image = document.AddImage(parameters.PagesToInclude[ReportPages.BarHistogramPlot].ToStream());
            Table table = document.InsertTable(1, 1);
            table.Design = TableDesign.None;
            table.AutoFit = AutoFit.Window;
            Paragraph paragraph = table.Rows[0].Cells[0].Paragraphs.First();

            Picture picture = image.CreatePicture();
            paragraph.AppendPicture(picture).Alignment = Alignment.center;
        }

         /// <summary>
         /// Same layout, using the RadialPlot image.
         /// </summary>
         private static void InsertRadialPlotSection(DocX document, List<PlotRecording> recordingList, ReportParameters parameters)
        {
            InsertTitleBlock(document, "Radial Plot", parameters);
            Image image = document.AddImage(parameters.PagesToInclude[ReportPages.RadialPlot].ToStream());
            Table table = document.InsertTable(1, 1);
            table.Design = TableDesign.None;
            table.AutoFit = AutoFit.Window;
            Paragraph paragraph = table.Rows[0].Cells[0].Paragraphs.First();

            Picture picture = image.CreatePicture();
            paragraph.AppendPicture(picture).Alignment = Alignment.center;
        }

        private static void InsertBarGroupStatsPlotSection(DocX document, List<PlotRecording> recordingList, ReportParameters parameters)
        {
            // The heading reads the current setting, so a size of 10 gives 'Bar Group Statistics
            // Over 10 Bars'.
            int barGroupSize = Properties.Settings.Default.DefaultBarGroupStatsSize;
            string heading = string.Format("Bar Group Statistics Over {0} Bars", barGroupSize);
            InsertTitleBlock(document, heading, parameters);
            Image image = document.AddImage(parameters.PagesToInclude[ReportPages.BarGroupStatsPlot].ToStream());
            Table table = document.InsertTable(1, 1);
            table.Design = TableDesign.None;
            table.AutoFit = AutoFit.Window;
            Paragraph paragraph = table.Rows[0].Cells[0].Paragraphs.First();

            Picture picture = image.CreatePicture();
            paragraph.AppendPicture(picture).Alignment = Alignment.center;
        }
    }
}
