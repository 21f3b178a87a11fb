using System;
using System.Collections.ObjectModel;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel;

#region cSettingsViewModel class

public partial class SettingsViewModel : ViewModelBase, IScoringEngineViewModel, System.ComponentModel.IDataErrorInfo
{
    #region Public Properties

    /// <summary>
    /// Gets or sets the public race information sectors in race results.
    /// </summary>
    /// <value>
    /// The public race information sectors in race results.
    /// </value>
    public bool IsSectorsInRaceResults
    {
        get
        {
            return ScoringEngineGlobal.IsSectorsInRaceResults;
        }

        set
        {
            // Every setter on this view model writes straight into ScoringEngineGlobal rather than
            // a local copy. A change takes effect for the rest of the engine as soon as the
            // binding pushes it, with no separate save or cancel step in this class. The equality
            // check keeps a value already held from raising PropertyChanged, so re-applying a
            // setting does not refresh bindings or wake listeners.
            if (ScoringEngineGlobal.IsSectorsInRaceResults != value)
            {
                ScoringEngineGlobal.IsSectorsInRaceResults = value;
                // The string passed here must match the property name exactly. WPF bindings look
                // the property up by this name, so a mismatch leaves the view showing the old
                // value with no error.
                NotifyPropertyChanged("IsSectorsInRaceResults");
            }
        }
    }

    /// <summary>
    /// Gets or sets the drag race result first row display type.
    /// </summary>
    /// <value>
    /// The drag race result first row display type.
    /// </value>
    public TorteRex.Reporting.Objects.Enums.DragRaceResultFirstRowDisplayType DragRaceResultFirstRowDisplayType
    {
        get
        {
            return ScoringEngineGlobal.DragRaceResultFirstRowDisplayType;
        }

        set
        {
            // Enum values are compared by their underlying number, so this check only skips
            // setting the identical member again.
            if(ScoringEngineGlobal.DragRaceResultFirstRowDisplayType != value)
            {
                ScoringEngineGlobal.DragRaceResultFirstRowDisplayType = value;
                NotifyPropertyChanged("DragRaceResultFirstRowDisplayType");
            }
        }
    }


    /// <summary>
    /// Gets or sets the SMS credits available.
    /// </summary>
    /// <value>
    /// The SMS credits available.
    /// </value>
    public int SMSCreditsAvailable
    {
        get
        {
            // The SMS credit count, phone number list and message live in fields on this instance,
            // not in ScoringEngineGlobal. Unlike the other settings, they are lost when this view
            // model is discarded and are not seen by other parts of the engine.
            return _smsCreditsAvailable;
        }

        set
        {
            if (_smsCreditsAvailable != value)
            {
                _smsCreditsAvailable = value;
                NotifyPropertyChanged("SMSCreditsAvailable");
            }
        }
    }

    /// <summary>
    /// Gets or sets the SMS cell phone number list.
    /// </summary>
    /// <value>
    /// The SMS cell phone number list.
    /// </value>
    public string SMSCellPhoneNumberList
    {
        get
        {
            return _smsCellPhoneNumberList;
        }

        set
        {
            // String inequality here compares content, not reference. Setting an equal string from
            // a different source raises no notification. A null and an empty string count as
            // different, so switching between them does notify.
            if (_smsCellPhoneNumberList != value)
            {
                // The number list is kept as one raw string. Nothing in this setter splits, trims
                // or checks it for duplicates or bad numbers, so whatever the operator types is
                // stored as is.
                _smsCellPhoneNumberList = value;
                NotifyPropertyChanged("SMSCellPhoneNumberList");
            }
        }
    }

    /// <summary>
    /// Gets or sets the SMS message.
    /// </summary>
    /// <value>
    /// The SMS message.
    /// </value>
    public string SMSMessage
    {
        get
        {
            return _smsMessage;
        }

        set
        {
            if (_smsMessage != value)
            {
                _smsMessage = value;
                NotifyPropertyChanged("SMSMessage");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is automatic SMS on practice session finish.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is automatic SMS on practice session finish; otherwise, <c>false</c>.
    /// </value>
    public bool IsAutomaticSMSOnPracticeSessionFinish
    {
        get
        {
            return (ScoringEngineGlobal.IsAutomaticSMSOnPracticeSessionFinish);
        }

        set
        {
            if (ScoringEngineGlobal.IsAutomaticSMSOnPracticeSessionFinish != value)
            {
                ScoringEngineGlobal.IsAutomaticSMSOnPracticeSessionFinish = value;
                NotifyPropertyChanged("IsAutomaticSMSOnPracticeSessionFinish");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is automatic SMS on practice session edit save.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is automatic SMS on practice session edit save; otherwise, <c>false</c>.
    /// </value>
    public bool IsAutomaticSMSOnPracticeSessionEditSave
    {
        get
        {
            return (ScoringEngineGlobal.IsAutomaticSMSOnPracticeSessionEditSave);
        }

        set
        {
            if (ScoringEngineGlobal.IsAutomaticSMSOnPracticeSessionEditSave != value)
            {
                ScoringEngineGlobal.IsAutomaticSMSOnPracticeSessionEditSave = value;
                NotifyPropertyChanged("IsAutomaticSMSOnPracticeSessionEditSave");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is automatic SMS on bump ups.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is automatic SMS on bump ups; otherwise, <c>false</c>.
    /// </value>
    public bool IsAutomaticSMSOnBumpUps
    {
        get
        {
            return (ScoringEngineGlobal.IsAutomaticSMSOnBumpUps);
        }

        set
        {
            if (ScoringEngineGlobal.IsAutomaticSMSOnBumpUps != value)
            {
                ScoringEngineGlobal.IsAutomaticSMSOnBumpUps = value;
                NotifyPropertyChanged("IsAutomaticSMSOnBumpUps");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is automatic SMS on race finish.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is automatic SMS on race finish; otherwise, <c>false</c>.
    /// </value>
    public bool IsAutomaticSMSOnRaceFinish
    {
        get
        {
            return (ScoringEngineGlobal.IsAutomaticSMSOnRaceFinish);
        }

        set
        {
            if (ScoringEngineGlobal.IsAutomaticSMSOnRaceFinish != value)
            {
                ScoringEngineGlobal.IsAutomaticSMSOnRaceFinish = value;
                NotifyPropertyChanged("IsAutomaticSMSOnRaceFinish");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is automatic SMS on race edit save.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is automatic SMS on race edit save; otherwise, <c>false</c>.
    /// </value>
    public bool IsAutomaticSMSOnRaceEditSave
    {
        get
        {
            return (ScoringEngineGlobal.IsAutomaticSMSOnRaceEditSave);
        }

        set
        {
            if (ScoringEngineGlobal.IsAutomaticSMSOnRaceEditSave != value)
            {
                ScoringEngineGlobal.IsAutomaticSMSOnRaceEditSave = value;
                NotifyPropertyChanged("IsAutomaticSMSOnRaceEditSave");
            }
        }
    }

    /// <summary>
    /// Gets or sets the printer list.
    /// </summary>
    /// <value>
    /// The printer list.
    /// </value>
    public ObservableCollection<string> PrinterList
    {
        get
        {
            return (_printerList);
        }

        set
        {
            // This compares collection references only. Replacing the list with a new collection
            // that holds the same printers still notifies. Adding or removing items in the
            // existing collection never passes through this setter, and the view sees those
            // changes only through the collection's own change events.
            if (_printerList != value)
            {
                _printerList = value;
                NotifyPropertyChanged("PrinterList");
            }
        }
    }

    /// <summary>
    /// Gets or sets the primary printer.
    /// </summary>
    /// <value>
    /// The primary printer.
    /// </value>
    public string PrimaryPrinter
    {
        get
        {
            return ScoringEngineGlobal.PrimaryPrinter;
        }

        set
        {
            // The stored printer name is not checked against PrinterList. A name that is no longer
            // installed stays selected until it is changed here.
            if (ScoringEngineGlobal.PrimaryPrinter != value)
            {
                ScoringEngineGlobal.PrimaryPrinter = value;
                NotifyPropertyChanged("PrimaryPrinter");
            }
        }
    }

    /// <summary>
    /// Gets or sets the primary printer number of copies.
    /// </summary>
    /// <value>
    /// The primary printer number of copies.
    /// </value>
    public Int64 PrimaryPrinterNumberOfCopies
    {
        get
        {
            return (ScoringEngineGlobal.PrimaryPrinterNumberOfCopies);
        }

        set
        {
            // There is no range check on the copy count. Zero, negative or very large values are
            // stored as given, and any limit has to come from the view or from the code that
            // prints.
            if (ScoringEngineGlobal.PrimaryPrinterNumberOfCopies != value)
            {
                ScoringEngineGlobal.PrimaryPrinterNumberOfCopies = value;
                NotifyPropertyChanged("PrimaryPrinterNumberOfCopies");
            }
        }
    }

    /// <summary>
    /// Gets or sets the size of the primary printer page.
    /// </summary>
    /// <value>
    /// The size of the primary printer page.
    /// </value>
    public Model.Enums.PrinterPageSize PrimaryPrinterPageSize
    {
        get
        {
            return (ScoringEngineGlobal.PrimaryPrinterPageSize);
        }

        set
        {
            // Primary and secondary page sizes are stored separately, so changing one never alters
            // the other.
            if (ScoringEngineGlobal.PrimaryPrinterPageSize != value)
            {
                ScoringEngineGlobal.PrimaryPrinterPageSize = value;
                NotifyPropertyChanged("PrimaryPrinterPageSize");
            }
        }
    }

    /// <summary>
    /// Gets or sets the secondary printer.
    /// </summary>
    /// <value>
    /// The secondary printer.
    /// </value>
    public string SecondaryPrinter
    {
        get
        {
            return ScoringEngineGlobal.SecondaryPrinter;
        }

        set
        {
            // An empty or null secondary printer name is stored as is. This setter does not treat
            // it as a request to clear or disable secondary printing.
            if (ScoringEngineGlobal.SecondaryPrinter != value)
            {
                ScoringEngineGlobal.SecondaryPrinter = value;
                NotifyPropertyChanged("SecondaryPrinter");
            }
        }
    }

    /// <summary>
    /// Gets or sets the secondary printer number of copies.
    /// </summary>
    /// <value>
    /// The secondary printer number of copies.
    /// </value>
    public Int64 SecondaryPrinterNumberOfCopies
    {
        get
        {
            return (ScoringEngineGlobal.SecondaryPrinterNumberOfCopies);
        }

        set
        {
            // As with the primary printer, the secondary copy count is stored without a lower or
            // upper bound.
            if (ScoringEngineGlobal.SecondaryPrinterNumberOfCopies != value)
            {
                ScoringEngineGlobal.SecondaryPrinterNumberOfCopies = value;
                NotifyPropertyChanged("SecondaryPrinterNumberOfCopies");
            }
        }
    }

    /// <summary>
    /// Gets or sets the size of the secondary printer page.
    /// </summary>
    /// <value>
    /// The size of the secondary printer page.
    /// </value>
    public Model.Enums.PrinterPageSize SecondaryPrinterPageSize
    {
        get
        {
            return (ScoringEngineGlobal.SecondaryPrinterPageSize);
        }

        set
        {
            if (ScoringEngineGlobal.SecondaryPrinterPageSize != value)
            {
                ScoringEngineGlobal.SecondaryPrinterPageSize = value;
                NotifyPropertyChanged("SecondaryPrinterPageSize");
            }
        }
    }

    /// <summary>
    /// Gets or sets the receipt printer.
    /// </summary>
    /// <value>
    /// The receipt printer.
    /// </value>
    public string ReceiptPrinter
    {
        get
        {
            return ScoringEngineGlobal.ReceiptPrinter;
        }

        set
        {
            // The receipt printer has a name and a copy count but no page size property here,
            // unlike the primary and secondary printers.
            if (ScoringEngineGlobal.ReceiptPrinter != value)
            {
                ScoringEngineGlobal.ReceiptPrinter = value;
                NotifyPropertyChanged("ReceiptPrinter");
            }
        }
    }

    /// <summary>
    /// Gets or sets the receipt printer number of copies.
    /// </summary>
    /// <value>
    /// The receipt printer number of copies.
    /// </value>
    public Int64 ReceiptPrinterNumberOfCopies
    {
        get
        {
            return (ScoringEngineGlobal.ReceiptPrinterNumberOfCopies);
        }

        set
        {
            // The receipt copy count is likewise not clamped, so a value below one is kept as
            // entered.
            if (ScoringEngineGlobal.ReceiptPrinterNumberOfCopies != value)
            {
                ScoringEngineGlobal.ReceiptPrinterNumberOfCopies = value;
                NotifyPropertyChanged("ReceiptPrinterNumberOfCopies");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is using minimum ink.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is using minimum ink; otherwise, <c>false</c>.
    /// </value>
    public bool IsUsingMinimumInk
    {
        get
        {
            return (ScoringEngineGlobal.IsUsingMinimumInk);
        }

        set
        {
            if (ScoringEngineGlobal.IsUsingMinimumInk != value)
            {
                ScoringEngineGlobal.IsUsingMinimumInk = value;
                NotifyPropertyChanged("IsUsingMinimumInk");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is practice session automatic printing.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is practice session automatic printing; otherwise, <c>false</c>.
    /// </value>
    public bool IsPracticeSessionAutoPrinting
    {
        get
        {
            return (ScoringEngineGlobal.IsPracticeSessionAutoPrinting);
        }

        set
        {
            if (ScoringEngineGlobal.IsPracticeSessionAutoPrinting != value)
            {
                // The auto-printing flags are independent booleans. Turning one on does not turn
                // on a printer setting, and this setter does not check that a primary printer is
                // chosen.
                ScoringEngineGlobal.IsPracticeSessionAutoPrinting = value;
                NotifyPropertyChanged("IsPracticeSessionAutoPrinting");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is completed controlled practice session automatic printing.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is completed controlled practice session automatic printing; otherwise, <c>false</c>.
    /// </value>
    public bool IsCompletedControlledPracticeSessionAutoPrinting
    {
        get
        {
            return (ScoringEngineGlobal.IsCompletedControlledPracticeSessionAutoPrinting);
        }

        set
        {
            if (ScoringEngineGlobal.IsCompletedControlledPracticeSessionAutoPrinting != value)
            {
                ScoringEngineGlobal.IsCompletedControlledPracticeSessionAutoPrinting = value;
                NotifyPropertyChanged("IsCompletedControlledPracticeSessionAutoPrinting");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is lineup creation automatic printing.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is lineup creation automatic printing; otherwise, <c>false</c>.
    /// </value>
    public bool IsLineupCreationAutoPrinting
    {
        get
        {
            return (ScoringEngineGlobal.IsLineupCreationAutoPrinting);
        }

        set
        {
            if (ScoringEngineGlobal.IsLineupCreationAutoPrinting != value)
            {
                ScoringEngineGlobal.IsLineupCreationAutoPrinting = value;
                NotifyPropertyChanged("IsLineupCreationAutoPrinting");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is lineup bump ups automatic printing.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is lineup bump ups automatic printing; otherwise, <c>false</c>.
    /// </value>
    public bool IsLineupBumpUpsAutoPrinting
    {
        get
        {
            return (ScoringEngineGlobal.IsLineupBumpUpsAutoPrinting);
        }

        set
        {
            if (ScoringEngineGlobal.IsLineupBumpUpsAutoPrinting != value)
            {
                ScoringEngineGlobal.IsLineupBumpUpsAutoPrinting = value;
                NotifyPropertyChanged("IsLineupBumpUpsAutoPrinting");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is race result automatic printing.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is race result automatic printing; otherwise, <c>false</c>.
    /// </value>
    public bool IsRaceResultAutoPrinting
    {
        get
        {
            return (ScoringEngineGlobal.IsRaceResultAutoPrinting);
        }

        set
        {
            if (ScoringEngineGlobal.IsRaceResultAutoPrinting != value)
            {
                ScoringEngineGlobal.IsRaceResultAutoPrinting = value;
                NotifyPropertyChanged("IsRaceResultAutoPrinting");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is race result editor automatic printing.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is race result editor automatic printing; otherwise, <c>false</c>.
    /// </value>
    public bool IsRaceResultEditorAutoPrinting
    {
        get
        {
            return (ScoringEngineGlobal.IsRaceResultEditorAutoPrinting);
        }

        set
        {
            if (ScoringEngineGlobal.IsRaceResultEditorAutoPrinting != value)
            {
                ScoringEngineGlobal.IsRaceResultEditorAutoPrinting = value;
                NotifyPropertyChanged("IsRaceResultEditorAutoPrinting");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is receipt practice session automatic printing.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is receipt practice session automatic printing; otherwise, <c>false</c>.
    /// </value>
    public bool IsReceiptPracticeSessionAutoPrinting
    {
        get
        {
            return (ScoringEngineGlobal.IsReceiptPracticeSessionAutoPrinting);
        }

        set
        {
            // The receipt auto-printing flags are separate from the primary and secondary printing
            // flags above. Enabling receipt printing leaves those untouched.
            if (ScoringEngineGlobal.IsReceiptPracticeSessionAutoPrinting != value)
            {
                ScoringEngineGlobal.IsReceiptPracticeSessionAutoPrinting = value;
                NotifyPropertyChanged("IsReceiptPracticeSessionAutoPrinting");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is receipt race result automatic printing.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is receipt race result automatic printing; otherwise, <c>false</c>.
    /// </value>
    public bool IsReceiptRaceResultAutoPrinting
    {
        get
        {
            return (ScoringEngineGlobal.IsReceiptRaceResultAutoPrinting);
        }

        set
        {
            if (ScoringEngineGlobal.IsReceiptRaceResultAutoPrinting != value)
            {
                ScoringEngineGlobal.IsReceiptRaceResultAutoPrinting = value;
                NotifyPropertyChanged("IsReceiptRaceResultAutoPrinting");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is receipt speed trap alert automatic printing.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is receipt speed trap alert automatic printing; otherwise, <c>false</c>.
    /// </value>
    public bool IsReceiptSpeedTrapAlertAutoPrinting
    {
        get
        {
            return (ScoringEngineGlobal.IsReceiptSpeedTrapAlertAutoPrinting);
        }

        set
        {
            if (ScoringEngineGlobal.IsReceiptSpeedTrapAlertAutoPrinting != value)
            {
                ScoringEngineGlobal.IsReceiptSpeedTrapAlertAutoPrinting = value;
                NotifyPropertyChanged("IsReceiptSpeedTrapAlertAutoPrinting");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is practice driver session archived.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is practice driver session archived; otherwise, <c>false</c>.
    /// </value>
    public bool IsPracticeDriverSessionArchived
    {
        get
        {
            return (ScoringEngineGlobal.IsPracticeDriverSessionArchived);
        }

        set
        {
            // The archive flags are independent of the auto-printing flags, so a result can be
            // archived without being printed, and printed without being archived.
            if (ScoringEngineGlobal.IsPracticeDriverSessionArchived != value)
            {
                ScoringEngineGlobal.IsPracticeDriverSessionArchived = value;
                NotifyPropertyChanged("IsPracticeDriverSessionArchived");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is controlled practice session archived.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is controlled practice session archived; otherwise, <c>false</c>.
    /// </value>
    public bool IsControlledPracticeSessionArchived
    {
        get
        {
            return (ScoringEngineGlobal.IsControlledPracticeSessionArchived);
        }

        set
        {
            if (ScoringEngineGlobal.IsControlledPracticeSessionArchived != value)
            {
                ScoringEngineGlobal.IsControlledPracticeSessionArchived = value;
                NotifyPropertyChanged("IsControlledPracticeSessionArchived");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is lineup archived.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is lineup archived; otherwise, <c>false</c>.
    /// </value>
    public bool IsLineupArchived
    {
        get
        {
            return (ScoringEngineGlobal.IsLineupArchived);
        }

        set
        {
            if (ScoringEngineGlobal.IsLineupArchived != value)
            {
                ScoringEngineGlobal.IsLineupArchived = value;
                NotifyPropertyChanged("IsLineupArchived");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is race result archived.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is race result archived; otherwise, <c>false</c>.
    /// </value>
    public bool IsRaceResultArchived
    {
        get
        {
            return (ScoringEngineGlobal.IsRaceResultArchived);
        }

        set
        {
            if (ScoringEngineGlobal.IsRaceResultArchived != value)
            {
                ScoringEngineGlobal.IsRaceResultArchived = value;
                NotifyPropertyChanged("IsRaceResultArchived");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is race result editor archived.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is race result editor archived; otherwise, <c>false</c>.
    /// </value>
    public bool IsRaceResultEditorArchived
    {
        get
        {
            return (ScoringEngineGlobal.IsRaceResultEditorArchived);
        }

        set
        {
            if (ScoringEngineGlobal.IsRaceResultEditorArchived != value)
            {
                ScoringEngineGlobal.IsRaceResultEditorArchived = value;
                NotifyPropertyChanged("IsRaceResultEditorArchived");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is PDF created.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is PDF created; otherwise, <c>false</c>.
    /// </value>
    public bool IsPDFCreated
    {
        get
        {
            return (ScoringEngineGlobal.IsPDFCreated);
        }

        set
        {
            if (ScoringEngineGlobal.IsPDFCreated != value)
            {
                // Each export format has its own on/off flag and its own folder. Turning a format
                // on does not check that its folder is set.
                ScoringEngineGlobal.IsPDFCreated = value;
                NotifyPropertyChanged("IsPDFCreated");
            }
        }
    }

    /// <summary>
    /// Gets or sets the PDF folder.
    /// </summary>
    /// <value>
    /// The PDF folder.
    /// </value>
    public string PDFFolder
    {
        get
        {
            return ScoringEngineGlobal.PDFFolder;
        }

        set
        {
            if (ScoringEngineGlobal.PDFFolder != value)
            {
                // The folder path is stored as entered. This setter does not check that the path
                // exists or can be written to.
                ScoringEngineGlobal.PDFFolder = value;
                NotifyPropertyChanged("PDFFolder");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is PNG created.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is PNG created; otherwise, <c>false</c>.
    /// </value>
    public bool IsPNGCreated
    {
        get
        {
            return (ScoringEngineGlobal.IsPNGCreated);
        }

        set
        {
            if (ScoringEngineGlobal.IsPNGCreated != value)
            {
                // Turning PNG export on does not check PNGFolder.
                ScoringEngineGlobal.IsPNGCreated = value;
                NotifyPropertyChanged("IsPNGCreated");
            }
        }
    }

    /// <summary>
    /// Gets or sets the PNG folder.
    /// </summary>
    /// <value>
    /// The PNG folder.
    /// </value>
    public string PNGFolder
    {
        get
        {
            return ScoringEngineGlobal.PNGFolder;
        }

        set
        {
            if (ScoringEngineGlobal.PNGFolder != value)
            {
                // The PNG folder is stored without any check that it exists.
                ScoringEngineGlobal.PNGFolder = value;
                NotifyPropertyChanged("PNGFolder");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is excel created.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is excel created; otherwise, <c>false</c>.
    /// </value>
    public bool IsExcelCreated
    {
        get
        {
            return (ScoringEngineGlobal.IsExcelCreated);
        }

        set
        {
            if (ScoringEngineGlobal.IsExcelCreated != value)
            {
                // Turning spreadsheet export on does not check ExcelFolder.
                ScoringEngineGlobal.IsExcelCreated = value;
                NotifyPropertyChanged("IsExcelCreated");
            }
        }
    }

    /// <summary>
    /// Gets or sets the excel folder.
    /// </summary>
    /// <value>
    /// The excel folder.
    /// </value>
    public string ExcelFolder
    {
        get
        {
            return ScoringEngineGlobal.ExcelFolder;
        }

        set
        {
            if (ScoringEngineGlobal.ExcelFolder != value)
            {
                // The spreadsheet folder is stored without any check that it exists.
                ScoringEngineGlobal.ExcelFolder = value;
                NotifyPropertyChanged("ExcelFolder");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is word created.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is word created; otherwise, <c>false</c>.
    /// </value>
    public bool IsWordCreated
    {
        get
        {
            return (ScoringEngineGlobal.IsWordCreated);
        }

        set
        {
            if (ScoringEngineGlobal.IsWordCreated != value)
            {
                // Turning document export on does not check WordFolder.
                ScoringEngineGlobal.IsWordCreated = value;
                NotifyPropertyChanged("IsWordCreated");
            }
        }
    }

    /// <summary>
    /// Gets or sets the word folder.
    /// </summary>
    /// <value>
    /// The word folder.
    /// </value>
    public string WordFolder
    {
        get
        {
            return ScoringEngineGlobal.WordFolder;
        }

        set
        {
            if (ScoringEngineGlobal.WordFolder != value)
            {
                // The document folder is stored without any check that it exists.
                ScoringEngineGlobal.WordFolder = value;
                NotifyPropertyChanged("WordFolder");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is announcer enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is announcer enabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsAnnouncerEnabled
    {
        get
        {
            return (ScoringEngineGlobal.IsAnnouncerEnabled);
        }

        set
        {
            if (ScoringEngineGlobal.IsAnnouncerEnabled != value)
            {
                // The announcer switch is kept apart from the individual announcement flags below.
                // Turning it off leaves each of those flags as it was.
                ScoringEngineGlobal.IsAnnouncerEnabled = value;
                NotifyPropertyChanged("IsAnnouncerEnabled");
            }
        }
    }

    /// <summary>
    /// Gets the installed voices.
    /// </summary>
    /// <value>
    /// The installed voices.
    /// </value>
    public ObservableCollection<string> InstalledVoices
    {
        get
        {
            // Each read queries the announcer worker again and returns a new collection. A binding
            // that re-reads this property gets a new list object, not the old one updated in
            // place. Because there is no setter and no change notification, the view only picks up
            // newly installed voices when it re-reads the property.
            return (new ObservableCollection<string>(ScoringEngineGlobal.AnnouncerWorker.GetInstalledVoiceNames(null)));
        }
    }

    /// <summary>
    /// Gets or sets the announcer voice.
    /// </summary>
    /// <value>
    /// The announcer voice.
    /// </value>
    public string AnnouncerVoice
    {
        get
        {
            return (ScoringEngineGlobal.AnnouncerVoice);
        }
        set
        {
            // The chosen voice name is not checked against InstalledVoices. A voice that has been
            // uninstalled stays stored until it is changed.
            if (ScoringEngineGlobal.AnnouncerVoice != value)
            {
                ScoringEngineGlobal.AnnouncerVoice = value;
                NotifyPropertyChanged("AnnouncerVoice");
            }
        }
    }

    /// <summary>
    /// Gets or sets the announcer volume.
    /// </summary>
    /// <value>
    /// The announcer volume.
    /// </value>
    public Int64 AnnouncerVolume
    {
        get
        {
            return (ScoringEngineGlobal.AnnouncerVolume);
        }

        set
        {
            // Volume is stored as a 64-bit value with no clamping here. Any range the speech
            // engine needs has to be enforced where the value is applied.
            if (ScoringEngineGlobal.AnnouncerVolume != value)
            {
                ScoringEngineGlobal.AnnouncerVolume = value;
                NotifyPropertyChanged("AnnouncerVolume");
            }
        }
    }

    /// <summary>
    /// Gets or sets the announcer rate.
    /// </summary>
    /// <value>
    /// The announcer rate.
    /// </value>
    public Int64 AnnouncerRate
    {
        get
        {
            return (ScoringEngineGlobal.AnnouncerRate);
        }

        set
        {
            // The speaking rate is likewise stored without a range check, so negative values pass
            // through unchanged.
            if (ScoringEngineGlobal.AnnouncerRate != value)
            {
                ScoringEngineGlobal.AnnouncerRate = value;
                NotifyPropertyChanged("AnnouncerRate");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is practice controlled practice changes announced.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is practice controlled practice changes announced; otherwise, <c>false</c>.
    /// </value>
    public bool IsPracticeControlledPracticeChangesAnnounced
    {
        get
        {
            return (ScoringEngineGlobal.IsPracticeControlledPracticeChangesAnnounced);
        }

        set
        {
            if (ScoringEngineGlobal.IsPracticeControlledPracticeChangesAnnounced != value)
            {
                ScoringEngineGlobal.IsPracticeControlledPracticeChangesAnnounced = value;
                NotifyPropertyChanged("IsPracticeControlledPracticeChangesAnnounced");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is practice controlled practice minutes remaining announced.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is practice controlled practice minutes remaining announced; otherwise, <c>false</c>.
    /// </value>
    public bool IsPracticeControlledPracticeMinutesRemainingAnnounced
    {
        get
        {
            return (ScoringEngineGlobal.IsPracticeControlledPracticeMinutesRemainingAnnounced);
        }

        set
        {
            if( ScoringEngineGlobal.IsPracticeControlledPracticeMinutesRemainingAnnounced != value)
            {
                ScoringEngineGlobal.IsPracticeControlledPracticeMinutesRemainingAnnounced = value;
                NotifyPropertyChanged("IsPracticeControlledPracticeMinutesRemainingAnnounced");
            }
        }
    }

    /// <summary>
    /// Gets or sets the practice controlled practice minutes remaining announced starting at minute.
    /// </summary>
    /// <value>
    /// The practice controlled practice minutes remaining announced starting at minute.
    /// </value>
    public Int64 PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute
    {
        get
        {
            return (ScoringEngineGlobal.PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute);
        }

        set
        {
            // The starting minute is kept even while minute announcements are switched off, so it
            // takes effect again as soon as they are switched back on. Zero or negative values are
            // not rejected.
            if (ScoringEngineGlobal.PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute != value)
            {
                ScoringEngineGlobal.PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute = value;
                NotifyPropertyChanged("PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is practice controlled practice announce fifteen second intervals.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is practice controlled practice announce fifteen second intervals; otherwise, <c>false</c>.
    /// </value>
    public bool IsPracticeControlledPracticeAnnounceFifteenSecondIntervals
    {
        get
        {
            return (ScoringEngineGlobal.IsPracticeControlledPracticeAnnounceFifteenSecondIntervals);
        }

        set
        {
            // The fifteen-second interval flag is stored on its own. Setting it does not switch on
            // the minute announcements.
            if (ScoringEngineGlobal.IsPracticeControlledPracticeAnnounceFifteenSecondIntervals != value)
            {
                ScoringEngineGlobal.IsPracticeControlledPracticeAnnounceFifteenSecondIntervals = value;
                NotifyPropertyChanged("IsPracticeControlledPracticeAnnounceFifteenSecondIntervals");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is practice driver check in announced.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is practice driver check in announced; otherwise, <c>false</c>.
    /// </value>
    public bool IsPracticeDriverCheckInAnnounced
    {
        get
        {
            return (ScoringEngineGlobal.IsPracticeDriverCheckInAnnounced);
        }

        set
        {
            if (ScoringEngineGlobal.IsPracticeDriverCheckInAnnounced != value)
            {
                ScoringEngineGlobal.IsPracticeDriverCheckInAnnounced = value;
                NotifyPropertyChanged("IsPracticeDriverCheckInAnnounced");
            }
        }
    }

    /// <summary>
    /// Gets or sets the type of the practice driver check in.
    /// </summary>
    /// <value>
    /// The type of the practice driver check in.
    /// </value>
    public Model.Enums.PracticeDriverCheckInType PracticeDriverCheckInType
    {
        get
        {
            return (ScoringEngineGlobal.PracticeDriverCheckInType);
        }

        set
        {
            if (ScoringEngineGlobal.PracticeDriverCheckInType != value)
            {
                // The check-in type is kept even while check-in announcements are off, so turning
                // them back on restores the earlier choice.
                ScoringEngineGlobal.PracticeDriverCheckInType = value;
                NotifyPropertyChanged("PracticeDriverCheckInType");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is practice driver announced each lap.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is practice driver announced each lap; otherwise, <c>false</c>.
    /// </value>
    public bool IsPracticeDriverAnnouncedEachLap
    {
        get
        {
            return (ScoringEngineGlobal.IsPracticeDriverAnnouncedEachLap);
        }

        set
        {
            if (ScoringEngineGlobal.IsPracticeDriverAnnouncedEachLap != value)
            {
                ScoringEngineGlobal.IsPracticeDriverAnnouncedEachLap = value;
                NotifyPropertyChanged("IsPracticeDriverAnnouncedEachLap");
            }
        }
    }

    /// <summary>
    /// Gets or sets the type of the practice driver announced each lap.
    /// </summary>
    /// <value>
    /// The type of the practice driver announced each lap.
    /// </value>
    public Model.Enums.PracticeDriverAnnouncedEachLapType PracticeDriverAnnouncedEachLapType
    {
        get
        {
            return (ScoringEngineGlobal.PracticeDriverAnnouncedEachLapType);
        }

        set
        {
            if (ScoringEngineGlobal.PracticeDriverAnnouncedEachLapType != value)
            {
                // The per-lap announcement type is stored whether or not per-lap announcements are
                // enabled.
                ScoringEngineGlobal.PracticeDriverAnnouncedEachLapType = value;
                NotifyPropertyChanged("PracticeDriverAnnouncedEachLapType");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is practice practice times announced.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is practice practice times announced; otherwise, <c>false</c>.
    /// </value>
    public bool IsPracticePracticeTimesAnnounced
    {
        get
        {
            return (ScoringEngineGlobal.IsPracticePracticeTimesAnnounced);
        }

        set
        {
            if (ScoringEngineGlobal.IsPracticePracticeTimesAnnounced != value)
            {
                ScoringEngineGlobal.IsPracticePracticeTimesAnnounced = value;
                NotifyPropertyChanged("IsPracticePracticeTimesAnnounced");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is practice only tenth of second announced.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is practice only tenth of second announced; otherwise, <c>false</c>.
    /// </value>
    public bool IsPracticeOnlyTenthOfSecondAnnounced
    {
        get
        {
            return (ScoringEngineGlobal.IsPracticeOnlyTenthOfSecondAnnounced);
        }

        set
        {
            if (ScoringEngineGlobal.IsPracticeOnlyTenthOfSecondAnnounced != value)
            {
                // The tenth-of-a-second flag is stored separately from
                // IsPracticePracticeTimesAnnounced and does not switch that flag on.
                ScoringEngineGlobal.IsPracticeOnlyTenthOfSecondAnnounced = value;
                NotifyPropertyChanged("IsPracticeOnlyTenthOfSecondAnnounced");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is practice announce speed trap.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is practice announce speed trap; otherwise, <c>false</c>.
    /// </value>
    public bool IsPracticeAnnounceSpeedTrap
    {
        get
        {
            return (ScoringEngineGlobal.IsPracticeAnnounceSpeedTrap);
        }

        set
        {
            if (ScoringEngineGlobal.IsPracticeAnnounceSpeedTrap != value)
            {
                ScoringEngineGlobal.IsPracticeAnnounceSpeedTrap = value;
                NotifyPropertyChanged("IsPracticeAnnounceSpeedTrap");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is practice announce joker lane.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is practice announce joker lane; otherwise, <c>false</c>.
    /// </value>
    public bool IsPracticeAnnounceJokerLane
    {
        get
        {
            return (ScoringEngineGlobal.IsPracticeAnnounceJokerLane);
        }

        set
        {
            if (ScoringEngineGlobal.IsPracticeAnnounceJokerLane != value)
            {
                ScoringEngineGlobal.IsPracticeAnnounceJokerLane = value;
                NotifyPropertyChanged("IsPracticeAnnounceJokerLane");
            }
        }
    }

    /// <summary>
    /// Gets or sets the type of the practice joker lane announcement.
    /// </summary>
    /// <value>
    /// The type of the practice joker lane announcement.
    /// </value>
    public Model.Enums.JokerLaneAnnouncementType PracticeJokerLaneAnnouncementType
    {
        get
        {
            return (ScoringEngineGlobal.PracticeJokerLaneAnnouncementType);
        }

        set
        {
            if (ScoringEngineGlobal.PracticeJokerLaneAnnouncementType != value)
            {
                // The joker lane announcement type is stored whether or not joker lane
                // announcements are enabled.
                ScoringEngineGlobal.PracticeJokerLaneAnnouncementType = value;
                NotifyPropertyChanged("PracticeJokerLaneAnnouncementType");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is practice driver announced on finish.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is practice driver announced on finish; otherwise, <c>false</c>.
    /// </value>
    public bool IsPracticeDriverAnnouncedOnFinish
    {
        get
        {
            return (ScoringEngineGlobal.IsPracticeDriverAnnouncedOnFinish);
        }

        set
        {
            if (ScoringEngineGlobal.IsPracticeDriverAnnouncedOnFinish != value)
            {
                ScoringEngineGlobal.IsPracticeDriverAnnouncedOnFinish = value;
                NotifyPropertyChanged("IsPracticeDriverAnnouncedOnFinish");
            }
        }
    }

    /// <summary>
    /// Gets or sets the practice driver announced on finish type identifier.
    /// </summary>
    /// <value>
    /// The practice driver announced on finish type identifier.
    /// </value>
    public Int64 PracticeDriverAnnouncedOnFinishTypeID
    {
        get
        {
            return (ScoringEngineGlobal.PracticeDriverAnnouncedOnFinishTypeID);
        }

        set
        {
            if (ScoringEngineGlobal.PracticeDriverAnnouncedOnFinishTypeID != value)
            {
                // The finish announcement type is held as a raw number rather than an enum. No
                // value, including zero or a negative number, is rejected here.
                ScoringEngineGlobal.PracticeDriverAnnouncedOnFinishTypeID = value;
                NotifyPropertyChanged("PracticeDriverAnnouncedOnFinishTypeID");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is race information announced.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is race information announced; otherwise, <c>false</c>.
    /// </value>
    public bool IsRaceInformationAnnounced
    {
        get
        {
            return (ScoringEngineGlobal.IsRaceInformationAnnounced);
        }

        set
        {
            if (ScoringEngineGlobal.IsRaceInformationAnnounced != value)
            {
                ScoringEngineGlobal.IsRaceInformationAnnounced = value;
                NotifyPropertyChanged("IsRaceInformationAnnounced");
            }
        }
    }

    /// <summary>
    /// Gets or sets the type of the race information announcement.
    /// </summary>
    /// <value>
    /// The type of the race information announcement.
    /// </value>
    public Model.Enums.RaceInformationAnnouncementType RaceInformationAnnouncementType
    {
        get
        {
            return (ScoringEngineGlobal.RaceInformationAnnouncementType);
        }

        set
        {
            if (ScoringEngineGlobal.RaceInformationAnnouncementType != value)
            {
                // The race information type is stored whether or not race information is
                // announced.
                ScoringEngineGlobal.RaceInformationAnnouncementType = value;
                NotifyPropertyChanged("RaceInformationAnnouncementType");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is race information race order announced.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is race information race order announced; otherwise, <c>false</c>.
    /// </value>
    public bool IsRaceInformationRaceOrderAnnounced
    {
        get
        {
            return (ScoringEngineGlobal.IsRaceInformationRaceOrderAnnounced);
        }

        set
        {
            if (ScoringEngineGlobal.IsRaceInformationRaceOrderAnnounced != value)
            {
                ScoringEngineGlobal.IsRaceInformationRaceOrderAnnounced = value;
                NotifyPropertyChanged("IsRaceInformationRaceOrderAnnounced");
            }
        }
    }

    /// <summary>
    /// Gets or sets the type of the race information race order announcement.
    /// </summary>
    /// <value>
    /// The type of the race information race order announcement.
    /// </value>
    public Model.Enums.RaceInformationRaceOrderAnnouncedType RaceInformationRaceOrderAnnouncedType
    {
        get
        {
            return (ScoringEngineGlobal.RaceInformationRaceOrderAnnouncedType);
        }

        set
        {
            if (ScoringEngineGlobal.RaceInformationRaceOrderAnnouncedType != value)
            {
                // The race order type is stored whether or not the race order is announced.
                ScoringEngineGlobal.RaceInformationRaceOrderAnnouncedType = value;
                NotifyPropertyChanged("RaceInformationRaceOrderAnnouncedType");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is race driver check in announced.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is race driver check in announced; otherwise, <c>false</c>.
    /// </value>
    public bool IsRaceDriverCheckInAnnounced
    {
        get
        {
            return (ScoringEngineGlobal.IsRaceDriverCheckInAnnounced);
        }

        set
        {
            if (ScoringEngineGlobal.IsRaceDriverCheckInAnnounced != value)
            {
                ScoringEngineGlobal.IsRaceDriverCheckInAnnounced = value;
                NotifyPropertyChanged("IsRaceDriverCheckInAnnounced");
            }
        }
    }

    /// <summary>
    /// Gets or sets the type of the race driver check in.
    /// </summary>
    /// <value>
    /// The type of the race driver check in.
    /// </value>
    public Model.Enums.RaceDriverCheckInType RaceDriverCheckInType
    {
        get
        {
            return (ScoringEngineGlobal.RaceDriverCheckInType);
        }

        set
        {
            if (ScoringEngineGlobal.RaceDriverCheckInType != value)
            {
                // The race check-in type is stored whether or not race check-in announcements are
                // enabled.
                ScoringEngineGlobal.RaceDriverCheckInType = value;
                NotifyPropertyChanged("RaceDriverCheckInType");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is race start initial countdown time announced.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is race start initial countdown time announced; otherwise, <c>false</c>.
    /// </value>
    public bool IsRaceStartInitialCountdownTimeAnnounced
    {
        get
        {
            return (ScoringEngineGlobal.IsRaceStartInitialCountdownTimeAnnounced);
        }

        set
        {
            if (ScoringEngineGlobal.IsRaceStartInitialCountdownTimeAnnounced != value)
            {
                ScoringEngineGlobal.IsRaceStartInitialCountdownTimeAnnounced = value;
                NotifyPropertyChanged("IsRaceStartInitialCountdownTimeAnnounced");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is race start countdown minutes announced.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is race start countdown minutes announced; otherwise, <c>false</c>.
    /// </value>
    public bool IsRaceStartCountdownMinutesAnnounced
    {
        get
        {
            return (ScoringEngineGlobal.IsRaceStartCountdownMinutesAnnounced);
        }

        set
        {
            if (ScoringEngineGlobal.IsRaceStartCountdownMinutesAnnounced != value)
            {
                ScoringEngineGlobal.IsRaceStartCountdownMinutesAnnounced = value;
                NotifyPropertyChanged("IsRaceStartCountdownMinutesAnnounced");
            }
        }
    }

    /// <summary>
    /// Gets or sets the race start countdown minutes announced start.
    /// </summary>
    /// <value>
    /// The race start countdown minutes announced start.
    /// </value>
    public Int64 RaceStartCountdownMinutesAnnouncedStart
    {
        get
        {
            return (ScoringEngineGlobal.RaceStartCountdownMinutesAnnouncedStart);
        }

        set
        {
            if (ScoringEngineGlobal.RaceStartCountdownMinutesAnnouncedStart != value)
            {
                // The minute countdown start is stored even while minute announcements are off. It
                // is not checked against the seconds window below.
                ScoringEngineGlobal.RaceStartCountdownMinutesAnnouncedStart = value;
                NotifyPropertyChanged("RaceStartCountdownMinutesAnnouncedStart");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is race start countdown announce fifteen second intervals.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is race start countdown announce fifteen second intervals; otherwise, <c>false</c>.
    /// </value>
    public bool IsRaceStartCountdownAnnounceFifteenSecondIntervals
    {
        get
        {
            return (ScoringEngineGlobal.IsRaceStartCountdownAnnounceFifteenSecondIntervals);
        }

        set
        {
            if (ScoringEngineGlobal.IsRaceStartCountdownAnnounceFifteenSecondIntervals != value)
            {
                ScoringEngineGlobal.IsRaceStartCountdownAnnounceFifteenSecondIntervals = value;
                NotifyPropertyChanged("IsRaceStartCountdownAnnounceFifteenSecondIntervals");
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is race start countdown seconds announced.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is race start countdown seconds announced; otherwise, <c>false</c>.
    /// </value>
    public bool IsRaceStartCountdownSecondsAnnounced
    {
        get
        {
            return (ScoringEngineGlobal.IsRaceStartCountdownSecondsAnnounced);
        }

        set
        {
            if (ScoringEngineGlobal.IsRaceStartCountdownSecondsAnnounced != value)
            {
                ScoringEngineGlobal.IsRaceStartCountdownSecondsAnnounced = value;
                NotifyPropertyChanged("IsRaceStartCountdownSecondsAnnounced");
            }
        }
    }

    /// <summary>
    /// Gets or sets the race start countdown seconds announced start.
    /// </summary>
    /// <value>
    /// The race start countdown seconds announced start.
    /// </value>
    public Int64 RaceStartCountdownSecondsAnnouncedStart
    {
        get
        {
            return (ScoringEngineGlobal.RaceStartCountdownSecondsAnnouncedStart);
        }

        set
        {
            if (ScoringEngineGlobal.RaceStartCountdownSecondsAnnouncedStart != value)
            {
                // The seconds start and finish are set separately, and neither setter compares
                // them with the other. A start below the finish, or the same value for both, is
                // stored without complaint.
                ScoringEngineGlobal.RaceStartCountdownSecondsAnnouncedStart = value;
                NotifyPropertyChanged("RaceStartCountdownSecondsAnnouncedStart");
            }
        }
    }

    /// <summary>
    /// Gets or sets the race start countdown seconds announced finish.
    /// </summary>
    /// <value>
    /// The race start countdown seconds announced finish.
    /// </value>
    public Int64 RaceStartCountdownSecondsAnnouncedFinish
    {
        get
        {
            return (ScoringEngineGlobal.RaceStartCountdownSecondsAnnouncedFinish);
        }

        set
        {
            if (ScoringEngineGlobal.RaceStartCountdownSecondsAnnouncedFinish != value)
            {
                // As with the start value, the finish is not clamped and may be zero or negative.
                ScoringEngineGlobal.RaceStartCountdownSecondsAnnouncedFinish = value;
                NotifyPropertyChanged("RaceStartCountdownSecondsAnnouncedFinish");
            }
        }
    }

    #endregion
}
#endregion
