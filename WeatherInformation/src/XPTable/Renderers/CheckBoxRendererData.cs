using System;
using System.ComponentModel;
using System.Windows.Forms.VisualStyles;

namespace XPTable.Renderers;

/// <summary>
/// Uchovává stav zaškrtávacího pole.
/// </summary>
public sealed class CheckBoxRendererData {
  /// <summary>
  /// Only SetCheckState rejects values outside CheckBoxState. The constructor stores whatever it is
  /// given.
  /// </summary>
  private CheckBoxState checkBoxState;

  /// <summary>
  /// Vytvoří instanci.
  /// </summary>
  /// <param name="checkBoxState">Check box state <see cref="CheckBoxState"/></param>
  public CheckBoxRendererData(CheckBoxState checkBoxState) {
    this.checkBoxState=checkBoxState;
  }

  /// <summary>
  /// Returns the stored check box state.
  /// </summary>
  /// <returns>State of the check box.</returns>
  public CheckBoxState GetCheckState() => checkBoxState;

  /// <summary>
  /// Set checkbox state <see cref="CheckBoxState"/>.
  /// </summary>
  public void SetCheckState(CheckBoxState checkBoxState) {
    // Enum.IsDefined accepts only named members. A cast integer such as 99 therefore throws
    // InvalidEnumArgumentException, and the previous state is kept.
    if (!Enum.IsDefined(typeof(CheckBoxState),checkBoxState)) {
      throw new InvalidEnumArgumentException("checkBoxState",(int)checkBoxState,typeof(CheckBoxState));
    }
    this.checkBoxState=checkBoxState;
  }
}
