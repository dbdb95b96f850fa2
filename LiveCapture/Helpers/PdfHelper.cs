/*
 * Draws a one-page cover with PdfSharp in a new document, appends the pages of the PDF found at
 * path, and saves the whole over that same path. Any exception is logged and gives false.
 */
using System;
using LiveCapture.Domain;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace LiveCapture.Helpers
{
    /// <summary>
    /// Puts a cover page (patient, recording and reporting doctor) in front of a medical report
    /// and writes the result over the report's file.
    /// </summary>
    public static class PdfHelper
    {
        public static bool CreateCoverPageAndMergeReport(string path, Measurement measurement, User doctor)
        {
            Logger.Info("Enter");
            try
            {
                // Lets PdfSharp take Arial from the fonts installed in Windows.
                GlobalFontSettings.UseWindowsFontsUnderWindows = true;
                var document = new PdfDocument();
                var cover = document.AddPage();
                using (var graphics = XGraphics.FromPdfPage(cover))
                {
                    var title = new XFont("Arial", 20, XFontStyleEx.Bold);
                    var text = new XFont("Arial", 12);
                    var patient = measurement.Patient;
                    graphics.DrawString(Properties.Resources.MedicalReport, title, XBrushes.Black, 50, 80);
                    // With no patient, the labels are still drawn with empty values after them.
                    var lines = new[]
                    {
                        $"{Properties.Resources.LastName}: {patient?.LastName}",
                        $"{Properties.Resources.FirstName}: {patient?.FirstName}",
                        $"{Properties.Resources.BirthDate}: {patient?.BirthDate:dd/MM/yyyy}",
                        $"{Properties.Resources.TaxCode}: {patient?.TaxCode}",
                        $"{measurement.MeasurementCategory?.Name}: {measurement.Date:dd/MM/yyyy HH:mm}",
                        $"{doctor?.LastName} {doctor?.FirstName}"
                    };
                    for (int i = 0; i < lines.Length; i++)
                    {
                        // Lines start at y = 130 and sit 22 points apart, so the sixth line, the
                        // doctor's name, lands at 130 + 5 × 22 = 240.
                        graphics.DrawString(lines[i], text, XBrushes.Black, 50, 130 + i * 22);
                    }
                }
                // Import mode is what allows pages to be copied into another document. The report
                // is closed when this block ends, before Save writes over its file.
                using (var report = PdfReader.Open(path, PdfDocumentOpenMode.Import))
                {
                    foreach (var page in report.Pages)
                    {
                        document.AddPage(page);
                    }
                }
                // An exception before this line leaves the report's file as it was.
                document.Save(path);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Cover page not created");
                return false;
            }
        }
    }
}
