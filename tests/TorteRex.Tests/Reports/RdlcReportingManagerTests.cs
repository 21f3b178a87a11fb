/*
 * Renders report definitions to PDF through RdlcReportingManager and reads back the text and page
 * sizes with PdfPig. RaceResultsReportData builds a round results report: two races in the main
 * report, plus one subreport list whose rows point to their race by RaceLID and
 * DriverRaceClassLID. The tests check that the header appears once and that each race's entries
 * follow it, and that the page size sets the paper. A theory renders every named definition with
 * one default row per data set and fails on "#Error". Export either writes the file or returns
 * false and raises one Logger.LoggerSendRequest.
 */
using TorteRex.Logging;
using TorteRex.Logging.EventArguments;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc;
using UglyToad.PdfPig;
using System.Text.RegularExpressions;
using Xunit;

namespace TorteRex.Tests.Reports;

/// <summary>
/// 039's report paths as 028 calls them (ReportHelper builds a ReportData, RdlcReportingManager renders it),
/// on the ReportViewer stand-in (stubs/ReportViewer).
/// </summary>
public class RdlcReportingManagerTests
{
    private static string PdfText(byte[] pdf)
    {
        using PdfDocument document = PdfDocument.Open(pdf);
        // Pages are joined in order, so IndexOf positions follow the document's reading order.
        return string.Join("\n", document.GetPages().Select(p => p.Text));
    }

    /// <summary>
    /// The round results report as ReportHelper.RoundResult builds it (its race number images need WPF, so the rows are made
    /// here): two races in the main report, every race's entries in the one list the RaceResultReport subreport gets,
    /// each tied to its race by RaceLID and DriverRaceClassLID; the parameters the builder and PopulateGlobalParameters set.
    /// </summary>
    private static ReportData RaceResultsReportData()
    {
        var reportData = new ReportData();
        reportData.ReportFileName = "RaceResultsReport.rdlc";
        // Data sources are keyed by the data set name the definition binds, with one row per race.
        reportData.ReportDataSources.Add("RaceResultsRaceListDataSet", new List<RaceResultsRaceList>
        {
            new RaceResultsRaceList { RaceLID = 7, DriverRaceClassLID = 3, RaceClassDisplay = "Stock Buggy", RoundDisplay = "Round 1" },
            new RaceResultsRaceList { RaceLID = 8, DriverRaceClassLID = 4, RaceClassDisplay = "Mod Truck", RoundDisplay = "Round 1" }
        });
        reportData.SubreportName = "RaceResultReport";
        reportData.SubreportFileName = "RaceResultReport.rdlc";
        // All four entries share one list; each row's two ids match one race row above, either 7/3
        // or 8/4.
        reportData.SubreportDataSources.Add("RaceResultListDataSet", new List<RaceResultList>
        {
            new RaceResultList { RaceLID = 7, DriverRaceClassLID = 3, Position = 1, DriverName = "Anna Kowalski", CarNumber = "12", Result = "20/5:01.234" },
            new RaceResultList { RaceLID = 7, DriverRaceClassLID = 3, Position = 2, DriverName = "Ben Okafor", CarNumber = "4", Result = "19/5:02.500" },
            new RaceResultList { RaceLID = 8, DriverRaceClassLID = 4, Position = 1, DriverName = "Cara Lindqvist", CarNumber = "7", Result = "18/5:00.910" },
            new RaceResultList { RaceLID = 8, DriverRaceClassLID = 4, Position = 2, DriverName = "Dan Moreau", CarNumber = "21", Result = "18/5:03.002" }
        });
        // The subreport's other three data sets get empty lists; the theory below lists all four
        // as data sets that RaceResultReport binds.
        reportData.SubreportDataSources.Add("RaceResultLapListDataSet", new List<RaceResultLapList>());
        reportData.SubreportDataSources.Add("RaceResultTQListDataSet", new List<RaceResultTQList>());
        reportData.SubreportDataSources.Add("RaceResultMultiMainListDataSet", new List<RaceResultMultiMainList>());
        foreach (string flag in new[] { "IsShowingTopQualifiers", "IsShowingLapList", "IsShowingResult", "IsShowingFastestLap", "IsShowingAverageLap" })
        {
            // The flags are passed as the string "True", not as a bool.
            reportData.Parameters.Add(flag, "True");
        }

        reportData.Parameters.Add("Column1StatisticType", "Fastest Lap");
        reportData.Parameters.Add("Column2StatisticType", "Average Lap");
        reportData.Parameters.Add("Column3StatisticType", "Consistency");
        reportData.Parameters.Add("Column4StatisticType", "Behind Leader");
        reportData.Parameters.Add("Title", "Round 1 Results");
        reportData.IsUsingGlobalParameters = true;
        reportData.EventName = "Winter Series";
        reportData.ExportFileName = "RoundResult-Round1";
        return reportData;
    }

    /// <summary> The header shows the title and event name once; each race's entries stand under that race, and only there. </summary>
    [Fact]
    public void RaceResultsPdfShowsHeaderOnceAndEachRacesEntriesUnderIt()
    {
        byte[] pdf = RdlcReportingManager.GeneratePDFReport(RaceResultsReportData(), PageSize.Letter);

        Assert.NotNull(pdf);
        string text = PdfText(pdf);
        // Exactly one match means the header is printed once, not once per race or per page.
        Assert.Single(Regex.Matches(text, "Round 1 Results"));
        Assert.Single(Regex.Matches(text, "Winter Series"));
        string[] order = { "Stock Buggy", "Anna Kowalski", "Ben Okafor", "Mod Truck", "Cara Lindqvist", "Dan Moreau" };
        // Each name appears once, so IndexOf gives its only position.
        Assert.All(order, s => Assert.Single(Regex.Matches(text, s)));
        // Sorting by position must give back the list. For example, both Stock Buggy entries must
        // fall between "Stock Buggy" and "Mod Truck".
        Assert.Equal(order, order.OrderBy(s => text.IndexOf(s)));
    }

    /// <summary>
    /// The page size picks the definition's folder (Legal falls back to Letter's) and the paper: Receipt and Label
    /// render on Letter paper.
    /// </summary>
    [Theory]
    [InlineData(PageSize.Letter, 612, 792)]
    [InlineData(PageSize.Legal, 612, 1008)]
    [InlineData(PageSize.A4, 595.44, 841.68)]
    [InlineData(PageSize.Receipt, 612, 792)]
    [InlineData(PageSize.Label, 612, 792)]
    public void PageSizeSetsPaper(PageSize pageSize, double width, double height)
    {
        byte[] pdf = RdlcReportingManager.GeneratePDFReport(RaceResultsReportData(), pageSize);

        using PdfDocument document = PdfDocument.Open(pdf);
        // Sizes are in points with a precision of one decimal: Letter is 8.5 by 11 inches, or 612
        // by 792, and Legal is 14 inches tall, or 1008.
        Assert.Equal(width, document.GetPage(1).Width, 1);
        Assert.Equal(height, document.GetPage(1).Height, 1);
    }

    /// <summary>
    /// Each definition 028 names, fed the data sets 028 gives it (one default row of each data set's 007 type):
    /// it must load, bind every data set it declares and find every field on the rows.
    /// </summary>
    [Theory]
    [InlineData("AdjustmentsReport", "AdjustmentsListDataSet")]
    [InlineData("ClassListingReport", "ClassListingListDataSet")]
    [InlineData("DragRaceResultReceipt", "DragRaceResultListDataSet")]
    [InlineData("EventTimeTableCondensedReport", "EventTimeTableListDataSet,EventTimeTableListDataSet2")]
    [InlineData("EventTimeTableDetailReport", "EventTimeTableListDataSet")]
    [InlineData("EventVerificationReportByClass", "EventVerificationListDataSet")]
    [InlineData("EventVerificationReportByName", "EventVerificationListDataSet")]
    [InlineData("FinalResultsContactInfoReport", "FinalResultsListDataSet")]
    [InlineData("FinalResultsReport", "FinalResultsListDataSet")]
    [InlineData("LapCountReport", "LapCountListDataSet")]
    [InlineData("LeaderboardReport", "LeaderboardRaceResultListDataSet")]
    [InlineData("LineupCondensedReport", "LineupListDataSet,LineupSummaryListDataSet")]
    [InlineData("LineupContingencyReport", "LineupContingencyListDataSet,LineupSummaryListDataSet")]
    [InlineData("LineupReport", "LineupListDataSet,LineupSummaryListDataSet")]
    [InlineData("LineupSponsorReport", "LineupSponsorListDataSet,LineupSummaryListDataSet")]
    [InlineData("PracticeReport", "PracticeListDataSet")]
    [InlineData("PracticeSessionRangeReport", "PracticeResultListDataSet", "PracticeSessionReport", "PracticeResultListDataSet,PracticeResultLapListDataSet")]
    [InlineData("PracticeSessionReport", "PracticeResultListDataSet,PracticeResultLapListDataSet")]
    [InlineData("RaceResultRecordsReport", "RaceResultRecordListDataSet")]
    [InlineData("RaceResultReport", "RaceResultListDataSet,RaceResultLapListDataSet,RaceResultTQListDataSet,RaceResultMultiMainListDataSet")]
    [InlineData("RaceResultsReport", "RaceResultsRaceListDataSet", "RaceResultReport", "RaceResultListDataSet,RaceResultLapListDataSet,RaceResultTQListDataSet,RaceResultMultiMainListDataSet")]
    [InlineData("ReedyResultReport", "ReedyResultListDataSet")]
    [InlineData("ScoreSheetReport", "ScoreSheetRaceListDataSet")]
    [InlineData("ScoreSheetsReport", "ScoreSheetRaceListDataSet", "ScoreSheetReport", "ScoreSheetRaceListDataSet")]
    [InlineData("SeriesManufacturerResultReport", "SeriesManufacturerResultListDataSet")]
    [InlineData("SeriesResultReport", "SeriesResultListDataSet")]
    [InlineData("SpeedTrapReport", "SpeedTrapListDataSet")]
    [InlineData("SponsorSheetReport", "SponsorSheetListDataSet")]
    [InlineData("StagingReport", "StagingListDataSet")]
    [InlineData("StagingsCondensedReport", "StagingListDataSet", "StagingReport", "StagingListDataSet")]
    [InlineData("StagingsReport", "StagingListDataSet", "StagingReport", "StagingListDataSet")]
    [InlineData("TopTimesReport", "TopTimesListDataSet")]
    [InlineData("TransponderRentalsUsedReport", "TransponderRentalsUsedListDataSet")]
    public void EachDefinitionLoadsAndBindsItsDataSets(string reportName, string dataSets, string subreportName = null, string subreportDataSets = null)
    {
        var reportData = new ReportData { ReportFileName = reportName + ".rdlc" };
        // Names with commas give several data sets; each gets its own list.
        AddRows(reportData.ReportDataSources, dataSets);
        if (subreportName != null)
        {
            reportData.SubreportName = subreportName;
            reportData.SubreportFileName = subreportName + ".rdlc";
            AddRows(reportData.SubreportDataSources, subreportDataSets);
        }

        byte[] pdf = RdlcReportingManager.GeneratePDFReport(reportData, PageSize.Letter);

        Assert.NotNull(pdf);
        // "#Error" is the text the renderer prints where an expression or field fails, so its
        // absence means every field bound.
        Assert.DoesNotContain("#Error", PdfText(pdf));
    }

    private static void AddRows(Dictionary<string, object> dataSources, string dataSets)
    {
        foreach (string dataSet in dataSets.Split(','))
        {
            // The row type comes from the data set name. For example, "LineupSummaryListDataSet"
            // gives "LineupSummaryList" in the ReportObjects namespace, and throwOnError makes an
            // unknown name fail the test.
            Type rowType = typeof(RaceResultList).Assembly.GetType("TorteRex.Reporting.Objects.ReportObjects." + dataSet.Substring(0, dataSet.IndexOf("DataSet")), throwOnError: true);
            // The typed List of the row type is built by reflection, so each source has the same
            // generic list type as a hand-built one.
            var rows = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(rowType));
            // One default-constructed row is enough for every field to be looked up.
            rows.Add(Activator.CreateInstance(rowType));
            dataSources.Add(dataSet, rows);
        }
    }

    /// <summary>
    /// ExportReport makes a missing folder; a folder that can't be made (its parent is a file) fails, and the
    /// code reports it: false, and "ExportReport Error" logged and sent.
    /// </summary>
    [Theory]
    [InlineData("missing/results", true)]
    [InlineData("a-file/results", false)]
    public void ExportWritesIntoMissingFolderOrReportsFailure(string folder, bool exported)
    {
        string root = Directory.CreateTempSubdirectory("reports-").FullName;
        // The file named "a-file" makes "a-file/results" impossible to create, because its parent
        // is a file.
        File.WriteAllText(Path.Combine(root, "a-file"), "not a folder");
        string exportDirectory = Path.Combine(root, folder);
        var errors = new List<string>();
        // Only events with the export error subject that name this definition count, so unrelated
        // logging does not change the count. The list is locked because the event may be raised
        // off the test thread.
        EventHandler onSend = (sender, e) =>
        {
            if (e is LoggerSendRequestArguments arguments && arguments.Subject == "ExportReport Error" && arguments.Message.Contains("RaceResultsReport.rdlc"))
            {
                lock (errors)
                {
                    errors.Add(arguments.Message);
                }
            }
        };
        Logger.LoggerSendRequest += onSend;
        try
        {
            bool result = RdlcReportingManager.ExportReport(RaceResultsReportData(), PageSize.A4, ExportType.PDF, exportDirectory, "RoundResult-Round1");

            Assert.Equal(exported, result);
            string file = Path.Combine(exportDirectory, "RoundResult-Round1.pdf");
            Assert.Equal(exported, File.Exists(file));
            if (exported)
            {
                // The exported file is read back to show it holds rendered rows, not just an empty
                // file.
                Assert.Contains("Ben Okafor", PdfText(File.ReadAllBytes(file)));
            }
            else
            {
                // A failed export raises exactly one matching event.
                Assert.Single(errors);
            }
        }
        finally
        {
            // Logger's event is static, so the handler is removed here; otherwise it would keep
            // collecting other tests' events.
            Logger.LoggerSendRequest -= onSend;
            Directory.Delete(root, true);
        }
    }
}
