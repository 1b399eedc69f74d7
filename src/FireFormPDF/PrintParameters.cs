using System.Collections.Generic;
using System.Drawing;

namespace FireFormPDF
{
    /// <summary>
    /// How a print class lays out and outputs its forms.
    /// </summary>
    public class PrintParameters
    {
        public enum FormKindEnum
        {
            /// <summary>Several recipients share a page, one in each slot.</summary>
            Shared,
            /// <summary>Each page holds one recipient, repeated in every slot.</summary>
            Destination
        }

        public enum PrintTypeEnum
        {
            /// <summary>All pages go out as one document.</summary>
            Whole,
            /// <summary>Each page goes out as a document of its own.</summary>
            Devided
        }

        public FormKindEnum FormKind { get; set; }
        public PrintTypeEnum PrintType { get; set; }
        public bool IsDraft { get; set; }
        public List<FieldData> DefaultData { get; set; } = new List<FieldData>();
        /// <summary>Moves the printed content right and down, in points.</summary>
        public PointF PrePrintedOffset { get; set; }
        /// <summary>Grows the printed content's width and height, in points.</summary>
        public SizeF PrePrintedSizeOffset { get; set; }
    }
}
