/*
 * Prints a separator sheet for a barcode. Print wraps the code in asterisks, stores it in a field,
 * shows a preview and then a print dialog, and prints only if the user confirms. The PrintPage
 * handler, attached in the constructor, reads that field, so Print must run before any rendering.
 * The handler draws the plain code once as an underlined heading and the barcode four times:
 * upright, upside down, and turned 90 degrees each way.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;


namespace valreza.BarcodeRecognizer
{
    internal class SeperatorSheetPrinter
    {
        private PrintDocument printDocument;
        private string barcode;

        public SeperatorSheetPrinter()
        {
            printDocument = new PrintDocument();
            printDocument.PrintPage += printDocument_PrintPage;
        }

        public void Print(string barcode)
        {
            // Asterisks are the Code 39 start and stop characters. The heading trims them off
            // again, and the document name uses the unwrapped code.
            this.barcode = "*" + barcode + "*";
            PrintPreviewDialog previewDlg = new PrintPreviewDialog();
            previewDlg.Document = printDocument;
            previewDlg.ShowDialog();

            PrintDialog printDlg = new PrintDialog();
            printDlg.UseEXDialog = true;
            printDlg.Document = printDocument;
            if (printDlg.ShowDialog() == DialogResult.OK)
            {
                printDocument.DocumentName = "VALREZA Trennblatt " + barcode;
                printDocument.Print();
            }

        }

        void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            Font font = new Font("Bar-Code 39 lesbar", 40);
            Font font2 = new Font("Arial", 40, FontStyle.Bold | FontStyle.Underline);
            SizeF sizeF;
            SizeF sizeF2;
            Matrix matrix;
            
            // The font shrinks one point at a time until the barcode fits the page width. The
            // resulting size is reused for all four copies.
            while ((sizeF = e.Graphics.MeasureString(barcode, font)).Width > e.PageBounds.Width)
            {
                font = new Font("Bar-Code 39 lesbar", font.Size - 1);
            }
            while ((sizeF2 = e.Graphics.MeasureString(barcode.Trim('*'), font2)).Width > e.PageBounds.Width)
            {
                font2 = new Font("Arial", font2.Size - 1, FontStyle.Bold | FontStyle.Underline);
            }
            e.Graphics.DrawString(barcode.Trim('*'), font2, Brushes.Black, new PointF((float)(e.PageBounds.Width / 2) - sizeF2.Width / 2f, e.PageBounds.Height / 15));
            e.Graphics.DrawString(barcode, font, Brushes.Black, new PointF((float)(e.PageBounds.Width / 2) - sizeF.Width / 2f, e.PageBounds.Height / 6));
            matrix = new Matrix();
            // Rotating 180 degrees about the origin negates coordinates, so this negative point
            // lands the copy near the bottom, horizontally centred and reading upside down.
            matrix.RotateAt(180f, new PointF(0f, 0f));
            e.Graphics.Transform = matrix;
            e.Graphics.DrawString(barcode, font, Brushes.Black, new PointF(-((float)(e.PageBounds.Width / 2) + sizeF.Width / 2f), -((float)e.PageBounds.Height * 5.7f / 6f)));
            e.Graphics.ResetTransform();
            matrix = new Matrix();
            matrix.RotateAt(90f, new PointF(0f, 0f));
            e.Graphics.Transform = matrix;
            // After 90 degrees, x runs down the page and y maps to negative page x. This copy
            // therefore sits at a quarter of the width, running downward and centred 60 units
            // below mid-height.
            e.Graphics.DrawString(barcode, font, Brushes.Black, new PointF(e.PageBounds.Height / 2 - sizeF.Width / 2f + 60f, -(e.PageBounds.Width / 4)));
            e.Graphics.ResetTransform();
            matrix = new Matrix();
            matrix.RotateAt(-90f, new PointF(0f, 0f));
            e.Graphics.Transform = matrix;
            // The mirror of the previous copy: it sits at three quarters of the width and reads
            // upward, with the same 60-unit offset.
            e.Graphics.DrawString(barcode, font, Brushes.Black, new PointF(-(e.PageBounds.Height / 2 + sizeF.Width / 2f + 60f), e.PageBounds.Width * 3 / 4));
            e.Graphics.ResetTransform();

        }


    }
}
