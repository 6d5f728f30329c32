// Stand-in for Xceed.Words.NET (DocX): only the members the report generator calls, written from
// those calls. DocumentFormat.OpenXml builds and writes the .docx.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Xceed.Words.NET
{
    public enum Orientation { Portrait, Landscape }
    public enum TableDesign { None, TableGrid, LightGrid }
    public enum AutoFit { Contents, Window }
    public enum Alignment { left, center, right }

    public class PageLayout
    {
        public Orientation Orientation { get; set; }
    }

    /// <summary>Run formatting; unset values are left to the document's styles.</summary>
    public class Formatting
    {
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }
        /// <summary>Font size in points.</summary>
        public double? Size { get; set; }
        public System.Drawing.Color? FontColor { get; set; }

        internal W.RunProperties ToRunProperties()
        {
            var properties = new W.RunProperties();
            if (Bold.HasValue) properties.Bold = new W.Bold { Val = Bold.Value };
            if (Italic.HasValue) properties.Italic = new W.Italic { Val = Italic.Value };
            if (FontColor.HasValue) properties.Color = new W.Color { Val = string.Format("{0:X2}{1:X2}{2:X2}", FontColor.Value.R, FontColor.Value.G, FontColor.Value.B) };
            if (Size.HasValue) properties.FontSize = new W.FontSize { Val = ((int)Math.Round(Size.Value * 2)).ToString() };
            return properties;
        }
    }

    /// <summary>
    /// A Word document built in memory; Save writes it to the path given to Create.
    /// Margins are in points; a new document is US Letter with 1 inch margins.
    /// </summary>
    public class DocX : IDisposable
    {
        private readonly string path;
        private readonly MemoryStream stream = new MemoryStream();
        private readonly WordprocessingDocument package;
        private readonly W.Body body = new W.Body();

        private DocX(string path)
        {
            this.path = path;
            package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document);
            package.AddMainDocumentPart().Document = new W.Document(body);
        }

        public static DocX Create(string path)
        {
            return new DocX(path);
        }

        private MainDocumentPart Main { get { return package.MainDocumentPart; } }

        public PageLayout PageLayout { get; } = new PageLayout();
        public bool DifferentOddAndEvenPages { get; set; }
        public float MarginTop { get; set; } = 72;
        public float MarginBottom { get; set; } = 72;
        public float MarginLeft { get; set; } = 72;
        public float MarginRight { get; set; } = 72;
        public float MarginHeader { get; set; } = 36;
        public float MarginFooter { get; set; } = 36;

        /// <summary>Takes the styles (and the theme they refer to) of a .dotx or .docx.</summary>
        public void ApplyTemplate(string templatePath)
        {
            using (var template = WordprocessingDocument.Open(templatePath, false))
            {
                var source = template.MainDocumentPart;
                if (source.StyleDefinitionsPart != null)
                    Copy(source.StyleDefinitionsPart, Main.StyleDefinitionsPart ?? Main.AddNewPart<StyleDefinitionsPart>());
                if (source.ThemePart != null)
                    Copy(source.ThemePart, Main.ThemePart ?? Main.AddNewPart<ThemePart>());
            }
        }

        private static void Copy(OpenXmlPart from, OpenXmlPart to)
        {
            using (var data = from.GetStream(FileMode.Open, FileAccess.Read))
            {
                to.FeedData(data);
            }
        }

        public Paragraph InsertParagraph()
        {
            return InsertParagraph("");
        }

        public Paragraph InsertParagraph(string text)
        {
            var paragraph = new Paragraph(body.AppendChild(new W.Paragraph()));
            if (!string.IsNullOrEmpty(text)) paragraph.InsertText(text, false, new Formatting());
            return paragraph;
        }

        public Table InsertTable(int rowCount, int columnCount)
        {
            var table = new Table(rowCount, columnCount);
            body.Append(table.Element);
            return table;
        }

        /// <summary>Adds any image System.Drawing can read to the document, stored as PNG.</summary>
        public Image AddImage(Stream imageStream)
        {
            var part = Main.AddImagePart(ImagePartType.Png);
            using (var bitmap = new System.Drawing.Bitmap(imageStream))
            using (var png = new MemoryStream())
            {
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                png.Position = 0;
                part.FeedData(png);
                return new Image(Main.GetIdOfPart(part), bitmap.Width, bitmap.Height);
            }
        }

        public void Save()
        {
            bool landscape = PageLayout.Orientation == Orientation.Landscape;
            body.RemoveAllChildren<W.SectionProperties>();
            body.Append(new W.SectionProperties(
                new W.PageSize { Width = landscape ? 15840U : 12240U, Height = landscape ? 12240U : 15840U, Orient = landscape ? W.PageOrientationValues.Landscape : W.PageOrientationValues.Portrait },
                new W.PageMargin
                {
                    Top = (int)Twips(MarginTop), Bottom = (int)Twips(MarginBottom), Left = Twips(MarginLeft), Right = Twips(MarginRight),
                    Header = Twips(MarginHeader), Footer = Twips(MarginFooter), Gutter = 0U
                }));
            (Main.DocumentSettingsPart ?? Main.AddNewPart<DocumentSettingsPart>()).Settings =
                new W.Settings(new W.EvenAndOddHeaders { Val = DifferentOddAndEvenPages });
            package.Save();
            using (package.Clone(path)) { }
        }

        private static uint Twips(float points)
        {
            return (uint)Math.Round(points * 20);
        }

        public void Dispose()
        {
            package.Dispose();
            stream.Dispose();
        }
    }

    /// <summary>An image stored in the document; CreatePicture places it at its pixel size (96 dpi).</summary>
    public class Image
    {
        internal readonly string Id;
        internal readonly int Width, Height;

        internal Image(string id, int width, int height)
        {
            Id = id;
            Width = width;
            Height = height;
        }

        public Picture CreatePicture()
        {
            return new Picture(this);
        }
    }

    public class Picture
    {
        internal readonly Image Image;

        internal Picture(Image image)
        {
            Image = image;
        }
    }
}
