/*
 * Lets the user drag this control's DataContext out as a move operation. A drag starts when the
 * mouse moves with the left button held, or when a stylus moves at least the system drag distance
 * from where it touched down. Mouse moves over the combo box are marked handled, so they do not
 * start a drag.
 */
namespace TorteRex.ScoringEngine.View.UserControls;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

public partial class UnknownDecoderPassingRecordUserControl : System.Windows.Controls.UserControl {
    /// <summary>
    /// This holds the stylus contact point recorded in OnStylusDown; while it has no value, stylus
    /// moves never start a drag.
    /// </summary>
    Nullable<Point> _downStylusPoint;

    public UnknownDecoderPassingRecordUserControl() {
        this.InitializeComponent();
    }

    /// <summary>
    /// Marking the move handled keeps it from reaching this control's OnMouseMove, so moving the
    /// mouse over the combo box with the button down does not begin a drag.
    /// </summary>
    private void ComboBox_MouseMove(object sender, MouseEventArgs e) {
      e.Handled = true;
    }

    protected override void OnMouseMove(MouseEventArgs e) {
      base.OnMouseMove(e);
      // Any mouse move with the left button down starts the drag at once, with no distance
      // threshold, unlike the stylus path.
      if (e.LeftButton == MouseButtonState.Pressed) {
         DragDrop.DoDragDrop(this, this.DataContext, DragDropEffects.Move);
      }
    }

    protected override void OnStylusDown(StylusDownEventArgs e) {
      this._downStylusPoint = e.GetPosition(this);
    }

    protected override void OnStylusMove(StylusEventArgs e) {
      base.OnStylusMove(e);
      if (this._downStylusPoint.HasValue == false) {
         return;
      }

      double horizontalDistance = System.Math.Abs(e.GetPosition(this).X - this._downStylusPoint.Value.X);
      double minimumHorizontalDistance = SystemParameters.MinimumHorizontalDragDistance;
      double verticalDistance = System.Math.Abs(e.GetPosition(this).Y - this._downStylusPoint.Value.Y);
      double minimumVerticalDistance = SystemParameters.MinimumVerticalDragDistance;
      // The single | evaluates both plain comparisons and acts as a logical or: if the horizontal
      // minimum is 4, moving 4 pixels sideways starts the drag even with no vertical movement.
      if (horizontalDistance >= minimumHorizontalDistance | verticalDistance >= minimumVerticalDistance) {
         DragDrop.DoDragDrop(this, this.DataContext, DragDropEffects.Move);
      }
    }
}
