/*
 * Edits a decimal cell of a numeric XPTable column in a borderless text box with an up/down button
 * area beside it. InitializeCellEditor copies the column's minimum, maximum and step. Loads and
 * steps go through SetValue, which clamps into range and reformats the text. Typing sets the
 * editing flag, so typed text is parsed back before any step, read or commit. Steps come from
 * arrow keys, the wheel, button presses and an accelerating repeat timer, and each is offered to
 * value-changing handlers that may alter or cancel it.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using XPTable.Models;

sealed partial class DecimalUpDown : EditControlBase, IRowListener {
  private decimal currentValue;
  private decimal increment;
  private decimal maximum;
  private decimal minimum;
  private string format;
  private int wheelDelta;
  private bool wheelEnabled;
  private bool textDirty;
  private int repeatInterval;
  /// <summary>
  /// Set by OnKeyPress when an accepted character is typed; while it is set, reads and steps parse
  /// the text box first.
  /// </summary>
  private bool editing;
  private Rectangle buttonBounds;
  /// <summary>
  /// Holds 0 when no button is held, otherwise UpDirection or DownDirection; OnRepeatTick reads it.
  /// </summary>
  private int repeatDirection;
  private Timer repeatTimer;
  private WEventHandler valueChanging;

  /// <summary>
  /// Initializes a new instance of the DecimalUpDown class.
  /// </summary>
  public DecimalUpDown() {
    TextBox textBox = new TextBox();
    textBox.AutoSize = false;
    textBox.BorderStyle = BorderStyle.None;
    SetEditControl(textBox);

    currentValue = 0;
    increment = 1;
    minimum = 0;
    maximum = 100;
    format = "F0";
    wheelDelta = 0;
    wheelEnabled = true;
    editing = false;
    textDirty = false;
    buttonBounds = Rectangle.Empty;
    repeatDirection = 0;
    repeatInterval = 500;
  }

  protected static readonly int UpDirection = 1;
  protected static readonly int DownDirection = 2;

  /// <summary>
  /// Register an event handler.
  /// </summary>
  /// <param name="value">The event handler to register.</param>
  public void AddValueChangedHandler(WEventHandler value) {
    // Lock-free add: combines with the current delegate and publishes it with CompareExchange. It
    // retries if another thread replaced the field between the read and the swap.
    WEventHandler handler = valueChanging;
    WEventHandler previous;
    do {
      previous = handler;
      WEventHandler newHandler = (WEventHandler)System.Delegate.Combine(
        previous, value);
      handler = System.Threading.Interlocked.CompareExchange<WEventHandler>(
        ref valueChanging, newHandler, previous);
    }
    while (handler != previous);
  }

  /// <summary>
  /// Unregister an event handler.
  /// </summary>
  /// <param name="value">The event handler to unregister.</param>
  public void RemoveValueChangedHandler(WEventHandler value) {
    // Same retry loop as AddValueChangedHandler, using Delegate.Remove.
    WEventHandler handler = valueChanging;
    WEventHandler previous;
    do {
      previous = handler;
      WEventHandler newHandler = (WEventHandler)System.Delegate.Remove(
        previous, value);
      handler = System.Threading.Interlocked.CompareExchange<WEventHandler>(
        ref valueChanging, newHandler, previous);
    }
    while (handler != previous);
  }

  /// <summary>
  /// Notify all registered listeners.
  /// </summary>
  /// <param name="e"></param>
  protected void OnValueChanging(ValueChangingArgs e) {
    if (valueChanging != null) {
      valueChanging(this, e);
    }
  }

  public override bool InitializeCellEditor(Cell2 cell, Pane pane, XPTable.Models.CellPos pos, Rectangle bounds, bool selected) {
    // Both the column model and its display must be numeric; LayoutEditor later takes the button
    // width from the display.
    if (!(pane.ColumnState.Models[pos.GetColumn()] is NumericColumnModel))
      throw new InvalidOperationException("Column must be NumericColumn");

    if (!(pane.ColumnState.GetDisplay(pos.GetColumn()) is NumericColumnDisplay))
      throw new InvalidOperationException("Cell value must be DataColumn");

    // Minimum is set before maximum, and each setter pulls the other bound along to keep minimum
    // <= maximum. For example, old range 0..100 and column range 200..300 pass through 200..200
    // before reaching 200..300.
    SetMinimum(((NumericColumnModel)pane.ColumnState.Models[pos.GetColumn()]).MinimumValue);
    SetMaximum(((NumericColumnModel)pane.ColumnState.Models[pos.GetColumn()]).MaximumValue);
    SetIncrement(((NumericColumnModel)pane.ColumnState.Models[pos.GetColumn()]).StepValue);
    return base.InitializeCellEditor(cell, pane, pos, bounds, selected);
  }

  protected override void LoadCellValue() {
    // SetValue does nothing when the value equals currentValue. This first call moves currentValue
    // into the new range before the cell's own value is applied and clamped.
    SetValue(GetMinimum());
    SetValue(Convert.ToDecimal(GetCell().Data)); //Initial value from DataTable may be out of range
  }

  protected override void SaveCellValue() {
    // GetValue commits any typed text first, so the saved value matches what the user entered.
    GetCell().Data = GetValue();
  }

  public override void SubscribeEvents() {
    GetEditBox().MouseWheel += new MouseEventHandler(OnMouseWheel);
    GetEditBox().KeyDown += new KeyEventHandler(OnKeyDown);
    GetEditBox().KeyPress += new KeyPressEventHandler(OnKeyPress);
    GetEditBox().LostFocus += new EventHandler(OnLostFocus);
    base.SubscribeEvents();
    GetEditBox().Focus();
  }

  public override void UnhookEvents() {
    GetEditBox().MouseWheel -= new MouseEventHandler(OnMouseWheel);
    GetEditBox().KeyDown -= new KeyEventHandler(OnKeyDown);
    GetEditBox().KeyPress -= new KeyPressEventHandler(OnKeyPress);
    GetEditBox().LostFocus -= new EventHandler(OnLostFocus);
    base.UnhookEvents();
  }

  public override void DetachEvents() {
    GetEditBox().MouseWheel -= new MouseEventHandler(OnMouseWheel);
    GetEditBox().KeyDown -= new KeyEventHandler(OnKeyDown);
    GetEditBox().KeyPress -= new KeyPressEventHandler(OnKeyPress);
    GetEditBox().LostFocus -= new EventHandler(OnLostFocus);
    base.DetachEvents();
  }

  protected override void LayoutEditor(Rectangle bounds) {
    ColumnState columnState = GetPane().ColumnState;
    XPTable.Models.CellPos pos = GetPosition();
    int upDownWidth = ((NumericColumnDisplay)columnState.GetDisplay(pos.GetColumn())).GetUpDownWidth();

    // The text box takes the width left after the buttons. For example, bounds 100 wide with
    // 16-pixel buttons give an 83-pixel box, with the buttons starting one pixel past its right
    // edge.
    GetEditBox().Size = new Size(bounds.Width - 1 - upDownWidth, bounds.Height - 1);
    GetEditBox().Location = bounds.Location;

    // button boundaries
    buttonBounds = new Rectangle(GetEditBox().Right + 1, GetEditBox().Top, upDownWidth, GetEditBox().Height);

    ColumnCollection2 models = GetPane().ColumnState.Models;
    pos = GetPosition();
    // With buttons on the left, the box shifts right by the button width and the buttons take the
    // left edge of the bounds.
    if (((NumericColumnModel)models[pos.GetColumn()]).UpDownAlign == ColumnAlignment.Left) {
      GetEditBox().Location = new Point(bounds.Left + upDownWidth, bounds.Top);
      buttonBounds.Location = new Point(bounds.Left, bounds.Top);
    }
  }

  protected void IncrementValue() {
    if (IsEditing())
      ParseEditText();  // ensure up/down uses actual value

    // ensure there is no overflow
    decimal newValue = currentValue;
    // new decimal(-1, -1, -1, false, 0) sets all 96 mantissa bits with scale 0, i.e.
    // decimal.MaxValue. Adding past it would throw OverflowException, so the value saturates
    // instead; SetValue still clamps it to maximum.
    if (newValue > new decimal(-1, -1, -1, false, 0) - increment) {
      newValue = new decimal(-1, -1, -1, false, 0);
    } else {
      newValue += increment;
      if (newValue > maximum)
        newValue = maximum;
    }
    // Handlers receive the current value and the proposed one and may replace the proposal or
    // cancel; whatever they leave is still clamped by SetValue.
    ValueChangingArgs args = new ValueChangingArgs(EditingCell, this, EditingTable, EditingCell.GetRow().GetIndex(), EditingPos.GetColumn(), EditingContext, currentValue);
    args.SetNewValue(newValue);
    OnValueChanging(args);
    if (!args.IsCancelled())
      SetValue(args.GetNewValue()); // valid decimal
  }

  protected void DecrementValue() {
    if (IsEditing())
      ParseEditText();  // ensure up/down uses actual value

    // ensure there is no overflow
    decimal newValue = currentValue;
    // Mirror of IncrementValue: the negative all-bits decimal is decimal.MinValue, and the step
    // saturates there instead of overflowing.
    if (newValue < new decimal(-1, -1, -1, true, 0) + increment) {
      newValue = new decimal(-1, -1, -1, true, 0);
    } else {
      newValue -= increment;
      if (newValue < minimum)
        newValue = minimum;
    }
    ValueChangingArgs args = new ValueChangingArgs(EditingCell, this, EditingTable, EditingCell.GetRow().GetIndex(), EditingPos.GetColumn(), EditingContext, currentValue);
    args.SetNewValue(newValue);
    OnValueChanging(args);
    if (!args.IsCancelled())
      SetValue(args.GetNewValue());  // valid decimal
  }

  protected void UpdateText() {
    if (IsEditing())
      ParseEditText();

    SetTextDirty(true);

    // The default format F0 shows no decimal places.
    GetEditControl().Text = currentValue.ToString(GetFormat());
  }

  protected void CommitText() {
    ParseEditText();
    UpdateText();
  }

  private decimal Constrain(decimal value) {
    if (value < minimum)
      value = minimum;
    if (value > maximum)
      value = maximum;
    return value;
  }

  protected void StartRepeat() {
    if (repeatTimer == null) {
      repeatTimer = new Timer();
      repeatTimer.Tick += new EventHandler(OnRepeatTick);
    }

    // Each press restarts at 500 ms; the timer is created once and reused until StopRepeat
    // disposes it.
    repeatInterval = 500;
    repeatTimer.Interval = repeatInterval;
    repeatTimer.Start();
  }

  protected void StopRepeat() {
    if (repeatTimer != null) {
      repeatTimer.Stop();
      // Disposing and nulling the timer makes the next StartRepeat build a fresh one with its own
      // Tick subscription.
      repeatTimer.Dispose();
      repeatTimer = null;
    }
  }

  public TextBox GetEditBox() {
    return GetEditControl() as TextBox;
  }

  protected decimal GetValue() {
    // Commits pending typed text so the returned value reflects the text box, not the last stepped
    // value.
    if (IsEditing()) {
      CommitText();
    }
    return currentValue;
  }

  protected void SetValue(decimal value) {
    // Equal values return early, so neither clamping nor a text refresh happens for them.
    if (value != currentValue) {
      if (value < minimum)
        value = minimum;
      if (value > maximum)
        value = maximum;
      currentValue = value;
      UpdateText();
    }
  }

  protected decimal GetIncrement() {
    return increment;
  }

  protected void SetIncrement(decimal value) {
    // Negative steps throw; zero is accepted, and steps then leave the value unchanged.
    if (value < new decimal(0))
      throw new ArgumentException("StepValue value is out of range");
    increment = value;
  }

  protected decimal GetMaximum() {
    return maximum;
  }

  protected void SetMaximum(decimal value) {
    // Keeps minimum <= maximum by lowering the minimum, e.g. range 50..100 with a new maximum of
    // 20 becomes 20..20.
    maximum = value;
    if (minimum > maximum)
      minimum = maximum;
  }

  protected decimal GetMinimum() {
    return minimum;
  }

  protected void SetMinimum(decimal value) {
    // Counterpart of SetMaximum: raises the maximum to the new minimum when needed.
    minimum = value;
    if (minimum > maximum)
      maximum = value;
  }

  protected string GetFormat() {
    return format;
  }

  protected void SetFormat(string value) {
    if (value == null)
      throw new ArgumentNullException(StringResources.Resolve(835317577));
    format = value;
    UpdateText();
  }

  protected bool GetTextDirty() {
    return textDirty;
  }

  protected void SetTextDirty(bool value) {
    textDirty = value;
  }

  public bool IsWheelEnabled() {
    return wheelEnabled;
  }

  public void SetWheelEnabled(bool value) {
    wheelEnabled = value;
  }

  protected bool IsEditing() {
    return editing;
  }

  protected void SetEditing(bool value) {
    editing = value;
  }

  protected internal void OnMouseWheel(object sender, MouseEventArgs e) {
    bool up = true;

    // Wheel deltas accumulate until one notch (120) is reached, and the remainder is then dropped,
    // so a single event of 240 still steps only once.
    wheelDelta += e.Delta;

    if (Math.Abs(wheelDelta) >= 120) {
      if (wheelDelta < 0)
        up = false;
      if (up)
        IncrementValue();
      else
        DecrementValue();
      wheelDelta = 0;
    }
  }

  protected void OnKeyDown(object sender, KeyEventArgs e) {
    // Up and Down step only while wheelEnabled is set; Return commits the typed text either way.
    if (wheelEnabled) {
      if (e.KeyData == Keys.Up) {
        IncrementValue();
        e.Handled = true;
      } else if (e.KeyData == Keys.Down) {
        DecrementValue();
        e.Handled = true;
      }
    }
    if (e.KeyCode == Keys.Return)
      CommitText();
  }

  protected void OnKeyPress(object sender, KeyPressEventArgs e) {
    char enterKey = ControlChars.CarriageReturn;
    char escapeKey = ControlChars.Escape;
    char tabKey = ControlChars.Tab;
    char backspaceKey = ControlChars.Backspace;

    NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
    string decimalSeparator = numberFormatInfo.NumberDecimalSeparator;
    string groupSeparator = numberFormatInfo.NumberGroupSeparator;
    string negativeSign = numberFormatInfo.NegativeSign;

    string keyInput = e.KeyChar.ToString();
    // Digits, separators, sign, tab and backspace are OK
    if (!Char.IsDigit(e.KeyChar)) {
      // Each separator and the sign are compared as whole strings with the single typed character,
      // so a culture separator longer than one character never matches.
      if (!keyInput.Equals(decimalSeparator) && !keyInput.Equals(groupSeparator) && !keyInput.Equals(negativeSign) && e.KeyChar != tabKey && e.KeyChar != backspaceKey) {
        // Let the edit control handle control and alt key combinations
        if ((Control.ModifierKeys & (Keys.Control | Keys.Alt)) != 0)
          return;

        // stop the character from being entered into the control since it is non-numerical
        e.Handled = true;
        // Enter and Escape reach this point because they are not numeric. They commit or cancel
        // through the pane, and any other rejected key beeps.
        if (e.KeyChar == enterKey) {
          if (GetPane() == null)
            return;
          GetPane().CommitEdit();
          return;
        }
        if (e.KeyChar == escapeKey) {
          if (GetPane() == null)
            return;
          GetPane().CancelEdit();
          return;
        }
        NativeMethods.MessageBeep(0);
        return;
      }
    }
    // Only accepted characters get here and mark the value as typed, so later reads parse the text
    // first.
    editing = true;
  }

  protected void OnLostFocus(object sender, EventArgs e) {
    // Typed text is parsed before the pane's commit runs.
    if (IsEditing())
      CommitText();
    if (GetPane() != null)
      GetPane().CommitEdit();
  }

  public void HandleCellChange(object sender, CellMouseEventArgs e) {
    ParseEditText();

    // The upper half of the button area steps up and the lower half steps down; Top 10 and Height
    // 20 split at y 20.
    if (e.Y < buttonBounds.Top + (buttonBounds.Height / 2)) {
      repeatDirection = UpDirection;
      IncrementValue();
    } else {
      repeatDirection = DownDirection;
      DecrementValue();
    }
    StartRepeat();
  }

  public void HandleCellEdit(object sender, CellMouseEventArgs e) {
    StopRepeat();
    repeatDirection = 0;
  }

  private void OnRepeatTick(object sender, EventArgs e) {
    if (repeatDirection == 0) {
      StopRepeat();
      return;
    }

    if (repeatDirection == UpDirection)
      IncrementValue();
    else
      DecrementValue();

    // Each tick shortens the interval to 70% in integer math, multiplying first to keep precision:
    // 500, 350, 245, 171, 119, 83 ms and onward, never below 1.
    repeatInterval *= 7;
    repeatInterval /= 10;
    if (repeatInterval < 1)
      repeatInterval = 1;
    repeatTimer.Interval = repeatInterval;
  }
}
