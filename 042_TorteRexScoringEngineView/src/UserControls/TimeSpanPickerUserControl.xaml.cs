/*
 * Edits a TimeSpan through five int dependency properties, Days through Milliseconds, kept in step
 * with Value in both directions. Setting Value splits it into parts in OnValueChanged, and
 * changing a part rebuilds Value in OnTimeChanged once every part is in range. Parts change by
 * assignment, by the Up and Down arrow keys in the preview key handlers, or through the lazily
 * created Up and Down commands. All of these go through the range-checked setters, so they stop at
 * the limits without wrapping. The Enter commands only move focus onward, and the visibility flags
 * carry no logic here.
 */
namespace TorteRex.ScoringEngine.View.UserControls;

using System;
using System.Windows;
using System.Windows.Input;
using ScoringEngine.ViewModel;

public partial class TimeSpanPickerUserControl : System.Windows.Controls.UserControl {
    /// <summary>
    /// These back the public command properties; each stays null until its property is first read,
    /// and is then created once and reused.
    /// </summary>
    private CommandStub _daysEnterCommand;
    private CommandStub _daysUpCommand;
    private CommandStub _daysDownCommand;
    private CommandStub _hoursEnterCommand;
    private CommandStub _hoursUpCommand;
    private CommandStub _hoursDownCommand;
    private CommandStub _minutesEnterCommand;
    private CommandStub _minutesUpCommand;
    private CommandStub _minutesDownCommand;
    private CommandStub _secondsEnterCommand;
    private CommandStub _secondsUpCommand;
    private CommandStub _secondsDownCommand;
    private CommandStub _millisecondsEnterCommand;
    private CommandStub _millisecondsUpCommand;
    private CommandStub _millisecondsDownCommand;

    /// <summary>
    /// The default, DateTime.Now.TimeOfDay, is read once when the static field is initialized, so
    /// all instances share that time of day. A default value never fires OnValueChanged, so the
    /// parts stay at 0 until Value is assigned or a part changes.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
      DependencyProperty.Register("Value", typeof(TimeSpan), typeof(TimeSpanPickerUserControl),
        new UIPropertyMetadata(DateTime.Now.TimeOfDay, OnValueChanged));

    /// <summary>
    /// This is a plain bool with no change callback, as are the other visibility flags; the
    /// constructor gives them their initial values.
    /// </summary>
    public static readonly DependencyProperty IsDaysVisibleProperty =
      DependencyProperty.Register("IsDaysVisible", typeof(bool), typeof(TimeSpanPickerUserControl));

    /// <summary>
    /// Each part defaults to 0 and calls OnTimeChanged only when its stored value actually changes.
    /// </summary>
    public static readonly DependencyProperty DaysProperty =
      DependencyProperty.Register("Days", typeof(int), typeof(TimeSpanPickerUserControl),
        new UIPropertyMetadata(0, OnTimeChanged));

    public static readonly DependencyProperty IsHoursVisibleProperty =
      DependencyProperty.Register("IsHoursVisible", typeof(bool), typeof(TimeSpanPickerUserControl));

    public static readonly DependencyProperty HoursProperty =
      DependencyProperty.Register("Hours", typeof(int), typeof(TimeSpanPickerUserControl),
        new UIPropertyMetadata(0, OnTimeChanged));

    public static readonly DependencyProperty IsMinutesVisibleProperty =
      DependencyProperty.Register("IsMinutesVisible", typeof(bool), typeof(TimeSpanPickerUserControl));

    public static readonly DependencyProperty MinutesProperty =
      DependencyProperty.Register("Minutes", typeof(int), typeof(TimeSpanPickerUserControl),
        new UIPropertyMetadata(0, OnTimeChanged));

    public static readonly DependencyProperty IsSecondsVisibleProperty =
      DependencyProperty.Register("IsSecondsVisible", typeof(bool), typeof(TimeSpanPickerUserControl));

    public static readonly DependencyProperty SecondsProperty =
      DependencyProperty.Register("Seconds", typeof(int), typeof(TimeSpanPickerUserControl),
        new UIPropertyMetadata(0, OnTimeChanged));

    public static readonly DependencyProperty IsMillisecondsVisibleProperty =
      DependencyProperty.Register("IsMillisecondsVisible", typeof(bool), typeof(TimeSpanPickerUserControl));

    public static readonly DependencyProperty MillisecondsProperty =
      DependencyProperty.Register("Milliseconds", typeof(int), typeof(TimeSpanPickerUserControl),
        new UIPropertyMetadata(0, OnTimeChanged));

    #region Constructors

    /// <summary>
    /// Days through seconds are shown and milliseconds hidden; callers can change these afterwards,
    /// because they are ordinary dependency property values.
    /// </summary>
    public TimeSpanPickerUserControl() {
      this.InitializeComponent();
      this.IsDaysVisible = true;
      this.IsHoursVisible = true;
      this.IsMinutesVisible = true;
      this.IsSecondsVisible = true;
      this.IsMillisecondsVisible = false;
    }

    #endregion

    /// <summary>
    /// This is the combined duration: assigning it splits it into parts, and each part change
    /// writes it back.
    /// </summary>
    public TimeSpan Value {
      get => (TimeSpan)this.GetValue(ValueProperty);
      set => this.SetValue(ValueProperty, value);
    }

    public bool IsDaysVisible {
      get => (bool)this.GetValue(IsDaysVisibleProperty);
      set => this.SetValue(IsDaysVisibleProperty, value);
    }

    /// <summary>
    /// Out-of-range values are dropped silently rather than clamped or wrapped, so this setter
    /// keeps Days within 0–9; at 9, an up step computes 10 and leaves 9 in place.
    /// </summary>
    public int Days {
      get => (int)this.GetValue(DaysProperty);
      set {
        if (value < 0) {
          return;
        }

        if (value > 9) {
          return;
        }

        this.SetValue(DaysProperty, value);
      }
    }

    public bool IsHoursVisible {
      get => (bool)this.GetValue(IsHoursVisibleProperty);
      set => this.SetValue(IsHoursVisibleProperty, value);
    }

    /// <summary>
    /// The same silent-drop rule applies, with range 0–23; stepping down from 0 computes -1 and
    /// keeps 0.
    /// </summary>
    public int Hours {
      get => (int)this.GetValue(HoursProperty);
      set {
        if (value < 0) {
          return;
        }

        if (value > 23) {
          return;
        }

        this.SetValue(HoursProperty, value);
      }
    }

    public bool IsMinutesVisible {
      get => (bool)this.GetValue(IsMinutesVisibleProperty);
      set => this.SetValue(IsMinutesVisibleProperty, value);
    }

    /// <summary>
    /// The range is 0–59, so 59 plus one is dropped and does not carry into Hours.
    /// </summary>
    public int Minutes {
      get => (int)this.GetValue(MinutesProperty);
      set {
        if (value < 0) {
          return;
        }

        if (value > 59) {
          return;
        }

        this.SetValue(MinutesProperty, value);
      }
    }

    public bool IsSecondsVisible {
      get => (bool)this.GetValue(IsSecondsVisibleProperty);
      set => this.SetValue(IsSecondsVisibleProperty, value);
    }

    /// <summary>
    /// The range is 0–59, the same as Minutes.
    /// </summary>
    public int Seconds {
      get => (int)this.GetValue(SecondsProperty);
      set {
        if (value < 0) {
          return;
        }

        if (value > 59) {
          return;
        }

        this.SetValue(SecondsProperty, value);
      }
    }

    public bool IsMillisecondsVisible {
      get => (bool)this.GetValue(IsMillisecondsVisibleProperty);
      set => this.SetValue(IsMillisecondsVisibleProperty, value);
    }

    /// <summary>
    /// The range is 0–999, matching the millisecond component that a TimeSpan holds.
    /// </summary>
    public int Milliseconds {
      get => (int)this.GetValue(MillisecondsProperty);
      set {
        if (value < 0) {
          return;
        }

        if (value > 999) {
          return;
        }

        this.SetValue(MillisecondsProperty, value);
      }
    }

    /// <summary>
    /// The command is created on first read and the handler is subscribed in the same branch, so
    /// later reads return the same instance and the handler is attached only once.
    /// </summary>
    public ICommand DaysEnterCommand {
      get {
        if (this._daysEnterCommand == null) {
          this._daysEnterCommand = new CommandStub();
          this._daysEnterCommand.OnExecuting += this.daysEnterCommand_OnExecuting;
        }

        return this._daysEnterCommand;
      }
    }

    /// <summary>
    /// This moves keyboard focus from this control to the next element in traversal order, the same
    /// direction Tab uses.
    /// </summary>
    private void daysEnterCommand_OnExecuting(object parameter) {
      this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }

    public ICommand DaysUpCommand {
      get {
        if (this._daysUpCommand == null) {
          this._daysUpCommand = new CommandStub();
          this._daysUpCommand.OnExecuting += this.daysUpCommand_OnExecuting;
        }

        return this._daysUpCommand;
      }
    }

    /// <summary>
    /// The step goes through the range-checked Days setter, so an up step at 9 does nothing.
    /// </summary>
    void daysUpCommand_OnExecuting(object parameter) {
      this.Days += 1;
    }

    public ICommand DaysDownCommand {
      get {
        if (this._daysDownCommand == null) {
          this._daysDownCommand = new CommandStub();
          this._daysDownCommand.OnExecuting += this.daysDownCommand_OnExecuting;
        }

        return this._daysDownCommand;
      }
    }

    /// <summary>
    /// At 0 this computes -1, which the setter drops.
    /// </summary>
    void daysDownCommand_OnExecuting(object parameter) {
      this.Days -= 1;
    }

    /// <summary>
    /// Built the same lazy way as DaysEnterCommand, and so are the other command properties below.
    /// </summary>
    public ICommand HoursEnterCommand {
      get {
        if (this._hoursEnterCommand == null) {
          this._hoursEnterCommand = new CommandStub();
          this._hoursEnterCommand.OnExecuting += this.hoursEnterCommand_OnExecuting;
        }

        return this._hoursEnterCommand;
      }
    }

    private void hoursEnterCommand_OnExecuting(object parameter) {
      this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }

    public ICommand HoursUpCommand {
      get {
        if (this._hoursUpCommand == null) {
          this._hoursUpCommand = new CommandStub();
          this._hoursUpCommand.OnExecuting += this.hoursUpCommand_OnExecuting;
        }

        return this._hoursUpCommand;
      }
    }

    /// <summary>
    /// At 23 the step is dropped by the setter instead of rolling over into Days.
    /// </summary>
    void hoursUpCommand_OnExecuting(object parameter) {
      this.Hours += 1;
    }

    public ICommand HoursDownCommand {
      get {
        if (this._hoursDownCommand == null) {
          this._hoursDownCommand = new CommandStub();
          this._hoursDownCommand.OnExecuting += this.hoursDownCommand_OnExecuting;
        }

        return this._hoursDownCommand;
      }
    }

    /// <summary>
    /// At 0 the setter drops -1, so Hours stays at 0.
    /// </summary>
    void hoursDownCommand_OnExecuting(object parameter) {
      this.Hours -= 1;
    }

    public ICommand MinutesEnterCommand {
      get {
        if (this._minutesEnterCommand == null) {
          this._minutesEnterCommand = new CommandStub();
          this._minutesEnterCommand.OnExecuting += this.minutesEnterCommand_OnExecuting;
        }

        return this._minutesEnterCommand;
      }
    }

    private void minutesEnterCommand_OnExecuting(object parameter) {
      this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }

    public ICommand MinutesUpCommand {
      get {
        if (this._minutesUpCommand == null) {
          this._minutesUpCommand = new CommandStub();
          this._minutesUpCommand.OnExecuting += this.minutesUpCommand_OnExecuting;
        }

        return this._minutesUpCommand;
      }
    }

    /// <summary>
    /// At 59 the setter drops 60, so this is a no-op.
    /// </summary>
    void minutesUpCommand_OnExecuting(object parameter) {
      this.Minutes += 1;
    }

    public ICommand MinutesDownCommand {
      get {
        if (this._minutesDownCommand == null) {
          this._minutesDownCommand = new CommandStub();
          this._minutesDownCommand.OnExecuting += this.minutesDownCommand_OnExecuting;
        }

        return this._minutesDownCommand;
      }
    }

    void minutesDownCommand_OnExecuting(object parameter) {
      this.Minutes -= 1;
    }

    public ICommand SecondsEnterCommand {
      get {
        if (this._secondsEnterCommand == null) {
          this._secondsEnterCommand = new CommandStub();
          this._secondsEnterCommand.OnExecuting += this.secondsEnterCommand_OnExecuting;
        }

        return this._secondsEnterCommand;
      }
    }

    /// <summary>
    /// This is the same focus move as the other Enter commands.
    /// </summary>
    private void secondsEnterCommand_OnExecuting(object parameter) {
      this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }

    public ICommand SecondsUpCommand {
      get {
        if (this._secondsUpCommand == null) {
          this._secondsUpCommand = new CommandStub();
          this._secondsUpCommand.OnExecuting += this.secondsUpCommand_OnExecuting;
        }

        return this._secondsUpCommand;
      }
    }

    void secondsUpCommand_OnExecuting(object parameter) {
      // Bounded at 59 by the setter; nothing carries into Minutes.
      this.Seconds += 1;
    }

    public ICommand SecondsDownCommand {
      get {
        if (this._secondsDownCommand == null) {
          this._secondsDownCommand = new CommandStub();
          this._secondsDownCommand.OnExecuting += this.secondsDownCommand_OnExecuting;
        }

        return this._secondsDownCommand;
      }
    }

    void secondsDownCommand_OnExecuting(object parameter) {
      this.Seconds -= 1;
    }

    public ICommand MillisecondsEnterCommand {
      get {
        if (this._millisecondsEnterCommand == null) {
          this._millisecondsEnterCommand = new CommandStub();
          this._millisecondsEnterCommand.OnExecuting += this.millisecondsEnterCommand_OnExecuting;
        }

        return this._millisecondsEnterCommand;
      }
    }

    private void millisecondsEnterCommand_OnExecuting(object parameter) {
      this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }

    public ICommand MillisecondsUpCommand {
      get {
        if (this._millisecondsUpCommand == null) {
          this._millisecondsUpCommand = new CommandStub();
          this._millisecondsUpCommand.OnExecuting += this.millisecondsUpCommand_OnExecuting;
        }

        return this._millisecondsUpCommand;
      }
    }

    /// <summary>
    /// At 999 the setter drops 1000, so the value does not roll over into seconds.
    /// </summary>
    void millisecondsUpCommand_OnExecuting(object parameter) {
      this.Milliseconds += 1;
    }

    public ICommand MillisecondsDownCommand {
      get {
        if (this._millisecondsDownCommand == null) {
          this._millisecondsDownCommand = new CommandStub();
          this._millisecondsDownCommand.OnExecuting += this.millisecondsDownCommand_OnExecuting;
        }

        return this._millisecondsDownCommand;
      }
    }

    void millisecondsDownCommand_OnExecuting(object parameter) {
      // At 0 the step to -1 is ignored.
      this.Milliseconds -= 1;
    }

    /// <summary>
    /// Called when value changed.
    /// Update the visual from the actual DependecyProperty value.
    /// </summary>
    private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
      // The new TimeSpan is split into components, which are assigned through the range-checked
      // setters. Any component outside a setter's range, such as 12 days or any negative part, is
      // ignored and its previous value remains.
      var p = (TimeSpanPickerUserControl)obj;
      TimeSpan t = (TimeSpan)e.NewValue;
      ((TimeSpanPickerUserControl)obj).Days = ((TimeSpan)e.NewValue).Days;
      // Each assignment that changes a part fires OnTimeChanged, which rebuilds Value from the
      // parts assigned so far. For example, going from 01:02:03 to 04:05:06, setting Hours first
      // produces 04:02:03, and then Minutes and Seconds are updated in turn.
      p.Hours = t.Hours;
      p.Minutes = t.Minutes;
      p.Seconds = t.Seconds;
      p.Milliseconds = t.Milliseconds;
    }

    /// <summary>
    /// Called when Time changed
    /// Caclulate and update the DependecyProperty Value
    /// </summary>
    private static void OnTimeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
      // Value is rebuilt only when all five parts are in range. These checks repeat the setters'
      // limits because a value written with SetValue, for example by a data binding, does not pass
      // through the CLR setters.
      var d = (TimeSpanPickerUserControl)obj;
      if (d.Days < 0) {
        return;
      }

      if (d.Days > 9) {
        return;
      }

      if (d.Hours < 0) {
        return;
      }

      if (d.Hours > 23) {
        return;
      }

      if (d.Minutes < 0) {
        return;
      }

      if (d.Minutes > 59) {
        return;
      }

      if (d.Seconds < 0) {
        return;
      }

      if (d.Seconds > 59) {
        return;
      }

      if (d.Milliseconds < 0) {
        return;
      }

      if (d.Milliseconds > 999) {
        return;
      }

      // For example, Days 1, Hours 2, Minutes 3, Seconds 4 and Milliseconds 5 give 1.02:03:04.005.
      // Assigning Value fires OnValueChanged, which writes back the same parts, so nothing further
      // changes.
      d.Value = new TimeSpan(d.Days, d.Hours, d.Minutes, d.Seconds, d.Milliseconds);
    }

    /// <summary>
    /// Up and Down are handled in the tunnelling preview phase: each steps the part by one and
    /// marks the event handled, so the key is not routed further. Handled is set even when the
    /// setter drops the step at a limit.
    /// </summary>
    private void Days_PreviewKeyDown(object sender, KeyEventArgs e) {
      if (e.Key == Key.Up) {
        this.Days += 1;
        e.Handled = true;
      }

      if (e.Key == Key.Down) {
        this.Days -= 1;
        e.Handled = true;
      }
    }

    /// <summary>
    /// This is the same key handling for Hours, bounded 0–23.
    /// </summary>
    private void Hours_PreviewKeyDown(object sender, KeyEventArgs e) {
      if (e.Key == Key.Up) {
        this.Hours += 1;
        e.Handled = true;
      }

      if (e.Key == Key.Down) {
        this.Hours -= 1;
        e.Handled = true;
      }
    }

    /// <summary>
    /// The same handling applies to Minutes, bounded 0–59.
    /// </summary>
    private void Minutes_PreviewKeyDown(object sender, KeyEventArgs e) {
      if (e.Key == Key.Up) {
        this.Minutes += 1;
        e.Handled = true;
      }

      if (e.Key == Key.Down) {
        this.Minutes -= 1;
        e.Handled = true;
      }
    }

    /// <summary>
    /// The same handling applies to Seconds, bounded 0–59.
    /// </summary>
    private void Seconds_PreviewKeyDown(object sender, KeyEventArgs e) {
      if (e.Key == Key.Up) {
        this.Seconds += 1;
        e.Handled = true;
      }

      if (e.Key == Key.Down) {
        this.Seconds -= 1;
        e.Handled = true;
      }
    }

    /// <summary>
    /// The same handling applies to Milliseconds, bounded 0–999.
    /// </summary>
    private void Milliseconds_PreviewKeyDown(object sender, KeyEventArgs e) {
      if (e.Key == Key.Up) {
        this.Milliseconds += 1;
        e.Handled = true;
      }

      if (e.Key == Key.Down) {
        this.Milliseconds -= 1;
        e.Handled = true;
      }
    }
  }
