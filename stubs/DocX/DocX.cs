// Stand-in for Xceed's DocX library, which is not served here: only the members that
// CreateTicketDocClass calls. It writes a real .docx through DocumentFormat.OpenXml.
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Xceed.Words.NET
{
    public class DocX
    {
        private readonly string path;
        private readonly List<Xceed.Document.NET.Paragraph> paragraphs = new();

        private DocX(string path)
        {
            this.path = path;
        }

        public static DocX Create(string path) => new DocX(path);

        public Xceed.Document.NET.Paragraph InsertParagraph(string text, bool trackChanges, Xceed.Document.NET.Formatting formatting)
        {
            // This stub ignores trackChanges; in DocX, passing true records the inserted paragraph
            // as a tracked change.
            var paragraph = new Xceed.Document.NET.Paragraph(text, formatting);
            paragraphs.Add(paragraph);
            return paragraph;
        }

        public void Save()
        {
            using var document = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document);
            document.AddMainDocumentPart().Document = new W.Document(new W.Body(paragraphs.Select(p => p.ToOpenXml())));
        }
    }
}

namespace Xceed.Document.NET
{
    /// <summary>
    /// Only left exists in this stub, while the DocX enum also has center, right and both.
    /// Paragraphs with any other or no alignment get no justification here.
    /// </summary>
    public enum Alignment { left }

    public class Font
    {
        public Font(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class Formatting
    {
        public Font FontFamily { get; set; }
        public double? Size { get; set; }
        public int Position { get; set; }
        public System.Drawing.Color FontColor { get; set; }
        public bool Bold { get; set; }
    }

    public class Paragraph
    {
        private readonly string text;
        private readonly Formatting formatting;

        internal Paragraph(string text, Formatting formatting)
        {
            this.text = text;
            this.formatting = formatting;
        }

        public Alignment? Alignment { get; set; }

        internal W.Paragraph ToOpenXml()
        {
            // Children of run properties must stand in the order the schema gives.
            var properties = new W.RunProperties();
            if (formatting.FontFamily != null)
                properties.Append(new W.RunFonts { Ascii = formatting.FontFamily.Name, HighAnsi = formatting.FontFamily.Name, ComplexScript = formatting.FontFamily.Name });
            if (formatting.Bold)
                properties.Append(new W.Bold());
            if (!formatting.FontColor.IsEmpty)
                properties.Append(new W.Color { Val = $"{formatting.FontColor.R:X2}{formatting.FontColor.G:X2}{formatting.FontColor.B:X2}" });
            if (formatting.Position != 0)
                properties.Append(new W.Position { Val = formatting.Position.ToString() });
            if (formatting.Size.HasValue)
                properties.Append(new W.FontSize { Val = ((int)(formatting.Size.Value * 2)).ToString() });

            // Line breaks in the text become breaks inside the run.
            var run = new W.Run(properties);
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                    run.Append(new W.Break());
                run.Append(new W.Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
            }

            var paragraph = new W.Paragraph();
            if (Alignment == Xceed.Document.NET.Alignment.left)
                paragraph.Append(new W.ParagraphProperties(new W.Justification { Val = W.JustificationValues.Left }));
            paragraph.Append(run);
            return paragraph;
        }
    }
}
