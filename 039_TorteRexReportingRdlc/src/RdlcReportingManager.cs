/*
 * Renders report definitions embedded as resources, filled from a ReportData, to one of four
 * targets: an on-screen ReportViewer, a PDF byte array, a printer, or files on disk. Each public
 * method first turns the ReportData into report data sources, subreport data sources and
 * parameters. It then attaches a SubreportProcessing handler that gives those subreport sources to
 * every subreport, and loads the definition and data inside ExecuteWithRetry. All load, render and
 * print steps across all threads pass through one shared semaphore, so they run one at a time, and
 * a LocalProcessingException is retried up to three attempts with a growing delay. The three
 * methods without a viewer create and dispose their own LocalReport, and they log failures and
 * return null or false; DisplayReport lets exceptions reach its caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using TorteRex.Logging;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Rdlc.Exceptions;
using Microsoft.Reporting.WinForms;

namespace TorteRex.Reporting.Rdlc
{
    /// <summary>
    /// Static, so the render lock and the per-viewer handler table below are shared by every caller
    /// in the process.
    /// </summary>
    public static class RdlcReportingManager
    {
        /// <summary>
        /// Counts all attempts including the first, so a persistently failing call makes three
        /// tries with two waits between them.
        /// </summary>
        private const int MAX_RENDER_ATTEMPTS = 3;
        /// <summary>
        /// Single-slot gate held for a whole ExecuteWithRetry call, sleeps included, so one
        /// retrying call holds up every other load, render and print. SemaphoreSlim is not
        /// reentrant, so a render action must never call ExecuteWithRetry itself, or the second
        /// Wait blocks forever.
        /// </summary>
        private static readonly SemaphoreSlim _reportRenderLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Remembers the SubreportProcessing handler last attached to each viewer so a later
        /// DisplayReport can detach it. The keys are weak, so a viewer that is no longer referenced
        /// can be collected together with its entry; StrongBox gives the table a mutable,
        /// default-constructible value.
        /// </summary>
        private static readonly ConditionalWeakTable<ReportViewer, StrongBox<SubreportProcessingEventHandler>> _subreportHandlers = new ConditionalWeakTable<ReportViewer, StrongBox<SubreportProcessingEventHandler>>();
        /// <summary>
        /// With three attempts the waits come out as 200 ms after the first failure and 400 ms
        /// after the second.
        /// </summary>
        private static readonly TimeSpan _retryBaseDelay = TimeSpan.FromMilliseconds(200); // delay = _retryBaseDelay * attempt #



        /// <summary>
        /// Takes the viewer as object and returns without doing anything when it is null or not a
        /// ReportViewer. Exceptions from loading or refreshing are not caught here.
        /// </summary>
        public static void DisplayReport(
			object reportViewerObject,
            ReportData reportData,
            PageSize pageSize)
        {
            ReportViewer reportViewer = reportViewerObject as ReportViewer;
            if (reportViewer == null)
            {
                return;
            }

            // The viewer is kept in Normal mode while the report is reloaded and is switched to
            // PrintLayout only after the refresh further down.
            if (reportViewer.DisplayMode != DisplayMode.Normal)
            {
                reportViewer.SetDisplayMode(DisplayMode.Normal);
            }

            List<ReportDataSource> reportDataSources = BuildReportDataSources(reportData);
            List<ReportDataSource> subreportDataSources = BuildSubreportDataSources(reportData);
            List<ReportParameter> reportParameters = BuildReportParameters(reportData, printUsingMinimumInk: false);
            // Clears the event's sources and refills them with this call's full subreport list, so
            // every subreport instance that fires the event sees all subreport data sources, not
            // just its own.
            SubreportProcessingEventHandler handler = (object sender, SubreportProcessingEventArgs subreportProcessingEventArgs) =>
            {
                subreportProcessingEventArgs.DataSources.Clear();

                if (subreportDataSources != null)
                {
                    foreach (ReportDataSource reportDataSource in subreportDataSources)
                    {
                        subreportProcessingEventArgs.DataSources.Add(reportDataSource);
                    }
                }
            };

            // Detaches the handler from the previous DisplayReport on this viewer before attaching
            // the new one; without this, each call would add one more handler and old data would
            // keep being fed to subreports.
            var handlerBox = _subreportHandlers.GetOrCreateValue(reportViewer);
            if (handlerBox.Value != null)
            {
                reportViewer.LocalReport.SubreportProcessing -= handlerBox.Value;
            }

            handlerBox.Value = handler;
            reportViewer.LocalReport.SubreportProcessing += handler;


			string context = "DisplayReport: " + reportData?.ReportFileName;


			// The whole load, bind and refresh block is retried as a unit, so a retry reloads the
			// definition and data from the start.
			ExecuteWithRetry(() =>
			{
				// GetReportDefinition returns null when no matching embedded resource exists, and
				// it logs that case itself.
				Stream stranger = GetReportDefinition(reportData
					.ReportFileName, reportData.IsLandscape, pageSize);

				reportViewer.LocalReport.LoadReportDefinition(stranger);
				
				// A subreport is loaded only when both its name and its file are set; the name is
				// the one the main definition uses to refer to the subreport.
				if (reportData.SubreportName != null && reportData.SubreportFileName != null)
				{
					Stream subreportStream = GetReportDefinition(reportData.SubreportFileName, reportData.IsLandscape, pageSize);

					reportViewer.LocalReport.LoadSubreportDefinition(reportData.SubreportName, subreportStream);
				}

                reportViewer.ResetPageSettings();
                // Clearing before adding keeps a retry, or a repeat call on the same viewer, from
                // binding the same dataset twice.
                reportViewer.LocalReport.DataSources.Clear();

                foreach (ReportDataSource reportDataSource in reportDataSources)
                {
                    reportViewer.LocalReport.DataSources.Add(reportDataSource);
                }

                reportViewer.ProcessingMode = ProcessingMode.Local;
                reportViewer.ZoomMode = ZoomMode.Percent;

                PaperSize paperSize = GetPaperSizeFromPrinterPageSize(pageSize);
                // A missing or invalid printer makes the page-settings calls throw
                // InvalidPrinterException; swallowing it lets the report still display with
                // whatever page settings the viewer already had.
                try
                {
                    var pageSettings = reportViewer.GetPageSettings();
                    pageSettings.PaperSize = paperSize;
                    reportViewer.SetPageSettings(pageSettings);
                }
                catch (InvalidPrinterException)
                {
                }

                // Set after the definition is loaded, because the definition declares which
                // parameters exist.
                reportViewer.LocalReport.SetParameters(reportParameters);

                reportViewer.RefreshReport();
			}, context);

            reportViewer.SetDisplayMode(DisplayMode.PrintLayout);
            reportViewer.Visible = true;

            // Releases the report's sandbox AppDomain once the viewer has been refreshed.
            reportViewer.LocalReport.ReleaseSandboxAppDomain();
		}

        /// <summary>
        /// Returns the rendered PDF bytes, or null after logging when any step throws, including a
        /// failure while building the sources from reportData.
        /// </summary>
        public static byte[] GeneratePDFReport(
            ReportData reportData,
            PageSize pageSize)
        {
            LocalReport? localReport = null;
            try
            {
                List<ReportDataSource> reportDataSources = BuildReportDataSources(reportData);
				List<ReportDataSource> subreportDataSources = BuildSubreportDataSources(reportData);
				List<ReportParameter> reportParameters = BuildReportParameters(reportData, printUsingMinimumInk: false);

				// No OutputFormat element is added here, so the device info carries only the page
				// height and width.
				string deviceInfo = BuildDeviceInfo(pageSize, reportData.IsLandscape, isPng: false);

				localReport = new LocalReport();

				localReport.DataSources.Clear();
				// This is a fresh LocalReport, so unlike DisplayReport there is no earlier handler
				// to detach.
				localReport.SubreportProcessing += (object sender, SubreportProcessingEventArgs subreportProcessingEventArgs) =>
				{
					subreportProcessingEventArgs.DataSources.Clear();

					if (subreportDataSources != null)
					{
						foreach (ReportDataSource reportDataSource in subreportDataSources)
						{
							subreportProcessingEventArgs.DataSources.Add(reportDataSource);
						}
					}
				};

				string context = "GeneratePDFReport: " + reportData?.ReportFileName;
                ExecuteWithRetry(() =>
                {
                    Stream reportStream = GetReportDefinition(reportData.ReportFileName, reportData.IsLandscape, pageSize);
                    localReport.LoadReportDefinition(reportStream);

                    if (reportData.SubreportName != null && reportData.SubreportFileName != null)
                    {
                        Stream subreportStream = GetReportDefinition(reportData.SubreportFileName, reportData.IsLandscape, pageSize);
                        localReport.LoadSubreportDefinition(reportData.SubreportName, subreportStream);
                    }

                    localReport.DataSources.Clear();
                    foreach (ReportDataSource reportDataSource in reportDataSources)
                    {
                        localReport.DataSources.Add(reportDataSource);
                    }

                    if (reportParameters != null)
                    {
                        localReport.SetParameters(reportParameters);
                    }
                }, context);

                // Rendering is a separate ExecuteWithRetry call, so the lock is released between
                // loading and rendering, and a render failure retries only the render, not the
                // load.
                byte[] bytes = ExecuteWithRetry(() => localReport.Render("PDF", deviceInfo, out _, out _, out _, out _, out _), context);

				localReport.ReleaseSandboxAppDomain();

				return bytes;
			}
			catch (Exception e)
            {
				const string Commented = "GeneratePDFReport Error";
				Logger.LogAndSend(Commented, $@"{reportData?.ReportFileName}: {e}", "ErrorLog.txt");

                return null;
			}
			finally
            {
                // Runs on success and on failure; localReport is still null if the exception
                // happened before it was created.
                localReport?.Dispose();
			}
		}

        /// <summary>
        /// Returns false without logging when fewer than one copy is requested or the printer name
        /// is blank. Returns true once Print returns, or false after logging any exception.
        /// </summary>
        public static bool PrintReport(
            ReportData reportData,
            string printerName,
            PageSize pageSize,
            short numberOfCopies,
            bool printUsingMinimumInk)
        {
            if (numberOfCopies < 1)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(printerName))
            {
                return false;
            }

            LocalReport? localReport = null;
            try
            {
                List<ReportDataSource> reportDataSources = BuildReportDataSources(reportData);
                List<ReportDataSource> subreportDataSources = BuildSubreportDataSources(reportData);
                List<ReportParameter> reportParameters = BuildReportParameters(reportData, printUsingMinimumInk);

                localReport = new LocalReport();
                localReport.SubreportProcessing += (object sender, SubreportProcessingEventArgs subreportProcessingEventArgs) =>
                {
                    subreportProcessingEventArgs.DataSources.Clear();

                    if (subreportDataSources != null)
                    {
                        foreach (ReportDataSource reportDataSource in subreportDataSources)
                        {
                            subreportProcessingEventArgs.DataSources.Add(reportDataSource);
                        }
                    }
                };

				string context = "PrintReport: " + reportData?.ReportFileName + " -> " + printerName;
                ExecuteWithRetry(() =>
                {
                    Stream reportStream = GetReportDefinition(reportData.ReportFileName, reportData.IsLandscape, pageSize);
                    localReport.LoadReportDefinition(reportStream);

                    if (reportData.SubreportName != null && reportData.SubreportFileName != null)
                    {
                        Stream subreportStream = GetReportDefinition(reportData.SubreportFileName, reportData.IsLandscape, pageSize);
                        localReport.LoadSubreportDefinition(reportData.SubreportName, subreportStream);
                    }

                    localReport.DataSources.Clear();
                    foreach (ReportDataSource reportDataSource in reportDataSources)
                    {
                        localReport.DataSources.Add(reportDataSource);
                    }

                    localReport.SetParameters(reportParameters);
                }, context);

                // PaperSize is in hundredths of an inch, so for example Letter's 850 by 1100 is
                // 8.5 by 11 inches.
                PaperSize paperSize = GetPaperSizeFromPrinterPageSize(pageSize);

                var reportPrintDocument = new ReportPrintDocument(localReport, paperSize);

                // With Collate set, each copy is printed as a complete set before the next begins.
                var printerSettings = new PrinterSettings
                {
                    PrinterName = printerName,
                    Copies = numberOfCopies,
                    Collate = true
                };

                reportPrintDocument.PrinterSettings = printerSettings;
                // Orientation comes from the report data and not from pageSize; the same flag also
                // swaps the page dimensions chosen in BuildDeviceInfo.
                reportPrintDocument.DefaultPageSettings.Landscape = reportData.IsLandscape;
                // Printing goes through the same lock and retry as loading, so a print job never
                // overlaps a load or render running on another thread.
                ExecuteWithRetry(() =>
                {
                    reportPrintDocument.Print();
                }, context);
				localReport.ReleaseSandboxAppDomain();

				return true;
            }
            catch (Exception e)
            {
				const string Commented = "PrintReport Error";
				Logger.LogAndSend(Commented, $@"{reportData?.ReportFileName} -> {printerName}: {e}", "ErrorLog.txt");

                return false;
            }
            finally
            {
                localReport?.Dispose();
            }
        }

        /// <summary>
        /// Writes the report to exportDirectory in the chosen format, creating the directory when
        /// needed. Returns false after logging any failure.
        /// </summary>
        public static bool ExportReport(
            ReportData reportData,
            PageSize pageSize,
            ExportType exportType,
            string exportDirectory,
            string exportFileName)
        {
            LocalReport? localReport = null;
            try
            {
                List<ReportDataSource> reportDataSources = BuildReportDataSources(reportData);
				List<ReportDataSource> subreportDataSources = BuildSubreportDataSources(reportData);
				List<ReportParameter> reportParameters = BuildReportParameters(reportData, printUsingMinimumInk: false);

				// Only PNG export adds an OutputFormat element; the other formats get the page
				// size alone.
				string deviceInfo = BuildDeviceInfo(pageSize, reportData.IsLandscape, isPng: exportType == ExportType.PNG);

				localReport = new LocalReport();

				localReport.DataSources.Clear();
				localReport.SubreportProcessing += (object sender, SubreportProcessingEventArgs subreportProcessingEventArgs) =>
				{
					subreportProcessingEventArgs.DataSources.Clear();

					if (subreportDataSources != null)
					{
						foreach (ReportDataSource reportDataSource in subreportDataSources)
						{
							subreportProcessingEventArgs.DataSources.Add(reportDataSource);
						}
					}
				};

				string context = $"ExportReport ({exportType}): {reportData?.ReportFileName}";
				ExecuteWithRetry(() =>
				{
					Stream reportStream = GetReportDefinition(reportData.ReportFileName, reportData.IsLandscape, pageSize);
					localReport.LoadReportDefinition(reportStream);

					if (reportData.SubreportName != null && reportData.SubreportFileName != null)
					{
						Stream subreportStream = GetReportDefinition(reportData.SubreportFileName, reportData.IsLandscape, pageSize);
						localReport.LoadSubreportDefinition(reportData.SubreportName, subreportStream);
					}

					localReport.DataSources.Clear();
					foreach (ReportDataSource reportDataSource in reportDataSources)
					{
						localReport.DataSources.Add(reportDataSource);
					}

					if (reportParameters != null)
					{
						localReport.SetParameters(reportParameters);
					}
				}, context);

				// The format string names the renderer and the extension names the output file. An
				// unrecognized ExportType leaves both empty, so the non-PNG branch runs with an
				// empty format and, for a file name such as "report", a target named "report.".
				string format;
                string fileExtension;
                switch (exportType)
                {
                    case ExportType.PDF:
                        format = "PDF";
                        fileExtension = "pdf";
                        break;
                    case ExportType.PNG:
                        format = "Image";
                        fileExtension = "png";
                        break;
                    case ExportType.DOCX:
                        format = "Word";
                        fileExtension = "doc";
                        break;
                    case ExportType.XLS:
                        format = "Excel";
                        fileExtension = "xls";
                        break;
                    default:
                        format = string.Empty;
                        fileExtension = string.Empty;
                        break;
                }

                // Does nothing when the directory already exists.
                Directory.CreateDirectory(exportDirectory);

                if (exportType == ExportType.PNG)
                {
                    // Removes page files left by an earlier PNG export of the same name, so a
                    // shorter report leaves no extra pages behind; the bare file name without a
                    // page suffix is not matched.
                    DeleteFilesStartingWithFileNameEndingWithFileNameExtension(exportDirectory, exportFileName, fileExtension);
                    ExecuteWithRetry(() =>
                    {
                        var pageStreams = new List<Stream>();
                        try
                        {
                            // The image renderer asks for one stream per page through this
                            // callback. The file suffix is the last underscore-separated part of
                            // the stream name, so a stream named "Report_2" with exportFileName
                            // "Invoice" becomes "Invoice_2.png", and a name with no underscore
                            // such as "page" becomes "Invoice_page.png".
                            localReport.Render(format,
                            deviceInfo,
                            (name, fileNameExtension, encoding, mimeType, willSeek) =>
                            {
                                string[] fileBits = name.Split('_');
                                string fileEnding = fileBits.Length == 0 ? string.Empty : "_" + fileBits[fileBits.Length - 1];

                                // FileMode.Create overwrites a file that already has this name.
                                var pageFile = new FileStream(Path.Combine(exportDirectory, exportFileName + $"{fileEnding}.{fileExtension}"), FileMode.Create);
                                pageStreams.Add(pageFile);
                                return pageFile;
                            },
                            out _);
                        }
                        finally
                        {
                            // Each page file is closed even when rendering throws, so a retry can
                            // recreate the same files.
                            foreach (Stream stream in pageStreams)
                            {
                                stream.Dispose();
                            }
                        }
                    }, context);
                }
                else
                {
                    // Every format other than PNG renders to a single byte array that is written
                    // to one file.
                    byte[] bytes = ExecuteWithRetry(() => localReport.Render(format, deviceInfo, out _, out _, out _, out _, out _), context);

                    using (var file = new FileStream(Path.Combine(exportDirectory, exportFileName + "." + fileExtension), FileMode.Create))
                    {
                        file.Write(bytes, 0, bytes.Length);
                    }
                }

				localReport.ReleaseSandboxAppDomain();

				return true;
            }
            catch (Exception e)
            {
				const string Commented = "ExportReport Error";
				Logger.LogAndSend(Commented, $@"{reportData?.ReportFileName} -> {exportType}: {e}", "ErrorLog.txt");

                return false;
            }
            finally
            {
                localReport?.Dispose();
            }
        }

        /// <summary>
        /// Adapts an Action to the generic version by returning a default object, so both forms
        /// share one lock and one retry loop.
        /// </summary>
        private static void ExecuteWithRetry(Action renderAction, string context)
        {
            ExecuteWithRetry<object>(() =>
            {
                renderAction();
                return default;
            }, context);
        }

        /// <summary>
        /// Perform the rendering call with retry. Accepts "context" = report path + params so it may be logged.
        /// </summary>
        private static T ExecuteWithRetry<T>(Func<T> renderFunction, string context)
        {
            // Waits with no timeout; the slot is held across every attempt and the sleeps between
            // them.
            _reportRenderLock.Wait();
            try
            {
                // Traced with three attempts: a failure on attempt 1 sleeps 200 ms, a failure on
                // attempt 2 sleeps 400 ms, and a failure on attempt 3 fails the attempt filter, so
                // the exception leaves the method after the finally releases the lock.
                for (int attempt = 1; attempt <= MAX_RENDER_ATTEMPTS; attempt++)
                {
                    try
                    {
                        // Exceptions other than LocalProcessingException are not retried and
                        // propagate at once.
                        return renderFunction();
                    }
				    catch (LocalProcessingException) when (IsRuntimeFolderMissing())
				    {
					    // This filter is tested before the retry filter, so when the core library
					    // file the process loaded is gone from disk, no retry is made and the
					    // failure is reported with that library's directory.
					    throw new ReportRuntimeChangedException(Path.GetDirectoryName(typeof(object).Assembly.Location));
				    }
                    catch (LocalProcessingException) when (attempt < MAX_RENDER_ATTEMPTS)
                    {
                        // Wait a bit before trying again to ensure the exclusive lock is released
                        Thread.Sleep(TimeSpan.FromMilliseconds(_retryBaseDelay.TotalMilliseconds * attempt));
                    }
                }

                // The last attempt either returns or throws, so this line is reached only if that
                // stops holding; it exists because every path must return or throw.
                throw new InvalidOperationException("Report render retry loop exited unexpectedly.");
            }
            finally
            {
                _reportRenderLock.Release();
            }
        }

	    /// <summary>
	    /// True only when the core library has a known file path and that file no longer exists; an
	    /// empty Location counts as not missing.
	    /// </summary>
	    private static bool IsRuntimeFolderMissing()
	    {
		    string path = typeof(object).Assembly.Location;
		    return !string.IsNullOrEmpty(path) && !File.Exists(path);
	    }

	    /// <summary>
	    /// One ReportDataSource per dictionary entry; each key becomes a dataset name, which has to
	    /// match a dataset name in the definition for the data to bind.
	    /// </summary>
	    private static List<ReportDataSource> BuildReportDataSources(ReportData reportData)
        {
            var reportDataSources = new List<ReportDataSource>();
            foreach (string key in reportData.ReportDataSources.Keys)
            {
                reportDataSources.Add(new ReportDataSource(key, reportData.ReportDataSources[key]));
            }

            return reportDataSources;
        }

        private static List<ReportDataSource> BuildSubreportDataSources(ReportData reportData)
        {
            var reportDataSources = new List<ReportDataSource>();
            foreach (string key in reportData.SubreportDataSources.Keys)
            {
                reportDataSources.Add(new ReportDataSource(key, reportData.SubreportDataSources[key]));
            }

            return reportDataSources;
        }

        /// <summary>
        /// Null parameter values become an empty string and all others are passed as their ToString
        /// text, with the global parameters appended last.
        /// </summary>
        private static List<ReportParameter> BuildReportParameters(ReportData reportData, bool printUsingMinimumInk)
        {
            var reportParameters = new List<ReportParameter>();
            foreach (string key in reportData.Parameters.Keys)
            {
                reportParameters.Add(new ReportParameter(key, reportData.Parameters[key] == null ? string.Empty : reportData.Parameters[key].ToString()));
            }

            ConvertGlobalParametersIntoRdlcParameters(reportData, reportParameters, printUsingMinimumInk);

            return reportParameters;
        }

        /// <summary>
        /// Builds the device-info XML from page size and orientation. For example, Letter in
        /// landscape gives
        /// "&lt;DeviceInfo&gt;&lt;PageHeight&gt;8.50in&lt;/PageHeight&gt;&lt;PageWidth&gt;11.00in&lt;/PageWidth&gt;&lt;/DeviceInfo&gt;",
        /// with height and width swapped for portrait.
        /// </summary>
        private static string BuildDeviceInfo(PageSize pageSize, bool isLandscape, bool isPng)
        {
            string deviceInfo = "<DeviceInfo>";

            if (isPng)
            {
                deviceInfo += "<OutputFormat>PNG</OutputFormat>";
            }

            switch (pageSize)
            {
                case PageSize.Letter:
                    deviceInfo += isLandscape ? "<PageHeight>8.50in</PageHeight><PageWidth>11.00in</PageWidth>" : "<PageHeight>11.00in</PageHeight><PageWidth>8.50in</PageWidth>";
                    break;
                case PageSize.Legal:
                    deviceInfo += isLandscape ? "<PageHeight>8.50in</PageHeight><PageWidth>14.00in</PageWidth>" : "<PageHeight>14.00in</PageHeight><PageWidth>8.50in</PageWidth>";
                    break;
                case PageSize.A4:
                    deviceInfo += isLandscape ? "<PageHeight>8.27in</PageHeight><PageWidth>11.69in</PageWidth>" : "<PageHeight>11.69in</PageHeight><PageWidth>8.27in</PageWidth>";
                    break;
                // Receipt, Label and any other value get Letter dimensions here, even though
                // GetReportDefinition picks their own resource folders.
                default:
                    deviceInfo += isLandscape ? "<PageHeight>8.50in</PageHeight><PageWidth>11.00in</PageWidth>" : "<PageHeight>11.00in</PageHeight><PageWidth>8.50in</PageWidth>";
                    break;
            }

            deviceInfo += "</DeviceInfo>";

            return deviceInfo;
        }

        /// <summary>
        /// Appends eight fixed parameters, but only when the report data says it uses global
        /// parameters.
        /// </summary>
        private static void ConvertGlobalParametersIntoRdlcParameters(ReportData reportData, List<ReportParameter> reportParameters, bool printUsingMinimumInk)
        {
            if (reportData == null)
            {
                return;
            }

            if (!reportData.IsUsingGlobalParameters)
            {
                return;
            }

            if (reportParameters == null)
            {
                return;
            }

            // A null logo or event name is sent as a single space rather than null, and the logo
            // bytes are passed as base64 text.
            reportParameters.Add(new ReportParameter("AccountLogo", reportData.AccountLogo == null ? " " : Convert.ToBase64String(reportData.AccountLogo)));
            reportParameters.Add(new ReportParameter("EventName", reportData.EventName == null ? " " : reportData.EventName));
            reportParameters.Add(new ReportParameter("EventDateRange", reportData.EventDateRange));
            reportParameters.Add(new ReportParameter("DriverDisplay", reportData.DriverDisplay));
            reportParameters.Add(new ReportParameter("VehicleTypeDisplay", reportData.VehicleTypeDisplay));
            reportParameters.Add(new ReportParameter("FinalRoundDisplayText", reportData.FinalRoundDisplayText));
            // bool.ToString gives "True" or "False".
            reportParameters.Add(new ReportParameter("IsPermanentNumberGraphicsShown", reportData.IsPermanentNumberGraphicsShown.ToString()));
            reportParameters.Add(new ReportParameter("PrintUsingMinimumInk", printUsingMinimumInk.ToString()));
        }

        /// <summary>
        /// Values are in hundredths of an inch: A4 is 8.27 by 11.69 inches and Receipt is 3 by 6
        /// inches. Label and any other value fall back to Letter.
        /// </summary>
        private static PaperSize GetPaperSizeFromPrinterPageSize(PageSize pageSize)
        {
            switch (pageSize)
            {
                case PageSize.Letter:
                    return new PaperSize("Letter", 850, 1100);
                case PageSize.Legal:
                    return new PaperSize("Legal", 850, 1400);
                case PageSize.A4:
                    return new PaperSize("A4", 827, 1169);
                case PageSize.Receipt:
                    return new PaperSize("Receipt", 300, 600);
            }

            return new PaperSize("Letter", 850, 1100);
        }

        /// <summary>
        /// Loads the embedded RDLC for the passed-in reportName and paper size, falling back from Legal to Letter when no Legal version exists
        /// </summary>
        private static Stream GetReportDefinition(string reportName, bool isLandscape, PageSize pageSize)
        {
            // The resource name is built from the folder and the report name; for example, Legal
            // and "Invoice.rdlc" give "TorteRex.Reporting.Rdlc.Reports.Legal.Invoice.rdlc".
            string paperSizeFolder = string.Empty;
            switch (pageSize)
            {
                case PageSize.Letter:
                    paperSizeFolder = "Letter";
                    break;
                case PageSize.Legal:
                    paperSizeFolder = "Legal";
                    break;
                case PageSize.A4:
                    paperSizeFolder = "A4";
                    break;
                case PageSize.Receipt:
                    paperSizeFolder = "Receipt";
                    break;
                case PageSize.Label:
                    paperSizeFolder = "Label";
                    break;
                default:
                    paperSizeFolder = "Letter";
                    break;
            }

            // Resources are looked up in the assembly returned by GetCallingAssembly, so the
            // report definitions must be embedded in that assembly.
            Assembly assembly = Assembly.GetCallingAssembly();
			Stream outputStream = assembly.GetManifestResourceStream(string.Format("TorteRex.Reporting.Rdlc.Reports.{0}.{1}", paperSizeFolder, reportName));

            // Only Legal has a fallback; a missing A4, Receipt or Label definition is not retried
            // under Letter.
            if (outputStream == null && paperSizeFolder == "Legal")
            {
                paperSizeFolder = "Letter";
                outputStream = assembly.GetManifestResourceStream(string.Format("TorteRex.Reporting.Rdlc.Reports.{0}.{1}", paperSizeFolder, reportName));
            }

            // The logged name is the last one tried, which is the Letter name after a failed Legal
            // fallback; null is still returned to the caller.
            if (outputStream == null)
            {
                Logger.LogAndSend("GetReportDefinition Error", string.Format("TorteRex.Reporting.Rdlc.Reports.{0}.{1}", paperSizeFolder, reportName) + " not found", "ErrorLog.txt");
            }

            return outputStream;
        }

        private static void DeleteFilesStartingWithFileNameEndingWithFileNameExtension(string filePath, string fileName, string fileNameExtension)
        {
            try
            {
                // For fileName "Invoice" and extension "png" the pattern is "Invoice_*.png", which
                // matches the per-page files the PNG export writes.
                foreach (string file in Directory.GetFiles(filePath, fileName + "_*." + fileNameExtension))
                {
                    File.Delete(file);
                }
            }
            catch
            {
                // It's possible for file deletion to fail if the user currently has a file open. It's fine though, not essential.
            }
        }
    }
}
