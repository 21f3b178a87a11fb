/*
 * Exposes a view's WinForms ReportViewer to code holding only this interface.
 */
using Microsoft.Reporting.WinForms;

namespace TorteRex.ScoringEngine.ViewModel.Interfaces
{
  public interface IReportView
  {
    ReportViewer ReportViewer { get; }
  }
}
