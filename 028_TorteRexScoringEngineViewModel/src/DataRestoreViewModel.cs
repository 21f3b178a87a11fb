using TorteRex.Cloud.Objects.Methods.CloudGetData;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class DataRestoreViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Constructors

        public DataRestoreViewModel()
        {
            Initialize();
        }

        #endregion Constructors

        #region Public Interface

        public void Load()
        {

        }

        #endregion Public Interface

        #region Methods

        private void Initialize()
        {

        }

        #endregion Methods

        #region Commands

        private CommandStub _analyzeCommand;

        public ICommand AnalyzeCommand
        {
            get
            {
                if (_analyzeCommand == null)
                {
                    _analyzeCommand = new CommandStub();
                    _analyzeCommand.OnExecuting += new CommandStub.ExecutingEventHandler(analyzeCommand_OnExecuting);
                }

                return _analyzeCommand;
            }
        }

        private void analyzeCommand_OnExecuting(object parameter)
        {
#region AnalyzeCommand

            try
            {
                var request = new CloudGetDataRestoreRequest();
                var response = ScoringEngineGlobal.CloudWorker.SendCloudGetDataRestoreRequest(request);
                var data = response?.data?.data;
                int classCount = data?.classes?.Count() ?? 0;
                int driverCount = data?.drivers?.Count() ?? 0;

                ScoringEngineGlobal.ShowInformationMessage("Analyze", $"Currently there are {classCount} classes and {driverCount} drivers in the cloud that can be restored at this time.");
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("Analyze", ex.ToString());
            }

#endregion
        }

        private CommandStub _restoreCommand;

        public ICommand RestoreCommand
        {
            get
            {
                if (_restoreCommand == null)
                {
                    _restoreCommand = new CommandStub();
                    _restoreCommand.OnExecuting += new CommandStub.ExecutingEventHandler(restoreCommand_OnExecuting);
                }

                return _restoreCommand;
            }
        }

        private void restoreCommand_OnExecuting(object parameter)
        {
#region RestoreCommand

            if (!ScoringEngineGlobal.CloudWorker.IsAPIVerified)
            {
                ScoringEngineGlobal.ShowErrorMessage("Restore", "ScoringEngine is unable to communicate with the cloud servers at this time.  Check your internet connection and try again.");

                return;
            }
            
            if (ScoringEngineGlobal.CloudWorker.CloudSyncsLeft > 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Restore", "ScoringEngine is unable to perform a restore until all current records are synced up.  Check your syncing status and try again once finished.");

                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();

            try
            {
                #if !DEBUG
                ScoringEngineGlobal.CloudWorker.IsOffForRacing = true;
                #endif

                var request = new CloudGetDataRestoreRequest();
                var response = ScoringEngineGlobal.CloudWorker.SendCloudGetDataRestoreRequest(request);
                var data = response?.data?.data;

                if (data == null)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Restore", "There is no data to restore at this time.");

                    return;
                }

                var globalClassCategories = ScoringEngineGlobal.DataManager.GetGlobalRaceClassCategories();
                var globalClasses = ScoringEngineGlobal.DataManager.GetGlobalRaceClasses();
                var localClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();

                foreach (var cloudRaceClass in data.classes)
                {
                    if (cloudRaceClass.color == null)
                    {
                        cloudRaceClass.color = "01B2F0";
                    }

                    if (cloudRaceClass.global_race_class_category_id == null)
                    {
                        cloudRaceClass.global_race_class_category_id = globalClassCategories.Where(x => x.SoftwareEdition == ScoringEngineGlobal.SoftwareEdition && x.Name == "Other").FirstOrDefault()?.ID;
                    }

                    var raceClass = localClasses.Where(x => x.ID == cloudRaceClass.id).FirstOrDefault();

                    if (raceClass == null)
                    {
                        raceClass = ScoringEngineGlobal.DataManager.CreateRaceClass(cloudRaceClass.id, cloudRaceClass.guid, true, cloudRaceClass.name, null, $"#{cloudRaceClass.color}", cloudRaceClass.notes, cloudRaceClass.global_race_class_category_id.Value, cloudRaceClass.global_race_class_id);

                        PlanTypeHelper.CreateRaceClassDefaultSetting(raceClass.LID);

                        localClasses.Add(raceClass);
                    }
                    else
                    {
                        raceClass.GlobalRaceClassCategoryID = cloudRaceClass.global_race_class_category_id ?? 0;
                        raceClass.GlobalRaceClassID = cloudRaceClass.global_race_class_id;
                        raceClass.Name = cloudRaceClass.name;
                        raceClass.Color = $"#{cloudRaceClass.color}";
                        raceClass.Notes = cloudRaceClass.notes;

                        ScoringEngineGlobal.DataManager.UpdateRaceClass(raceClass);
                    }   
                }

                var localDrivers = ScoringEngineGlobal.DataManager.GetDrivers();
                var localProfiles = ScoringEngineGlobal.DataManager.GetDriverProfiles();

                foreach (var cloudDriver in data.drivers)
                {
                    var driver = localDrivers.Where(x => x.ID == cloudDriver.id).FirstOrDefault();

                    if (driver == null)
                    {
                        driver = ScoringEngineGlobal.DataManager.CreateDriver(cloudDriver.id, cloudDriver.guid, cloudDriver.pgid, null, cloudDriver.first_name, cloudDriver.last_name, cloudDriver.nick_name, cloudDriver.phonetic_name, null, null, cloudDriver.ability);

                        localDrivers.Add(driver);

                        ScoringEngineGlobal.DataManager.CreateDriverProfile(driver.LID, null, null, null, null, null, null, null, null, null, cloudDriver.country_id, null, null, null, null, null, null);
                        ScoringEngineGlobal.DataManager.CreateDriverMembership(driver.LID, null, null, null, null, FENNELIXSkillLevel.X, false, false, false, null, string.Empty, string.Empty, string.Empty, null, string.Empty, null, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null);

                    }
                    else
                    {
                        driver.FirstName = cloudDriver.first_name;
                        driver.LastName = cloudDriver.last_name;
                        driver.NickName = cloudDriver.nick_name;
                        driver.PhoneticName = cloudDriver.phonetic_name;
                        driver.Ability = cloudDriver.ability;

                        ScoringEngineGlobal.DataManager.UpdateDriver(driver);

                        var profile = localProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                        if (profile == null)
                        {
                            profile = ScoringEngineGlobal.DataManager.CreateDriverProfile(driver.LID, null, null, null, null, null, null, null, null, null, cloudDriver.country_id, null, null, null, null, null, null);
                        }
                        else
                        {
                            profile.CountryID = cloudDriver.country_id;

                            ScoringEngineGlobal.DataManager.UpdateDriverProfile(profile);
                        }
                    }
                }

                var localCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(localDrivers.Select(x => x.LID).ToList());
                var localTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByType(TransponderType.AMBTrackerX2);

                foreach (var cloudDriver in data.drivers)
                {
                    var driver = localDrivers.Where(x => x.ID == cloudDriver.id).FirstOrDefault();

                    if (driver != null && cloudDriver.classes != null)
                    {
                        foreach (var cloudRaceClass in cloudDriver.classes)
                        {
                            var raceClass = localClasses.Where(x => x.ID == cloudRaceClass.class_id).FirstOrDefault();

                            if (raceClass != null)
                            {
                                var carInformation = localCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();

                                if (carInformation == null)
                                {
                                    ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(driver.LID, raceClass.LID, null, "#000000", "#FFFFFF", null, null, null, null);
                                }

                                if (cloudRaceClass.transponders != null)
                                {
                                    var raceClassTransponders = localTransponders.Where(x => x.Type == TransponderType.AMBTrackerX2 && x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).ToList();

                                    foreach (var raceClassTransponder in raceClassTransponders)
                                    {
                                        raceClassTransponder.IsPrimary = false;

                                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(raceClassTransponder);
                                    }

                                    foreach (var cloudRaceClassTransponder in cloudRaceClass.transponders)
                                    {
                                        var raceClassTransponder = raceClassTransponders.Where(x => x.Type == TransponderType.AMBTrackerX2 && x.TransponderNumber == cloudRaceClassTransponder.transponder_number && x.CarID == (cloudRaceClassTransponder.car_id ?? 0)).FirstOrDefault();

                                        if (raceClassTransponder == null)
                                        {
                                            ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder(driver.LID, raceClass.LID, TransponderType.AMBTrackerX2, cloudRaceClassTransponder.is_primary == 1, cloudRaceClassTransponder.transponder_number, cloudRaceClassTransponder.car_id ?? 0);
                                        }
                                        else
                                        {
                                            raceClassTransponder.IsPrimary = cloudRaceClassTransponder.is_primary == 1;
                                            raceClassTransponder.TransponderNumber = cloudRaceClassTransponder.transponder_number;
                                            raceClassTransponder.CarID = cloudRaceClassTransponder.car_id ?? 0;

                                            ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(raceClassTransponder);
                                        }
                                    }
                                }
                            }          
                        }
                        
                    }
                }

                ScoringEngineGlobal.ShowInformationMessage("Restore", "The cloud restore is complete");
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("Restore", ex.ToString());
            }
            finally
            {
                ScoringEngineGlobal.CloudWorker.IsOffForRacing = false;
                ScoringEngineGlobal.OnAvailableRequest();
            }

#endregion
        }
     
        #endregion Commands

        #region IDataErrorInfo

        public string Error { get { return string.Empty; } }

        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        public string ValidateProperty( string propertyName )
        {
            return string.Empty;
        }
        #endregion IDataErrorInfo
    }
}
