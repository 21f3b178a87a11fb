/*
 * Answers two kinds of device requests that arrive through the service module: one returns the
 * current live display settings, the other returns a lineup report rendered as a PDF. Both
 * handlers return early unless the service is hosting connections, then cast the plain EventArgs
 * to the matching ServerRequestEventArgs type. Each builds its response from ScoringEngineGlobal
 * state and replies on the DeviceConnection the request came from. The lineup handler builds and
 * renders the report on the application's dispatcher thread and sends it afterwards, while the
 * settings handler does all its work on the calling thread.
 */
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.Logging;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Rdlc;
using System;
using System.Linq;
using System.Windows;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ServiceHelper
    {
        /// <summary>
        /// Callers must pass a ServerRequestEventArgs&lt;LiveSettingRequest&gt;, because the cast
        /// below throws InvalidCastException otherwise and nothing in this method catches it.
        /// </summary>
        public static void SendLiveSettingResponse(EventArgs e)
        {
            // When no connections are hosted, the method returns before building anything, so the
            // requesting device gets no reply at all.
            if (!IsServiceHostingConnections()) return;

            var args = (ServerRequestEventArgs<LiveSettingRequest>)e;
            var liveSettingRequest = args.Request;

            var liveSettingResponse = new LiveSettingResponse();
            // Enum settings are translated from the model's types to the service contract's types
            // through the converter helpers, one call per setting.
            liveSettingResponse.SoftwareEdition = ConvertModelSoftwareEditionToServiceSoftwareEdition(ScoringEngineGlobal.SoftwareEdition);
            liveSettingResponse.PlanType = ConvertViewModelPlanTypeToServicePlanType(ScoringEngineGlobal.PlanType);
            liveSettingResponse.DragLaneType = ConvertModelDragLaneTypeToServiceDragLaneType(ScoringEngineGlobal.DragLaneType);
            liveSettingResponse.DriverDisplayType = ConvertModelDriverDisplayTypeToServiceDriverDisplayType(ScoringEngineGlobal.DriverDisplayType);
            liveSettingResponse.VehicleType = ConvertModelVehicleTypeToServiceVehicleType(ScoringEngineGlobal.VehicleType);
            liveSettingResponse.TemperatureDisplayType = ConvertModelTemperatureDisplayTypeToServiceTemperatureDisplayType(ScoringEngineGlobal.TemperatureDisplayType);
            // Assigned without a converter, so the model and the service contract share this one
            // type.
            liveSettingResponse.MeasurementUnitType = ScoringEngineGlobal.MeasurementUnitType;

            // Update if the decoder sector count changes
            liveSettingResponse.Sector1Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 1).FirstOrDefault()?.Name ?? "Sector 1";
            // Each of the 20 fixed sector slots takes the Name of the first decoder sector whose
            // Number matches, falling back to "Sector N" when there is no match or the Name is
            // null. For example, if only sectors 1 and 3 exist, Sector2Name becomes "Sector 2". If
            // two sectors share a number, list order decides, and sectors numbered above 20 are
            // never sent.
            liveSettingResponse.Sector2Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 2).FirstOrDefault()?.Name ?? "Sector 2";
            liveSettingResponse.Sector3Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 3).FirstOrDefault()?.Name ?? "Sector 3";
            liveSettingResponse.Sector4Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 4).FirstOrDefault()?.Name ?? "Sector 4";
            liveSettingResponse.Sector5Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 5).FirstOrDefault()?.Name ?? "Sector 5";
            liveSettingResponse.Sector6Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 6).FirstOrDefault()?.Name ?? "Sector 6";
            liveSettingResponse.Sector7Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 7).FirstOrDefault()?.Name ?? "Sector 7";
            liveSettingResponse.Sector8Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 8).FirstOrDefault()?.Name ?? "Sector 8";
            liveSettingResponse.Sector9Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 9).FirstOrDefault()?.Name ?? "Sector 9";
            liveSettingResponse.Sector10Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 10).FirstOrDefault()?.Name ?? "Sector 10";
            liveSettingResponse.Sector11Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 11).FirstOrDefault()?.Name ?? "Sector 11";
            liveSettingResponse.Sector12Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 12).FirstOrDefault()?.Name ?? "Sector 12";
            liveSettingResponse.Sector13Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 13).FirstOrDefault()?.Name ?? "Sector 13";
            liveSettingResponse.Sector14Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 14).FirstOrDefault()?.Name ?? "Sector 14";
            liveSettingResponse.Sector15Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 15).FirstOrDefault()?.Name ?? "Sector 15";
            liveSettingResponse.Sector16Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 16).FirstOrDefault()?.Name ?? "Sector 16";
            liveSettingResponse.Sector17Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 17).FirstOrDefault()?.Name ?? "Sector 17";
            liveSettingResponse.Sector18Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 18).FirstOrDefault()?.Name ?? "Sector 18";
            liveSettingResponse.Sector19Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 19).FirstOrDefault()?.Name ?? "Sector 19";
            liveSettingResponse.Sector20Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 20).FirstOrDefault()?.Name ?? "Sector 20";

            // Update if the decoder segment count changes
            liveSettingResponse.Segment1Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 1).FirstOrDefault()?.Name ?? "Segment 1";
            // Segments fill their 20 slots in the same way as sectors: first match by Number,
            // otherwise the fallback "Segment N".
            liveSettingResponse.Segment2Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 2).FirstOrDefault()?.Name ?? "Segment 2";
            liveSettingResponse.Segment3Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 3).FirstOrDefault()?.Name ?? "Segment 3";
            liveSettingResponse.Segment4Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 4).FirstOrDefault()?.Name ?? "Segment 4";
            liveSettingResponse.Segment5Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 5).FirstOrDefault()?.Name ?? "Segment 5";
            liveSettingResponse.Segment6Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 6).FirstOrDefault()?.Name ?? "Segment 6";
            liveSettingResponse.Segment7Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 7).FirstOrDefault()?.Name ?? "Segment 7";
            liveSettingResponse.Segment8Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 8).FirstOrDefault()?.Name ?? "Segment 8";
            liveSettingResponse.Segment9Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 9).FirstOrDefault()?.Name ?? "Segment 9";
            liveSettingResponse.Segment10Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 10).FirstOrDefault()?.Name ?? "Segment 10";
            liveSettingResponse.Segment11Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 11).FirstOrDefault()?.Name ?? "Segment 11";
            liveSettingResponse.Segment12Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 12).FirstOrDefault()?.Name ?? "Segment 12";
            liveSettingResponse.Segment13Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 13).FirstOrDefault()?.Name ?? "Segment 13";
            liveSettingResponse.Segment14Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 14).FirstOrDefault()?.Name ?? "Segment 14";
            liveSettingResponse.Segment15Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 15).FirstOrDefault()?.Name ?? "Segment 15";
            liveSettingResponse.Segment16Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 16).FirstOrDefault()?.Name ?? "Segment 16";
            liveSettingResponse.Segment17Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 17).FirstOrDefault()?.Name ?? "Segment 17";
            liveSettingResponse.Segment18Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 18).FirstOrDefault()?.Name ?? "Segment 18";
            liveSettingResponse.Segment19Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 19).FirstOrDefault()?.Name ?? "Segment 19";
            liveSettingResponse.Segment20Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 20).FirstOrDefault()?.Name ?? "Segment 20";

            // The reply goes to args.DeviceConnection, so only the device that asked receives it.
            // If ServiceModule is null, the null-conditional skips the send and the response is
            // silently dropped.
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLiveSettingResponse(args.DeviceConnection, liveSettingResponse);
        }

        /// <summary>
        /// Builds the lineup report that the request describes, renders it to PDF bytes and sends
        /// them to the requesting device. Any exception, including a wrong EventArgs type, is
        /// caught and logged, and no error reply is sent to the device.
        /// </summary>
        public static void SendLineupReportPDFResponse(EventArgs e)
        {
            try
            {

                if (!IsServiceHostingConnections()) return;

                var args = (ServerRequestEventArgs<LineupReportPDFRequest>)e;

                var lineupReportPDFRequest = args.Request;

                // Declared outside the lambda so the dispatcher callback can assign it and the
                // code after Invoke can read it. It stays null if the callback produces no bytes.
                byte[] reportPDF = null;

                // Dispatcher.Invoke is synchronous: this thread blocks until the lambda finishes
                // on the dispatcher thread, so reportPDF is already set when the null check below
                // runs. An exception thrown inside the lambda is rethrown from Invoke and reaches
                // the catch block.
                ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                {
                    // The request supplies what to report: event, round, race IDs and report type.
                    // The remaining flags come from the global lineup display options, so the PDF
                    // follows the application's current lineup settings rather than anything the
                    // device asks for.
                    var reportData =  ReportHelper.GetLineupReportData(
                        lineupReportPDFRequest.EventLID,
                        lineupReportPDFRequest.RoundLID,
                        lineupReportPDFRequest.RaceLIDs,
                        lineupReportPDFRequest.LineupReportType,
                        ScoringEngineGlobal.IsGridRowVisibleOnLineups,
                        ScoringEngineGlobal.IsRaceClassVisibleOnLineups,
                        ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed,
                        ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups,
                        ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups,ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);

                    // Page size follows the primary printer's setting, converted to the reporting
                    // library's page-size type.
                    reportPDF = RdlcReportingManager.GeneratePDFReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize));

                    
                });

                // If rendering produced no bytes, the method returns without sending a response.
                if (reportPDF == null) return;

                var reportPDFResponse = new ReportPDFResponse()
                {
                    ReportPDF = reportPDF
                };

                // Sent as the shared ReportPDFResponse type. As with the settings reply, a null
                // ServiceModule means nothing is sent.
                ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendReportPDFResponse(args.DeviceConnection, reportPDFResponse);
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, goes to ErrorLog.txt through
                // Logger.LogAndSend; the method then returns normally.
                Logger.LogAndSend("SendLineupReportPDFResponse Error", ex.ToString(), "ErrorLog.txt");
            }
        }
    }
}
