/*
 * Exposes the general-setting colours and logo, read live from RaceVisionGlobal, plus a fixed
 * message for the view to show. It listens to GeneralSettingChanged from construction until
 * Unload. NavigateTo raises the same four notifications, so a view that is shown again reads the
 * current values.
 */
using System;

namespace TorteRex.RaceVision.ViewModel
{
    /// <summary>
    /// Shown while the service has no event selected: the colours and logo of the general
    /// settings with a "No Event Selected" message.
    /// </summary>
    public class OpeningSplashViewModel : ViewModelBase
    {
        #region Properties

        public string PrimaryForegroundColor
        {
            get { return RaceVisionGlobal.PrimaryForegroundColor; }
        }

        public string PrimaryBackgroundColor
        {
            get { return RaceVisionGlobal.PrimaryBackgroundColor; }
        }

        public string LiveContentBackgroundColor
        {
            get { return RaceVisionGlobal.LiveContentBackgroundColor; }
        }

        public byte[] LogoPicture
        {
            get { return RaceVisionGlobal.LogoPicture; }
        }

        public string Message
        {
            // This text is fixed and never changes, so no notification is ever raised for it.
            get { return "No Event Selected"; }
        }

        #endregion

        #region Methods

        public OpeningSplashViewModel() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            RaceVisionGlobal.GeneralSettingChanged += RaceVisionGlobal_GeneralSettingChanged;
        }

        public void NavigateTo()
        {
            NotifyGeneralSetting();
        }

        public void Unload()
        {
            // Removes the handler added in Initialize. After this, setting changes no longer
            // refresh this instance's bindings.
            RaceVisionGlobal.GeneralSettingChanged -= RaceVisionGlobal_GeneralSettingChanged;
        }

        private void NotifyGeneralSetting()
        {
            NotifyPropertyChanged("PrimaryForegroundColor");
            NotifyPropertyChanged("PrimaryBackgroundColor");
            NotifyPropertyChanged("LiveContentBackgroundColor");
            // LogoPicture is a byte array; the notification makes the binding read the array that
            // RaceVisionGlobal holds now.
            NotifyPropertyChanged("LogoPicture");
        }

        private void RaceVisionGlobal_GeneralSettingChanged(object sender, EventArgs e)
        {
            NotifyGeneralSetting();
        }

        #endregion
    }
}
