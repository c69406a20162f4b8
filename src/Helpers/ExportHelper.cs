/*
 * Writes a tournament's results to a file chosen through a save dialog: either a league ranking
 * table or the play-off matches grouped by round, with an optional logo above them. ExportLeague
 * and ExportPlayOff both call the shared Export method, each passing null for the list it does not
 * use. When the chosen name ends in .jpeg, the PDF is first written to a temporary file under a
 * relative Temp folder. Ghostscript then renders each of its pages into a separate JPEG file, and
 * the temporary PDF is deleted afterwards.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Ghostscript.NET;
using Ghostscript.NET.Rasterizer;
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace TournamentMaker.Helpers
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using TournamentMaker.Models;

    internal class ExportHelper
    {
        internal static void ExportLeague(string defaultFileName, byte[] logoImage, IList<TournamentTeam> rankingTeams)
        {
            Export(defaultFileName, logoImage, rankingTeams, null);
        }

        internal static void ExportPlayOff(string defaultFileName, byte[] logoImage, IList<Match> matches)
        {
            Export(defaultFileName, logoImage, null, matches);
        }

        private static void Export(string defaultFileName, byte[] logoImage, IList<TournamentTeam> rankingTeams, IList<Match> matches)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            // The filter offers two choices, but it is the extension of the chosen name that
            // decides the output format further down.
            sfd.Filter = "PDF Document | *.pdf;|Image | *.jpeg";
            sfd.DefaultExt = "pdf";
            sfd.FileName = defaultFileName + "." + sfd.DefaultExt;
            var dialogResult = sfd.ShowDialog();
            // A cancelled dialog, or a null result, ends the export without writing anything.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                var filePath = sfd.FileName;

                FileInfo fi = new FileInfo(filePath);
                // Extension keeps its leading dot and its case, and the comparison is
                // case-sensitive. A name ending exactly in .jpeg takes the image path; any other
                // name gets the PDF written straight to it.
                var format = fi.Extension;

                string pdfPath;
                if (format == ".jpeg")
                {
                    if (!Directory.Exists("Temp"))
                    {
                        Directory.CreateDirectory("Temp");
                    }
                    // A fresh GUID keeps temporary names from clashing between exports; the path
                    // is relative to the process's current directory.
                    pdfPath = @"Temp/" + Guid.NewGuid().ToString() + ".pdf";
                }
                else
                {
                    pdfPath = filePath;
                }

                iTextSharp.text.Image logoPicture = null;
                // Null or empty bytes mean no logo, and bytes that iTextSharp cannot read are
                // dropped rather than stopping the export.
                if (logoImage != null && logoImage.Length > 0)
                {
                    try
                    {
                        logoPicture = iTextSharp.text.Image.GetInstance(logoImage);
                    }
                    catch
                    {
                        logoPicture = null;
                    }
                }

                // Letter-size page with margins of 10 left, 10 right, 42 top and 35 bottom, in PDF
                // points.
                var document = new Document(PageSize.Letter, 10, 10, 42, 35);
                // Binding the writer to the stream before Open is what makes the content added
                // later go into the file at pdfPath.
                iTextSharp.text.pdf.PdfWriter.GetInstance(document, new FileStream(pdfPath, FileMode.Create));

                document.Open();
                document.AddHeader("Final Ranking", "This is final issued ranking");

                if (logoPicture != null)
                {
                    document.Add(logoPicture);
                }

                // If export league
                if (rankingTeams != null && rankingTeams.Any())
                {
                    // Five columns, filled in row order, so every five AddCell calls make one row.
                    // HeaderRows = 1 repeats the title row if the table breaks across pages.
                    var pdfTable = new PdfPTable(5);
                    pdfTable.SpacingBefore = 10;
                    pdfTable.SpacingAfter = 10;

                    pdfTable.AddCell(new Phrase("Rank"));
                    pdfTable.AddCell(new Phrase("Name"));
                    pdfTable.AddCell(new Phrase("Scored"));
                    pdfTable.AddCell(new Phrase("Received"));
                    pdfTable.AddCell(new Phrase("Points"));
                    pdfTable.HeaderRows = 1;

                    foreach (var team in rankingTeams)
                    {
                        pdfTable.AddCell(new Phrase(team.RankSummary));
                        pdfTable.AddCell(new Phrase(team.Name));
                        pdfTable.AddCell(new Phrase(team.GoalsScored.ToString()));
                        pdfTable.AddCell(new Phrase(team.GoalsReceived.ToString()));
                        pdfTable.AddCell(new Phrase(team.Points.ToString()));
                    }

                    document.Add(pdfTable);
                }

                // If export playoff
                if (matches != null && matches.Any())
                {
                    // Matches without a round number count as round 0. Example: round numbers 2, 1
                    // and null give the distinct rounds 2, 1 and 0, which are printed in the order
                    // 0, 1, 2.
                    var rounds = matches.Select(a => a.RoundNumber ?? 0).Distinct().ToList();

                    foreach (var round in rounds.OrderBy(a => a))
                    {
                        var roundMatches = matches.Where(a => (a.RoundNumber ?? 0) == round);
                        // The full match list is passed in because RoundHelper needs every round
                        // to work out which one is the third-place match.
                        var roundParagraph = new Paragraph(RoundHelper.RoundNameForPlayOff(round, matches));
                        roundParagraph.SpacingAfter = 10;
                        document.Add(roundParagraph);

                        foreach (var match in roundMatches)
                        {
                            // Two cells per row, a team name and then its goals, giving one row
                            // for each team.
                            var pdfTable = new PdfPTable(2);
                            // Each match is its own half-width table, aligned to the left.
                            pdfTable.HorizontalAlignment = Element.ALIGN_LEFT;
                            pdfTable.WidthPercentage = 50;
                            pdfTable.SpacingAfter = 10;

                            pdfTable.AddCell(new Phrase(match.Team1.Team.Name));
                            pdfTable.AddCell(new Phrase(match.Team1Goals.ToString()));

                            pdfTable.AddCell(new Phrase(match.Team2.Team.Name));
                            pdfTable.AddCell(new Phrase(match.Team2Goals.ToString()));

                            document.Add(pdfTable);
                        }
                    }

                }

                // The document has to be closed before rasterizing, so the PDF is complete when
                // Ghostscript opens it.
                document.Close();

                if (format == ".jpeg")
                {
                    try
                    {
                        var rasterizer = new GhostscriptRasterizer();
                        try
                        {
                            // Picks the newest Ghostscript native library found on the machine; a
                            // missing library is handled by the catch below.
                            var ghostscriptVersion = GhostscriptVersionInfo.GetLastInstalledVersion(
                                default(GhostscriptLicense),
                                default(GhostscriptLicense));
                            rasterizer.Open(pdfPath, ghostscriptVersion, false);

                            var directoryName = fi.DirectoryName;
                            // Each page goes beside the chosen file as name_Page_n.jpeg. For
                            // example, ranking.jpeg with two pages gives ranking_Page_1.jpeg and
                            // ranking_Page_2.jpeg, and the chosen name itself is never written.
                            var fileName = fi.Name.Replace(".jpeg", string.Empty);
                            for (var pageNumber = 1; pageNumber <= rasterizer.PageCount; pageNumber++)
                            {
                                var path = Path.Combine(directoryName, fileName + "_Page_" + pageNumber + ".jpeg");
                                // Renders the page at 90 DPI both horizontally and vertically.
                                var img = rasterizer.GetPage(90, 90, pageNumber);

                                img.Save(path, ImageFormat.Jpeg);
                                img.Dispose();
                            }

                            MessageBox.Show("Final Ranking is exported to: " + filePath);
                        }
                        finally
                        {
                            if (rasterizer != null)
                            {
                                rasterizer.Dispose();
                            }
                        }
                    }
                    catch (GhostscriptLibraryNotInstalledException)
                    {
                        MessageBox.Show("You need to install Ghostscript native library to proceed with export.\r\nhttp://ghostscript.com/download/gsdnld.html");
                    }
                    finally
                    {
                        // The temporary PDF is deleted whether rendering succeeded, failed or
                        // found no Ghostscript; other exceptions still propagate after this.
                        File.Delete(pdfPath);
                    }
                }
            }
        }
    }
}
