/*
 * Drives a WPF screen for finding, creating, editing, archiving and restoring race classes, with
 * the view binding to its properties and commands and reading validation through IDataErrorInfo.
 * Search state (name text, category, archived flag) feeds SearchRaceClasses, which swaps
 * SearchRaceClassResults for a fresh query from ScoringEngineGlobal.DataManager. Edits go into a
 * separate working RaceClass in _editableRaceClass, which only reaches the data layer when the
 * save command runs, after which LoadClasses rebuilds every list and the saved class is reselected
 * by LID. Constructor order matters: Initialize creates the working object and search categories
 * before LoadClasses dereferences them. The global KeyPressed handler is attached in the
 * constructor and detached only by NavigateAway.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Besides bound state, it raises ClassChange whenever the selection is shown or changes, and
    /// offers a lazily built RaceClassDefaultSettingViewModel tied to this instance.
    /// </summary>
    public class RaceClassViewModel : ViewModelBase, IScoringEngineViewModel, System.ComponentModel.IDataErrorInfo
    {
        private bool _isEventWarningVisible;

        private bool _raceClassEditingVisible;
        private bool _raceClassEditingCancelVisible;
        private bool _raceClassSettingsVisible;

        private bool _searchRaceClassNameFocus;
        private string _searchRaceClassName;
        private ObservableCollection<GlobalRaceClassCategory> _searchGlobalRaceClassCategories;
        private GlobalRaceClassCategory _searchSelectedGlobalRaceClassCategory;
        private bool _showArchivedRaceClasses;

        private ObservableCollection<RaceClass> _searchRaceClassResults;
        private RaceClass _selectedRaceClass;

        /// <summary>
        /// False means the editor creates a new class on save; true means it updates the class
        /// copied in by the edit command. It also picks the editor caption and how
        /// LoadGlobalRaceClassesForGlobalRaceClassCategory chooses a default global class.
        /// </summary>
        private bool _isEditMode;

        private bool _editableRaceClassNameFocus;
        /// <summary>
        /// Working copy edited by the form; in edit mode it is a field-by-field copy of the
        /// selected class, so changes stay off the listed object until saved. It is replaced by a
        /// new RaceClass after every save or cancel.
        /// </summary>
        private RaceClass _editableRaceClass;
        private ObservableCollection<GlobalRaceClassCategory> _editableRaceClassGlobalRaceClassCategories;
        /// <summary>
        /// Category used by the last successful save; the create command reselects it so
        /// consecutive new classes keep the same category. It is matched by ID because the category
        /// list is rebuilt on each load.
        /// </summary>
        private GlobalRaceClassCategory _rememberLastSelectedRaceClassCategory;
        private GlobalRaceClassCategory _editableRaceClassSelectedGlobalRaceClassCategory;
        private ObservableCollection<GlobalRaceClass> _editableRaceClassGlobalRaceClasses;
        private GlobalRaceClass _editableRaceClassSelectedGlobalRaceClass;

        private RaceClassDefaultSettingViewModel _raceClassDefaultSettingViewModel;

        public bool IsEventWarningVisible
        {
            get { return _isEventWarningVisible; }
            set
            {
                if (value != _isEventWarningVisible)
                {
                    _isEventWarningVisible = value;
                    NotifyPropertyChanged("IsEventWarningVisible");
                }
            }
        }

        public bool RaceClassEditingVisible
        {
            get { return _raceClassEditingVisible; }
            set
            {
                if (value != _raceClassEditingVisible)
                {
                    _raceClassEditingVisible = value;
                    NotifyPropertyChanged("RaceClassEditingVisible");
                }
            }
        }

        public bool RaceClassEditingCancelVisible
        {
            get { return _raceClassEditingCancelVisible; }
            set
            {
                if (value != _raceClassEditingCancelVisible)
                {
                    _raceClassEditingCancelVisible = value;
                    NotifyPropertyChanged("RaceClassEditingCancelVisible");
                }
            }
        }

        public bool RaceClassSettingsVisible
        {
            get { return _raceClassSettingsVisible; }
            set
            {
                if (_raceClassSettingsVisible != value)
                {
                    _raceClassSettingsVisible = value;
                    NotifyPropertyChanged("RaceClassSettingsVisible");
                }
            }
        }

        /// <summary>
        /// Unlike most setters here, it raises the change even when the value is unchanged, so
        /// setting true again still notifies the view after focus has moved elsewhere.
        /// </summary>
        public bool SearchRaceClassNameFocus
        {
            get { return _searchRaceClassNameFocus; }
            set
            {
                _searchRaceClassNameFocus = value;
                NotifyPropertyChanged("SearchRaceClassNameFocus");
            }
        }

        public string SearchRaceClassName
        {
            get { return _searchRaceClassName; }
            set
            {
                if (value != _searchRaceClassName)
                {
                    _searchRaceClassName = value;
                    NotifyPropertyChanged("SearchRaceClassName");
                    // Each text change runs a new data query with the current category and
                    // archived flag, so results follow typing without an explicit search command.
                    SearchRaceClasses(_searchRaceClassName, _searchSelectedGlobalRaceClassCategory.ID, _showArchivedRaceClasses);
                }
            }
        }

        public ObservableCollection<GlobalRaceClassCategory> SearchGlobalRaceClassCategories
        {
            get { return _searchGlobalRaceClassCategories; }
            set
            {
                if (value != _searchGlobalRaceClassCategories)
                {
                    _searchGlobalRaceClassCategories = value;
                    NotifyPropertyChanged("SearchGlobalRaceClassCategories");
                }
            }
        }

        public GlobalRaceClassCategory SearchSelectedGlobalRaceClassCategory
        {
            get { return _searchSelectedGlobalRaceClassCategory; }
            set
            {
                if (value != _searchSelectedGlobalRaceClassCategory)
                {
                    _searchSelectedGlobalRaceClassCategory = value;
                    NotifyPropertyChanged("SearchSelectedGlobalRaceClassCategory");
                    // Changing the category re-runs the search the same way; ID 0 is the ID given
                    // to the "All" entry added in Initialize.
                    SearchRaceClasses(_searchRaceClassName, _searchSelectedGlobalRaceClassCategory.ID, _showArchivedRaceClasses);
                }
            }
        }
        
        public ObservableCollection<RaceClass> SearchRaceClassResults
        {
            get { return _searchRaceClassResults; }
            set 
            {
                if (value != _searchRaceClassResults)
                {
                    _searchRaceClassResults = value;
                    NotifyPropertyChanged("SearchRaceClassResults");
                }
            }
        }

        public RaceClass SelectedRaceClass
        {
            get { return _selectedRaceClass; }
            set
            {
                if (value != _selectedRaceClass)
                {
                    _selectedRaceClass = value;
                    NotifyPropertyChanged("SelectedRaceClass");
                    // IsActive is computed from the selection, so it must be re-announced whenever
                    // the selection changes.
                    NotifyPropertyChanged("IsActive");

                    // Showing details also raises ClassChange, so listeners hear about every new
                    // selection, including a change to null.
                    ViewRaceClassDetails();
                }
            }
        }

        /// <summary>
        /// Reports false when nothing is selected, so bound controls treat an empty selection as
        /// inactive.
        /// </summary>
        public bool IsActive 
        {
            get
            {
                if (_selectedRaceClass == null)
                    return false;
                return _selectedRaceClass.IsActive; 
            }
        }

        public string EditableRaceClassLabel
        {
            get
            {
                if (_isEditMode)
                {
                    return "Edit Class";
                }
                return "Create Class";
            }
        }

        public bool EditableRaceClassNameFocus
        {
            get { return _editableRaceClassNameFocus; }
            set
            {
                _editableRaceClassNameFocus = value;
                NotifyPropertyChanged("EditableRaceClassNameFocus");
            }
        }

        public string EditableRaceClassName
        {
            get { return _editableRaceClass.Name; }
            set
            {
                // Capitalization runs before the comparison, so the stored and compared value is
                // the adjusted text and a change that only differs in letter case may be absorbed.
                if (ScoringEngineGlobal.ApplySmartCapitalization)
                {
                    value = Helpers.DisplayHelper.ApplySmartCapitalization(value);
                }

                if (value != _editableRaceClass.Name)
                {
                    _editableRaceClass.Name = value;
                    NotifyPropertyChanged("EditableRaceClassName");
                }
            }
        }

        public string EditableRaceClassAbbreviation
        {
            get { return _editableRaceClass.Abbreviation; }
            set
            {
                if (_editableRaceClass.Abbreviation != value)
                {
                    _editableRaceClass.Abbreviation = value;
                    NotifyPropertyChanged("EditableRaceClassAbbreviation");
                }
            }
        }
        
        /// <summary>
        /// Falls back to the default colour string both before a working object exists and when the
        /// class has no colour saved; the setter itself writes to the working object directly.
        /// </summary>
        public string EditableRaceClassColor
        {
            get
            {
                if (_editableRaceClass == null)
                    return "#01B2F0";
                if (_editableRaceClass.Color == null)
                    return "#01B2F0";
                return _editableRaceClass.Color;
            }
            set
            {
                if (_editableRaceClass.Color != value)
                {
                    _editableRaceClass.Color = value;
                    NotifyPropertyChanged("EditableRaceClassColor");
                }
            }
        }

        public string EditableRaceClassNotes
        {
            get { return _editableRaceClass.Notes; }
            set
            {
                if (value != _editableRaceClass.Notes)
                {
                    _editableRaceClass.Notes = value;
                    NotifyPropertyChanged("EditableRaceClassNotes");
                }
            }
        }

        public ObservableCollection<GlobalRaceClassCategory> EditableRaceClassGlobalRaceClassCategories
        {
            get { return _editableRaceClassGlobalRaceClassCategories; }
            set
            {
                if (value != _editableRaceClassGlobalRaceClassCategories)
                {
                    _editableRaceClassGlobalRaceClassCategories = value;
                    NotifyPropertyChanged("EditableRaceClassGlobalRaceClassCategories");
                }
            }
        }

        /// <summary>
        /// The setter reloads the global class list only when the selection actually changes, so
        /// assigning the already-selected category leaves the class list and its selection as they
        /// are.
        /// </summary>
        public GlobalRaceClassCategory EditableRaceClassSelectedGlobalRaceClassCategory
        {
            get { return _editableRaceClassSelectedGlobalRaceClassCategory; }
            set
            {
                if (_editableRaceClassSelectedGlobalRaceClassCategory != value)
                {
                    _editableRaceClassSelectedGlobalRaceClassCategory = value;
                    NotifyPropertyChanged("EditableRaceClassSelectedGlobalRaceClassCategory");

                    LoadGlobalRaceClassesForGlobalRaceClassCategory();
                }
            }
        }

        public ObservableCollection<GlobalRaceClass> EditableRaceClassGlobalRaceClasses
        {
            get { return _editableRaceClassGlobalRaceClasses; }
            set
            {
                if (value != _editableRaceClassGlobalRaceClasses)
                {
                    _editableRaceClassGlobalRaceClasses = value;
                    NotifyPropertyChanged("EditableRaceClassGlobalRaceClasses");
                }
            }
        }

        public GlobalRaceClass EditableRaceClassSelectedGlobalRaceClass
        {
            get { return _editableRaceClassSelectedGlobalRaceClass; }
            set
            {
                if (value != _editableRaceClassSelectedGlobalRaceClass)
                {
                    _editableRaceClassSelectedGlobalRaceClass = value;
                    NotifyPropertyChanged("EditableRaceClassSelectedGlobalRaceClass");
                }
            }
        }

        /// <summary>
        /// Changing this flag does not search by itself; the Ctrl+U handler re-runs the query after
        /// toggling it.
        /// </summary>
        public bool ShowArchivedRaceClasses
        {
            get { return _showArchivedRaceClasses; }
            set
            {
                if (_showArchivedRaceClasses != value)
                {
                    _showArchivedRaceClasses = value;
                    NotifyPropertyChanged("ShowArchivedRaceClasses");
                }
            }
        }

        /// <summary>
        /// Built on first access and kept for the life of this view model, with this instance
        /// passed in as its owner.
        /// </summary>
        public RaceClassDefaultSettingViewModel RaceClassDefaultSettingViewModel
        {
            get
            {
                if (_raceClassDefaultSettingViewModel == null)
                    _raceClassDefaultSettingViewModel = new RaceClassDefaultSettingViewModel(this);
                return _raceClassDefaultSettingViewModel;
            }
        }

        public event System.EventHandler ClassChange;
        /// <summary>
        /// Raises ClassChange with empty arguments when anything has subscribed; with no
        /// subscribers nothing happens.
        /// </summary>
        protected void OnClassChange()
        {
            if (ClassChange != null)
                ClassChange(this, EventArgs.Empty);
        }

        public RaceClassViewModel()
        {
            // Initialize must come first: LoadClasses sets the editable category, and that setter
            // reads GlobalRaceClassID from _editableRaceClass, which Initialize creates.
            Initialize();
            LoadClasses();

            // Subscribing to the global event keeps this view model reachable and reacting to keys
            // until NavigateAway detaches the handler.
            ScoringEngineGlobal.KeyPressed += TorteRexGlobal_KeyPressed;
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            // none
        }

        public void RefreshTo()
        {
            // none
        }

        /// <summary>
        /// Detaches the key handler; without this call the Ctrl+U shortcut keeps toggling archived
        /// classes for this instance after the screen is left.
        /// </summary>
        public void NavigateAway()
        {
            ScoringEngineGlobal.KeyPressed -= TorteRexGlobal_KeyPressed;
        }

        /// <summary>
        /// Sets backing fields directly, without change notifications, because it runs from the
        /// constructor before any view is bound.
        /// </summary>
        private void Initialize()
        {
            _searchRaceClassName = string.Empty;
            _searchGlobalRaceClassCategories = new ObservableCollection<GlobalRaceClassCategory>();
            // A synthetic "All" entry with ID 0 is put first and selected below, so the first
            // search is not filtered by category.
            _searchGlobalRaceClassCategories.Add(new GlobalRaceClassCategory() { Name = "All", ID = 0 });
            _rememberLastSelectedRaceClassCategory = null;
            foreach (var cat in new ObservableCollection<GlobalRaceClassCategory>(ScoringEngineGlobal.DataManager.GetGlobalRaceClassCategoriesBySoftwareEditionOrderByOrderNumber(ScoringEngineGlobal.SoftwareEdition)))
            {
                _searchGlobalRaceClassCategories.Add(cat);
            }
            _searchSelectedGlobalRaceClassCategory = _searchGlobalRaceClassCategories[0];
            _showArchivedRaceClasses = false;

            // The working object exists from the start so editable property getters and the
            // category setter in LoadClasses never see null.
            _editableRaceClass = new RaceClass();
        }

        /// <summary>
        /// Rebuilds everything the screen shows: event warning, editor category and class lists,
        /// and search results. It then chooses the starting layout, opening an empty create form
        /// when the search finds no classes and otherwise showing the search with its name box
        /// focused.
        /// </summary>
        private void LoadClasses()
        {
            _searchRaceClassResults = new ObservableCollection<RaceClass>();

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                IsEventWarningVisible = true;
            }
            else
            {
                IsEventWarningVisible = false;
            }

            // ID 0 marks the placeholder entry; ValidateProperty rejects a category with ID 0, so
            // a save cannot go through while it stays selected.
            var raceClassCats =
                    new List<GlobalRaceClassCategory>
                        {
                            new GlobalRaceClassCategory
                            {
                                ID = 0,
                                Name = "[Select a Category]"
                            }
                        };
            raceClassCats.AddRange(ScoringEngineGlobal.DataManager.GetGlobalRaceClassCategoriesBySoftwareEditionOrderByOrderNumber(ScoringEngineGlobal.SoftwareEdition));

            List<GlobalRaceClass> globalRaceClasses;

            //move the 'Other' category to the end of the list
            if (raceClassCats.Where(x => x.Name == "Other").Any())
            {
                var other = raceClassCats.Where(x => x.Name == "Other").First();
                // Except with the same instance drops it, and Add puts it last; for example
                // [Select, Other, Road, Dirt] becomes [Select, Road, Dirt, Other].
                raceClassCats = raceClassCats.Except(new List<GlobalRaceClassCategory> { other }).ToList();
                raceClassCats.Add(other);
            }

            EditableRaceClassGlobalRaceClassCategories = new ObservableCollection<GlobalRaceClassCategory>(raceClassCats);
            // Selecting the placeholder goes through the setter, so if the selection changes the
            // class list is reloaded, including the "Local Only" entry, before the lines below
            // replace it again.
            EditableRaceClassSelectedGlobalRaceClassCategory = _editableRaceClassGlobalRaceClassCategories[0];

            globalRaceClasses = new List<GlobalRaceClass>();
            // This list holds the placeholder and the placeholder category's classes only, without
            // a "Local Only" entry; it is replaced whenever the user picks a real category.
            globalRaceClasses.Add(new GlobalRaceClass { ID = 0, Name = "[Select a Class]" });
            globalRaceClasses.AddRange(ScoringEngineGlobal.DataManager.GetGlobalRaceClassesByGlobalRaceClassCategorySoftwareEditionOrderByOrderNumber(_editableRaceClassSelectedGlobalRaceClassCategory.ID, ScoringEngineGlobal.SoftwareEdition));
            EditableRaceClassGlobalRaceClasses = new ObservableCollection<GlobalRaceClass>(globalRaceClasses);
            EditableRaceClassSelectedGlobalRaceClass = _editableRaceClassGlobalRaceClasses[0];

            // Uses an empty name and category 0 rather than the current search fields; only the
            // archived flag is carried over.
            SearchRaceClasses(string.Empty, 0, _showArchivedRaceClasses);
            // With no classes to list, the editor opens in create mode with a fresh working object
            // and default values, and Cancel is hidden because there is nothing to return to.
            if (_searchRaceClassResults.Count == 0)
            {
                _isEditMode = false;
                NotifyPropertyChanged("EditableRaceClassLabel");
                RaceClassEditingCancelVisible = false;

                _editableRaceClass = new RaceClass();
                _editableRaceClass.Name = string.Empty;
                _editableRaceClass.Abbreviation = string.Empty;
                _editableRaceClass.Color = "#01B2F0";
                _editableRaceClass.Notes = string.Empty;
                RaceClassEditingVisible = true;
                EditableRaceClassNameFocus = true;
            }
            else
            {
                RaceClassEditingVisible = false;
                RaceClassEditingCancelVisible = false;
                RaceClassSettingsVisible = false;
                SearchRaceClassNameFocus = true;
            }
        }

        /// <summary>
        /// Archived classes are included only when the flag is set; otherwise the active-only query
        /// is used. Either way the result replaces the whole collection through the property so the
        /// view is notified.
        /// </summary>
        private void SearchRaceClasses(string name, long globalClassCategoryID, bool showArchivedRaceClasses)
        {
            if (showArchivedRaceClasses)
            {
                SearchRaceClassResults = ScoringEngineGlobal.DataManager.GetRaceClassesWithNameType(name, globalClassCategoryID);
            }
            else
            {
                SearchRaceClassResults = ScoringEngineGlobal.DataManager.GetRaceClassesActiveWithNameType(name, globalClassCategoryID);
            }
        }

        /// <summary>
        /// Settings are visible exactly when a class is selected; ClassChange is raised in both
        /// cases.
        /// </summary>
        private void ViewRaceClassDetails()
        {
            if (_selectedRaceClass == null)
            {
                RaceClassSettingsVisible = false;
            }
            else
            {
                RaceClassSettingsVisible = true;
            }

            OnClassChange();
        }

        /// <summary>
        /// Used after _editableRaceClass is swapped for another object: the editable properties
        /// read through that field, so bindings must be told to read them again.
        /// </summary>
        private void NotifyEditableClass()
        {
            NotifyPropertyChanged("EditableRaceClassColor");
            NotifyPropertyChanged("EditableRaceClassName");
            NotifyPropertyChanged("EditableRaceClassAbbreviation");
            NotifyPropertyChanged("EditableRaceClassNotes");
            NotifyPropertyChanged("EditableRaceClassSelectedGlobalRaceClassCategory");
        }

        /// <summary>
        /// A new object is returned so form edits never touch the listed class until save; LID, ID,
        /// GUID and ImportID are carried over so UpdateRaceClass can address the same record.
        /// </summary>
        private RaceClass CopyRaceClassForEditing(RaceClass raceClass)
        {
            return new RaceClass
            {
                LID = raceClass.LID,
                ID = raceClass.ID,
                GUID = raceClass.GUID,
                IsActive = raceClass.IsActive,
                Name = raceClass.Name,
                Abbreviation = raceClass.Abbreviation,
                Color = raceClass.Color,
                Notes = raceClass.Notes,
                GlobalRaceClassCategoryID = raceClass.GlobalRaceClassCategoryID,
                GlobalRaceClassID = raceClass.GlobalRaceClassID,
                ImportID = raceClass.ImportID
            };
        }

        /// <summary>
        /// Rebuilds the global class choices for the editor's category as placeholder (ID 0), that
        /// category's classes, then "Local Only" (ID -1). Fields are written directly and announced
        /// together at the end.
        /// </summary>
        private void LoadGlobalRaceClassesForGlobalRaceClassCategory()
        {
            if (_editableRaceClassSelectedGlobalRaceClassCategory == null)
                return;

            // Read before the list is replaced so the working class's saved global class can be
            // found again in the new list.
            var globalRaceClassID = _editableRaceClass.GlobalRaceClassID;
            var globalRaceClasses = new List<GlobalRaceClass>();

            globalRaceClasses.Add(new GlobalRaceClass { ID = 0, Name = "[Select a Class]" });
            globalRaceClasses.AddRange(ScoringEngineGlobal.DataManager.GetGlobalRaceClassesByGlobalRaceClassCategorySoftwareEditionOrderByOrderNumber(_editableRaceClassSelectedGlobalRaceClassCategory.ID, ScoringEngineGlobal.SoftwareEdition));
            globalRaceClasses.Add(new GlobalRaceClass { ID = -1, Name = "Local Only" });

            _editableRaceClassGlobalRaceClasses = new ObservableCollection<GlobalRaceClass>(globalRaceClasses);

            // A stored ID is matched by value, and an ID missing from this category falls back to
            // the placeholder; for example, ID 7 under a category without class 7 selects "[Select
            // a Class]".
            if (globalRaceClassID != null)
            {
                _editableRaceClassSelectedGlobalRaceClass = _editableRaceClassGlobalRaceClasses.FirstOrDefault(globalRaceClass => globalRaceClass.ID == globalRaceClassID.Value);
                if (_editableRaceClassSelectedGlobalRaceClass == null) 
                {
                    _editableRaceClassSelectedGlobalRaceClass = _editableRaceClassGlobalRaceClasses[0];
                }
            }
            else if (!_isEditMode)
            {
                _editableRaceClassSelectedGlobalRaceClass = _editableRaceClassGlobalRaceClasses[0];
            }
            else
            {
                // In edit mode a null GlobalRaceClassID is what the save command stores for "Local
                // Only", so an edited class without a global class comes back showing "Local
                // Only".
                _editableRaceClassSelectedGlobalRaceClass = _editableRaceClassGlobalRaceClasses.FirstOrDefault(globalRaceClass => globalRaceClass.ID == -1);
            }

            NotifyPropertyChanged("EditableRaceClassSelectedGlobalRaceClass");
            NotifyPropertyChanged("EditableRaceClassGlobalRaceClasses");
        }

        // COMMANDS #####################################
        private CommandStub _enterOnSearchCommand;
        public ICommand EnterOnSearchCommand
        {
            get
            {
                if (_enterOnSearchCommand == null)
                {
                    _enterOnSearchCommand = new CommandStub();
                    _enterOnSearchCommand.OnExecuting += enterOnSearchCommand_OnExecuting;
                }
                return _enterOnSearchCommand;
            }
        }
        /// <summary>
        /// Enter in the search box opens the create form only when the search found nothing,
        /// pre-filled with the typed name; with results it does nothing.
        /// </summary>
        private void enterOnSearchCommand_OnExecuting(object parameter)
        {
            if (SearchRaceClassResults.Count == 0)
            {
                createRaceClassCommand_OnExecuting(null);
            }
        }

        private CommandStub _createRaceClassCommand;
        public ICommand CreateRaceClassCommand
        {
            get
            {
                if (_createRaceClassCommand == null)
                {
                    _createRaceClassCommand = new CommandStub();
                    _createRaceClassCommand.OnExecuting += createRaceClassCommand_OnExecuting;
                }
                return _createRaceClassCommand;
            }
        }
        /// <summary>
        /// Sets up the editor for a new class on the existing working object; the command always
        /// opens the form with Cancel visible.
        /// </summary>
        private void createRaceClassCommand_OnExecuting(object parameter)
        {
            _isEditMode = false;
            NotifyPropertyChanged("EditableRaceClassLabel");
            // Must run before SearchRaceClassName is cleared below, because the name is taken from
            // the search text.
            EditableRaceClassName = _searchRaceClassName;
            EditableRaceClassColor = "#01B2F0";
            EditableRaceClassNotes = string.Empty;

            // Resetting to the placeholder first makes the category setter fire when the
            // remembered category is applied afterwards, which reloads the global class list for
            // it.
            EditableRaceClassSelectedGlobalRaceClassCategory = EditableRaceClassGlobalRaceClassCategories[0];
            EditableRaceClassSelectedGlobalRaceClass = EditableRaceClassGlobalRaceClasses[0];
            // Clearing the search text goes through the setter, so it also re-runs the search with
            // the current category and archived flag.
            SearchRaceClassName = string.Empty;

            if (_rememberLastSelectedRaceClassCategory != null)
            {
                var foundRaceClassCat = _editableRaceClassGlobalRaceClassCategories.Where(x => x.ID == _rememberLastSelectedRaceClassCategory.ID).FirstOrDefault();
                if (foundRaceClassCat != null)
                {
                    EditableRaceClassSelectedGlobalRaceClassCategory = foundRaceClassCat;
                }
            }
            
            RaceClassEditingVisible = true;
            RaceClassEditingCancelVisible = true;

            EditableRaceClassNameFocus = true;
        }

        private CommandStub _selectRaceClassCommand;
        public ICommand SelectRaceClassCommand
        {
            get
            {
                if (_selectRaceClassCommand == null)
                {
                    _selectRaceClassCommand = new CommandStub();
                    _selectRaceClassCommand.OnExecuting += selectRaceClassCommand_OnExecuting;
                }
                return _selectRaceClassCommand;
            }
        }
        private void selectRaceClassCommand_OnExecuting(object parameter)
        {
            ViewRaceClassDetails();
        }

        private CommandStub _saveRaceClassCommand;
        public ICommand SaveRaceClassCommand
        {
            get
            {
                if (_saveRaceClassCommand == null)
                {
                    _saveRaceClassCommand = new CommandStub();
                    _saveRaceClassCommand.OnExecuting += saveRaceClassCommand_OnExecuting;
                }
                return _saveRaceClassCommand;
            }
        }
        /// <summary>
        /// Saves the working class after validation and optional confirmation, then reloads every
        /// list, reselects the saved class by LID and resets the editor. Each exit path pairs the
        /// OnWaitingRequest call with OnAvailableRequest.
        /// </summary>
        private void saveRaceClassCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            // Reuses the IDataErrorInfo checks; an empty string from all three means the name is
            // filled and neither selection is a placeholder with ID 0.
            if (ValidateProperty("EditableRaceClassName") != string.Empty ||
                ValidateProperty("EditableRaceClassSelectedGlobalRaceClassCategory") != string.Empty ||
                ValidateProperty("EditableRaceClassSelectedGlobalRaceClass") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Save Class", "You can not save this Class until all required fields are filled out/selected");
                ScoringEngineGlobal.OnAvailableRequest();
                return;
            }

            // ID -1 is the "Local Only" entry; declining the question leaves the form open and
            // unsaved.
            if (EditableRaceClassSelectedGlobalRaceClass.ID == -1)
            {
                if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Local Class", "Selecting a global class of 'Local Only' means your track's class isn't included in global class rankings.\n\nAre you sure this class doesn't match a global class in this list?"))
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    return;
                }
            }
            
            if (_isEditMode)
            {
                _editableRaceClass.GlobalRaceClassCategoryID = _editableRaceClassSelectedGlobalRaceClassCategory.ID;
                // "Local Only" is stored as a null GlobalRaceClassID; any other selected ID is
                // stored as is.
                _editableRaceClass.GlobalRaceClassID = _editableRaceClassSelectedGlobalRaceClass.ID != -1 ? _editableRaceClassSelectedGlobalRaceClass.ID : (long?)null;

                ScoringEngineGlobal.DataManager.UpdateRaceClass(_editableRaceClass);

                // The LID is read before LoadClasses, because LoadClasses replaces
                // _editableRaceClass with a blank object when the search comes back empty.
                var oldLID = _editableRaceClass.LID;
                LoadClasses();
                // Reselection goes through the setter, so details and ClassChange follow; if the
                // saved class is not among the reloaded results the selection becomes null.
                SelectedRaceClass = _searchRaceClassResults.Where(x => x.LID == oldLID).FirstOrDefault();
            }
            else
            {
                // The same -1 to null mapping applies when creating; the returned class carries
                // the LID used for default settings and reselection.
                var raceClass = ScoringEngineGlobal.DataManager.CreateRaceClass(true, _editableRaceClass.Name, _editableRaceClass.Abbreviation, _editableRaceClass.Color, _editableRaceClass.Notes, _editableRaceClassSelectedGlobalRaceClassCategory.ID, (_editableRaceClassSelectedGlobalRaceClass.ID != -1 ? _editableRaceClassSelectedGlobalRaceClass.ID : (long?)null));                
                // Default settings are created right after the class, keyed by its new LID.
                Helpers.PlanTypeHelper.CreateRaceClassDefaultSetting(raceClass.LID);

                LoadClasses();
                SelectedRaceClass = _searchRaceClassResults.Where(x => x.LID == raceClass.LID).FirstOrDefault();
            }
            ScoringEngineGlobal.OnSettingsChange();

            // Captured before the category is reset to the placeholder below, so the next create
            // can restore it.
            _rememberLastSelectedRaceClassCategory = EditableRaceClassSelectedGlobalRaceClassCategory;

            // A blank working object plus placeholder selections clear the form;
            // NotifyEditableClass then refreshes the bound fields from the new object.
            _editableRaceClass = new RaceClass();
            EditableRaceClassSelectedGlobalRaceClassCategory = EditableRaceClassGlobalRaceClassCategories[0];
            EditableRaceClassSelectedGlobalRaceClass = EditableRaceClassGlobalRaceClasses[0];
            NotifyEditableClass();
            RaceClassEditingVisible = false;
            RaceClassSettingsVisible = true;
            ScoringEngineGlobal.OnAvailableRequest();
        }

        private CommandStub _cancelCreateRaceClassCommand;
        public ICommand CancelCreateRaceClassCommand
        {
            get
            {
                if (_cancelCreateRaceClassCommand == null)
                {
                    _cancelCreateRaceClassCommand = new CommandStub();
                    _cancelCreateRaceClassCommand.OnExecuting += cancelCreateRaceClassCommand_OnExecuting;
                }
                return _cancelCreateRaceClassCommand;
            }
        }
        /// <summary>
        /// Discards the working copy in either mode. Editing returns to the selected class's
        /// settings; creating reloads everything, which reopens a blank create form if there are
        /// still no classes.
        /// </summary>
        private void cancelCreateRaceClassCommand_OnExecuting(object parameter)
        {
            _editableRaceClass = new RaceClass();
            EditableRaceClassSelectedGlobalRaceClassCategory = EditableRaceClassGlobalRaceClassCategories[0];
            EditableRaceClassSelectedGlobalRaceClass = EditableRaceClassGlobalRaceClasses[0];
            NotifyEditableClass();

            if (_isEditMode)
            {
                RaceClassEditingVisible = false;
                RaceClassSettingsVisible = true;
            }
            else
            {
                LoadClasses();
            }
        }

        private CommandStub _editRaceClassCommand;
        public ICommand EditRaceClassCommand
        {
            get
            {
                if (_editRaceClassCommand == null)
                {
                    _editRaceClassCommand = new CommandStub();
                    _editRaceClassCommand.OnExecuting += editRaceClassCommand_OnExecuting;
                }
                return _editRaceClassCommand;
            }
        }
        /// <summary>
        /// Does nothing without a selection. Otherwise it switches to edit mode and loads a copy of
        /// the selected class into the form.
        /// </summary>
        private void editRaceClassCommand_OnExecuting(object parameter)
        {
            if (SelectedRaceClass == null)
            {
                return;
            }

            _isEditMode = true;
            NotifyPropertyChanged("EditableRaceClassLabel");
            RaceClassEditingVisible = true;
            RaceClassEditingCancelVisible = true;
            RaceClassSettingsVisible = true;
            // The copy must be in place before the category is set, because the category setter
            // reads GlobalRaceClassID from _editableRaceClass to pick the global class.
            _editableRaceClass = CopyRaceClassForEditing(SelectedRaceClass);
            // Category is matched by ID in the editor's list; if none matches, the selection
            // becomes null and validation reports that a category is required.
            var selectedGRCC = _editableRaceClassGlobalRaceClassCategories.Where(x => x.ID == _editableRaceClass.GlobalRaceClassCategoryID).FirstOrDefault();
            EditableRaceClassSelectedGlobalRaceClassCategory = selectedGRCC;
            NotifyEditableClass();
            EditableRaceClassNameFocus = true;
        }


        private CommandStub _archiveRaceClassCommand;
        public ICommand ArchiveRaceClassCommand
        {
            get
            {
                if (_archiveRaceClassCommand == null)
                {
                    _archiveRaceClassCommand = new CommandStub();
                    _archiveRaceClassCommand.OnExecuting += archiveRaceClassCommand_OnExecuting;
                }
                return _archiveRaceClassCommand;
            }
        }
        /// <summary>
        /// Marks the selected class inactive and saves it after a warning prompt, then refreshes
        /// the search and reselects it by LID.
        /// </summary>
        private void archiveRaceClassCommand_OnExecuting(object parameter)
        {
            if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Archive Class", "Are you sure you want to archive the class (" + _selectedRaceClass.Name + ")?"))
            {
                return;
            }
            ScoringEngineGlobal.OnWaitingRequest();
            // The listed object is changed in place, so IsActive for the current selection is
            // already false when notified below.
            _selectedRaceClass.IsActive = false;
            ScoringEngineGlobal.DataManager.UpdateRaceClass(_selectedRaceClass);

            NotifyPropertyChanged("IsActive");

            // this needs to reload the classes in the search window
            long selectedRaceClassLID = 0;
            if (_selectedRaceClass != null)
            {
                selectedRaceClassLID = _selectedRaceClass.LID;
            }
            SearchRaceClasses(_searchRaceClassName, _searchSelectedGlobalRaceClassCategory.ID, _showArchivedRaceClasses);
            // With archived classes hidden, the archived class drops out of the results, the
            // selection becomes null and settings are hidden; with them shown it stays selected.
            SelectedRaceClass = SearchRaceClassResults.Where(x => x.LID == selectedRaceClassLID).FirstOrDefault();

            ScoringEngineGlobal.OnAvailableRequest();
        }

        private CommandStub _unArchiveRaceClassCommand;
        public ICommand UnArchiveRaceClassCommand
        {
            get
            {
                if (_unArchiveRaceClassCommand == null)
                {
                    _unArchiveRaceClassCommand = new CommandStub();
                    _unArchiveRaceClassCommand.OnExecuting += unArchiveRaceClassCommand_OnExecuting;
                }
                return _unArchiveRaceClassCommand;
            }
        }
        /// <summary>
        /// Mirror of archiving: sets IsActive back to true on the selected class, saves it, re-runs
        /// the search with the current filters and reselects it by LID.
        /// </summary>
        private void unArchiveRaceClassCommand_OnExecuting(object parameter)
        {
            if (_selectedRaceClass == null)
            {
                return;
            }
            ScoringEngineGlobal.OnWaitingRequest();

            _selectedRaceClass.IsActive = true;
            ScoringEngineGlobal.DataManager.UpdateRaceClass(_selectedRaceClass);

            NotifyPropertyChanged("IsActive");

            // this needs to reload the classes in the search window
            long selectedRaceClassLID = 0;
            if (_selectedRaceClass != null)
            {
                selectedRaceClassLID = _selectedRaceClass.LID;
            }
            SearchRaceClasses(_searchRaceClassName, _searchSelectedGlobalRaceClassCategory.ID, _showArchivedRaceClasses);
            SelectedRaceClass = SearchRaceClassResults.Where(x => x.LID == selectedRaceClassLID).FirstOrDefault();

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Ctrl+U toggles whether archived classes are listed. Other keys, and U without either
        /// Ctrl key held, are ignored.
        /// </summary>
        private void TorteRexGlobal_KeyPressed(object sender, EventArgs e)
        {
            // The cast assumes the global event always passes a WPF KeyEventArgs.
            System.Windows.Input.KeyEventArgs key = (System.Windows.Input.KeyEventArgs)e;

            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) ||
                    System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
            {
                if (key.Key == System.Windows.Input.Key.U)
                {
                    ScoringEngineGlobal.OnWaitingRequest();
                    // The flag setter does not search by itself, so the results are reloaded
                    // explicitly below.
                    ShowArchivedRaceClasses = !ShowArchivedRaceClasses;

                    // this needs to reload the classes in the search window
                    long selectedRaceClassLID = 0;
                    if (_selectedRaceClass != null)
                    {
                        selectedRaceClassLID = _selectedRaceClass.LID;
                    }
                    // Searches with a null name and category 0 rather than the current search
                    // fields, so the reloaded list covers every category.
                    SearchRaceClasses(null, 0, _showArchivedRaceClasses);
                    // The previous selection is kept when it is still listed; otherwise the
                    // selection becomes null.
                    SelectedRaceClass = SearchRaceClassResults.Where(x => x.LID == selectedRaceClassLID).FirstOrDefault();

                    ScoringEngineGlobal.OnAvailableRequest();
                }
            }
        }



        /// <summary>
        /// No object-level error is reported; every message comes from the per-property indexer.
        /// </summary>
        public string Error { get { return string.Empty; } }
        
        /// <summary>
        /// WPF calls this indexer for bound properties to show validation errors; it uses the same
        /// checks as the save command.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Returns an empty string when valid or when the property has no rule; only the name and
        /// the two editor selections are checked.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string error = string.Empty;

            switch (propertyName)
            {
                case "EditableRaceClassName":
                    if (string.IsNullOrWhiteSpace(_editableRaceClass.Name))
                        error = "The class must have a name";

                    break;

                case "EditableRaceClassSelectedGlobalRaceClassCategory":
                    // Null and the placeholder ID 0 are both treated as no choice; "Local Only"
                    // (ID -1) passes as a valid class.
                    if (_editableRaceClassSelectedGlobalRaceClassCategory == null)
                        error = "A category must be selected";
                    else if (_editableRaceClassSelectedGlobalRaceClassCategory.ID == 0)
                        error = "A category must be selected";
                    
                    break;

                case "EditableRaceClassSelectedGlobalRaceClass":
                    if (_editableRaceClassSelectedGlobalRaceClass == null)
                        error = "A class must be selected";
                    else if (_editableRaceClassSelectedGlobalRaceClass.ID == 0)
                        error = "A class must be selected";
                    
                    break;
            }

            return error;
        }
    }
}
