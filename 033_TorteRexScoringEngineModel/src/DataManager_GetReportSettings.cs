/*
 * Reads the report settings row without change tracking, for callers that need a single settings
 * record.
 */
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
  public partial class DataManager
  {
    public ReportSetting? GetReportSetting()
    {
      ReportSetting? returnVal;

      using (var context = CreateScoringEngineDBContext())
      {
        returnVal = context.ReportSettings
                                .AsNoTracking()
                                .Select(reportSettings => reportSettings)
                                .SingleOrDefault();
      }

      return returnVal;
    }
  }
}
