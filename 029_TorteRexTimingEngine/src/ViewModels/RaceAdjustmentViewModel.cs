/*
 * Holds one race adjustment for binding: its adjustment type and field type, a whole number, an
 * optional decimal number, notes text and a UTC date and time. Each property setter stores the
 * value and passes the property's name to NotifyPropertyChanged only when it differs from the
 * backing field. Whether it differs is decided by the equality rules of that field's type.
 */
using System;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.TimingEngine.ViewModels
{
    public class RaceAdjustmentViewModel : ViewModelBase
    {
        #region Constructors
        public RaceAdjustmentViewModel()
            : base()
        {
            Initialize();
        }
        #endregion

        #region Properties
        public AdjustmentType AdjustmentType
        {
            get
            {
                return _adjustmentType;
            }
            set
            {
                if (_adjustmentType != value)
                {
                    _adjustmentType = value;
                    NotifyPropertyChanged("AdjustmentType");
                }
            }
        }

        public AdjustmentFieldType AdjustmentFieldType
        {
            get
            {
                return _adjustmentFieldType;
            }
            set
            {
                if (_adjustmentFieldType != value)
                {
                    _adjustmentFieldType = value;
                    NotifyPropertyChanged("AdjustmentFieldType");
                }
            }
        }

        public long LongNumber
        {
            get
            {
                return _longNumber;
            }
            set
            {
                if (_longNumber != value)
                {
                    _longNumber = value;
                    NotifyPropertyChanged("LongNumber");
                }
            }
        }

        public decimal? DecimalNumber
        {
            get
            {
                return _decimalNumber;
            }
            set
            {
                // Lifted comparison treats null as differing from any number, so going from 5m to
                // null notifies, while null to null does not.
                if (_decimalNumber != value)
                {
                    _decimalNumber = value;
                    NotifyPropertyChanged("DecimalNumber");
                }
            }
        }

        public String Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                // String inequality compares contents, so assigning a different string object with
                // the same text raises no notification and keeps the old object.
                if (_notes != value)
                {
                    _notes = value;
                    NotifyPropertyChanged("Notes");
                }
            }
        }

        public DateTime DateTimeUTC
        {
            get
            {
                return _dateTimeUTC;
            }
            set
            {
                // DateTime comparison uses ticks alone and ignores Kind, so assigning the same
                // instant marked Local instead of Utc counts as unchanged and the stored Kind
                // stays as it was.
                if (_dateTimeUTC != value)
                {
                    _dateTimeUTC = value;
                    NotifyPropertyChanged("DateTimeUTC");
                }
            }
        }
        #endregion

        #region Fields
        public AdjustmentType _adjustmentType;
        public AdjustmentFieldType _adjustmentFieldType;
        public long _longNumber;
        public decimal? _decimalNumber;
        public String _notes;
        public DateTime _dateTimeUTC;
        #endregion

        #region Methods
        /// <summary>
        /// Has no body, so both enum fields start at their zero value, DecimalNumber and Notes at
        /// null, LongNumber at 0 and DateTimeUTC at DateTime.MinValue.
        /// </summary>
        private void Initialize()
        {
        }
        #endregion
    }
}
