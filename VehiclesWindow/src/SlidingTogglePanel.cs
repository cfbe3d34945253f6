/*
 * A WinForms user control that shows a text label with one or two buttons along its right edge.
 * The PanelLayout value in stackRegion and the horzSwap flag together decide where
 * StackRegionChanged places the buttons and how wide the label becomes. That method runs on every
 * Resize, and from SetLayout once the control has a parent. The Get/Set pairs read and write the
 * inner controls' text and their entries in one shared ToolTip, and the Add/Remove pairs attach
 * caller handlers directly to the inner label and buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

partial class SlidingTogglePanel : UserControl
{
    /// <summary>
    /// Chooses which StackRegionChanged case runs; stays at the enum's default until SetLayout is
    /// called.
    /// </summary>
    private PanelLayout stackRegion;
    /// <summary>
    /// True while button1 and button2 sit in each other's positions; StackRegionChanged relies on
    /// it to undo and then reapply the exchange.
    /// </summary>
    private bool horzSwap;
    private System.ComponentModel.IContainer components;
    private TextLabel label;
    private NonSelectableButton button1;
    private NonSelectableButton button2;
    /// <summary>
    /// One ToolTip, owned by components, serves the label and both buttons, keyed by control.
    /// </summary>
    private ToolTip toolTip;

    public SlidingTogglePanel()
    {
        InitializeComponent();
    }

    #region UI Callbacks

    /// <summary>
    /// Draws the label text at the label's left and top margins using the label's font and fore
    /// colour, with typographic formatting rather than the default GDI+ padding.
    /// </summary>
    private void onContainerPaint(object sender, PaintEventArgs e)
    {
        Padding labelMargin = label.Margin;
        SolidBrush labelBrush = new SolidBrush(label.ForeColor);

        e.Graphics.DrawString(label.Text, label.Font, labelBrush,
                              labelMargin.Left, labelMargin.Top, StringFormat.GenericTypographic);
    }

    #endregion

    #region Label

    /// <summary>
    /// Получает текст в строке
    /// </summary>
    /// <returns>Значение текста в строке</returns>
    public string GetLabelText()
    {
        return label.Text;
    }

    /// <summary>
    /// Устанавливает текст в строке
    /// </summary>
    /// <param name="text">Значение текста в строке</param>
    public void SetLabelText(string text)
    {
        label.Text = text;
    }

    /// <summary>
    /// Получает всплывающую подсказку для строки
    /// </summary>
    /// <returns>Текст всплывающей подсказки строки</returns>
    public string GetLabelToolTip()
    {
        // Returns whatever SetLabelToolTip last stored for the label in the shared ToolTip.
        return toolTip.GetToolTip(label);
    }

    /// <summary>
    /// Устанавливает всплывающую подсказку для строки
    /// </summary>
    /// <param name="text">Текст всплывающей подсказки строки</param>
    public void SetLabelToolTip(string text)
    {
        toolTip.SetToolTip(label, text);
    }

    /// <summary>
    /// Получает раскладку кнопок
    /// </summary>
    /// <returns>Перечисление возможных видов раскладки кнопок</returns>
    public PanelLayout GetLayout()
    {
        return stackRegion;
    }

    /// <summary>
    /// Устанавливает раскладку кнопок
    /// </summary>
    /// <param name="value">Перечисление возможных видов раскладки кнопок</param>
    public void SetLayout(PanelLayout value)
    {
        // Without a parent the new value is only stored; the buttons move on the next Resize,
        // which also calls StackRegionChanged.
        stackRegion = value;
        if (Parent != null)
        {
            StackRegionChanged();
        }
    }

    #endregion

    #region Horizontal Swap

    /// <summary>
    /// Проверяется горизонтальная замена кнопок 1 и 2
    /// </summary>
    /// <returns>Значение свойства "Горизонтальная замена"</returns>
    public bool IsSwapped()
    {
        return horzSwap;
    }

    /// <summary>
    /// Выполняется установка свойства "Горизонтальная замена кнопок"
    /// </summary>
    /// <param name="value">Значение, при котором горизонтальная замена кнопок выполняется, когда установлено значение true</param>
    public void SetSwapped(bool value)
    {
        // Exchanges the two buttons' locations at once, but only when the flag actually changes,
        // so repeating the same value never swaps twice; sizes, visibility and label width are
        // left as they are.
        if (value != horzSwap)
        {
            Point pos = button1.Location;

            button1.Location = button2.Location;
            button2.Location = pos;

            horzSwap = value;
        }
    }

    #endregion

    #region Secondary Button

    /// <summary>
    /// Получает текст на дополнительной кнопке
    /// </summary>
    /// <returns>Текст на дополнительной кнопке</returns>
    public string GetSecondaryText()
    {
        return button2.Text;
    }

    /// <summary>
    /// Устанавливает текст на дополнительной кнопке
    /// </summary>
    /// <param name="text">Текст на дополнительной кнопке</param>
    public void SetSecondaryText(string text)
    {
        button2.Text = text;
    }

    /// <summary>
    /// Получает всплывающую подсказку для дополнительной кнопки
    /// </summary>
    /// <returns>Текст всплывающей подсказки дополнительной кнопки</returns>
    public string GetSecondaryToolTip()
    {
        return toolTip.GetToolTip(button2);
    }

    /// <summary>
    /// Устанавливает всплывающую подсказку для дополнительной кнопки
    /// </summary>
    /// <param name="text">Текст всплывающей подсказки дополнительной кнопки</param>
    public void SetSecondaryToolTip(string text)
    {
        toolTip.SetToolTip(button2, text);
    }

    #endregion

    #region Primary Button

    /// <summary>
    /// Получает текст на основной кнопке
    /// </summary>
    /// <returns>Текст на основной кнопке</returns>
    public string GetPrimaryText()
    {
        return button1.Text;
    }

    /// <summary>
    /// Устанавливает текст на основной кнопке
    /// </summary>
    /// <param name="text">Текст на основной кнопке</param>
    public void SetPrimaryText(string text)
    {
        button1.Text = text;
    }

    /// <summary>
    /// Получает всплывающую подсказку основной кнопки
    /// </summary>
    /// <returns>Текст всплывающей подсказки основной кнопки</returns>
    public string GetPrimaryToolTip()
    {
        return toolTip.GetToolTip(button1);
    }

    /// <summary>
    /// Устанавливает всплывающую подсказку для основной кнопки
    /// </summary>
    /// <param name="text">Текст всплывающей подсказки для основной кнопки</param>
    public void SetPrimaryToolTip(string text)
    {
        toolTip.SetToolTip(button1, text);
    }

    #endregion

    /// <summary>
    /// Размещает кнопки в соответствии с раскладкой
    /// </summary>
    private void StackRegionChanged()
    {
        // Suspending layout keeps the anchored children from being rearranged while their
        // locations and heights are changed one by one; the finally block resumes it even if a
        // step throws.
        SuspendLayout();

        try
        {
            // Undoes any current swap first, so the cases below, which read button2.Location.X,
            // always work from the unswapped positions.
            if (horzSwap)
            {
                Point button1Location = button2.Location;
                button2.Location = button1.Location;
                button1.Location = button1Location;
            }

            switch (stackRegion)
            {
                case PanelLayout.Start:
                    button1.Visible = true;
                    button2.Visible = false;
                    // Only button1 is shown, placed using button2's width: with the default
                    // 148-pixel width and 29-pixel button2, X is 148 - 29 + 1 = 120, and the label
                    // is trimmed to 120.
                    button1.Location = new Point(Width - button2.Width + 1, -1);
                    button1.Height = Height + 2;
                    label.Width = button1.Location.X;
                    break;
                case PanelLayout.Middle:
                    button1.Visible = true;
                    button2.Visible = true;
                    // Stacks the buttons in button2's column; with a height of 56, each is (56 +
                    // 1) / 2 = 28 tall, button1 at y -1 and button2 at y 26, and the label ends at
                    // that column.
                    button1.Location = new Point(button2.Location.X, -1);
                    button1.Height = (Height + 1) / 2;
                    button2.Location = new Point(button2.Location.X, button1.Height - 2);
                    button2.Height = (Height + 1) / 2;
                    label.Width = button2.Location.X;
                    break;
                case PanelLayout.End:
                    button1.Visible = true;
                    button2.Visible = true;
                    // Places the buttons side by side at full height plus 2: with width 148,
                    // button2 lands at X 118 and button1 at 118 - 29 + 1 = 90, which also becomes
                    // the label width.
                    button2.Location = new Point(Width - button2.Width - 1, -1);
                    button2.Height = Height + 2;
                    button1.Location = new Point((button2.Location.X - button1.Width) + 1, -1);
                    button1.Height = Height + 2;
                    label.Width = button1.Location.X;
                    break;
            }

            // Puts the exchange back so horzSwap still matches the actual positions after the
            // layout.
            if (horzSwap)
            {
                Point button1Position = button1.Location;
                button1.Location = button2.Location;
                button2.Location = button1Position;
            }
        }
        finally
        {
            ResumeLayout();
        }
    }

    /// <summary>
    /// Изменения размера контейнера
    /// </summary>
    private void onContainerResize(object sender, EventArgs e)
    {
        StackRegionChanged();
    }

    #region Unused Function

    private void onContainerClick(object sender, EventArgs e)
    {
    }

    private void onButton2Click(object sender, EventArgs e)
    {

    }

    #endregion

    #region Event's Subscription and Unsubscription
    /// <summary>
    /// Handlers are attached to the inner label itself, so the sender they receive is the label,
    /// not this panel; RemoveLabelClick only detaches a handler equal to one that was added.
    /// </summary>
    public void AddLabelClick(EventHandler handler)
    {
        label.Click += handler;
    }

    public void RemoveLabelClick(EventHandler handler)
    {
        label.Click -= handler;
    }

    public void AddLabelMouseClick(MouseEventHandler handler)
    {
        label.MouseClick += handler;
    }

    public void RemoveLabelMouseClick(MouseEventHandler handler)
    {
        label.MouseClick -= handler;
    }

    public void AddLabelMouseDoubleClick(MouseEventHandler handler)
    {
        label.MouseDoubleClick += handler;
    }

    public void RemoveLabelMouseDoubleClick(MouseEventHandler handler)
    {
        label.MouseDoubleClick -= handler;
    }
    #endregion

    #region Buttons Event Handling

    #region Event's Subscription and Unsubscription for Primary Button

    /// <summary>
    /// Добавление обработчика события нажатия на основную кнопку
    /// </summary>
    public void AddPrimaryClick(EventHandler handler)
    {
        // Subscriptions go straight to button1, so the sender passed to the handler is that
        // button, and a swap moves the handlers along with the button.
        button1.Click += handler;
    }

    /// <summary>
    /// Удаление обработчика события нажатия на основную кнопку
    /// </summary>
    public void RemovePrimaryClick(EventHandler handler)
    {
        button1.Click -= handler;
    }
    #endregion

    #region Event's Subscription and Unsubscription for Secondary Button
    public void AddSecondaryClick(EventHandler handler)
    {
        button2.Click += handler;
    }

    public void RemoveSecondaryClick(EventHandler handler)
    {
        button2.Click -= handler;
    }
    #endregion

    #endregion

    #region Double click on label
    public void AddLabelDoubleClick(EventHandler handler)
    {
        label.DoubleClick += handler;
    }

    public void RemoveLabelDoubleClick(EventHandler handler)
    {
        label.DoubleClick -= handler;
    }
    #endregion
    public override Color BackColor
    {
        get { return base.BackColor; }
        set
        {
            base.BackColor = value;
            // Only button1 takes a tint, which ScaleBrightness derives from the new colour with a
            // factor of 0.8; button2 keeps its own BackColor.
            button1.BackColor = ColorUtils.ScaleBrightness(value, 0.8);
        }
    }

    #region Color conversion

    /// <summary>
    /// Преобразует цвет из модели HSL в RGB
    /// </summary>
    private static Color ColorFromHSL(float hue, float saturation, float luminance)
    {
        // Hue is a fraction of a full turn from 0 to 1, and saturation and luminance are expected
        // between 0 and 1.
        float[] tRGB;
        float i, j, k, R, G, B;

        R = 0;
        G = 0;
        B = 0;

        // A luminance of 0 skips every step, so R, G and B stay 0 and the result is black.
        if (luminance != 0)
        {
            // With zero saturation, all three channels equal the luminance, which gives a grey.
            if (saturation == 0)
            {
                R = luminance;
                G = luminance;
                B = luminance;
            }
            else
            {
                // j is the upper channel bound and i (set next) the lower one; for example,
                // luminance 0.5 and saturation 1 give j = 1 and i = 0.
                if (luminance <= 0.5)
                    j =luminance * (1.0f + saturation);
                else
                    j = luminance + saturation - luminance * saturation;

                i = 2.0f * luminance - j;
                // Each channel samples the hue a third of a turn apart, in red, green, blue order;
                // values pushed outside 0..1 are wrapped back by one.
                tRGB = new float[] { hue + 1.0f / 3.0f, hue, hue - 1.0f / 3.0f };
                float[] rgb = new float[3];

                for (int z = 0; z < rgb.Length; z++)
                {
                    if (tRGB[z] < 0)
                        tRGB[z] += +1.0f;
                    if (tRGB[z] > 1)
                        tRGB[z] -= 1.0f;

                    // Piecewise ramp: rising through the first sixth, held at j up to one half,
                    // falling until two thirds, then i. Tracing hue 0, saturation 1, luminance 0.5
                    // gives red 1, green 0, blue 0.
                    if ((6.0f * tRGB[z]) < 1)
                    {
                        rgb[z] = i + (j - i) * tRGB[z] * 6.0f;
                    }
                    else if ((2.0f * tRGB[z]) < 1)
                    {
                        rgb[z] = j;
                    }
                    else if ((3.0f * tRGB[z]) < 2)
                    {
                        rgb[z] = i + (j - i) * ((2.0f / 3.0f) - tRGB[z]) * 6.0f;
                    }
                    else
                    {
                        rgb[z] = i;
                    }
                }
                R = rgb[0];
                G = rgb[1];
                B = rgb[2];
            }
        }
        // Channels are scaled to 0..255 and truncated; inputs outside the 0..1 ranges can push a
        // channel beyond 255 or below 0, which Color.FromArgb rejects with an ArgumentException.
        return Color.FromArgb(((int)(255 * R)), ((int)(255 * G)), ((int)(255 * B)));
    }

    #endregion


    /// <summary>
    /// Освобождаются все используемые данным элементом управления ресурсы или их часть
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // components owns the ToolTip, so disposing it here releases the tooltip together with
        // this control.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Инициализация компонентов
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        this.button2 = new NonSelectableButton();
        this.button1 = new NonSelectableButton();
        this.label = new TextLabel();
        this.SuspendLayout();
        // 
        // button2
        // 
        this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.button2.BackColor = System.Drawing.SystemColors.Control;
        this.button2.Location = new System.Drawing.Point(119, -1);
        this.button2.Margin = new System.Windows.Forms.Padding(0);
        this.button2.Name = "button2";
        this.button2.Size = new System.Drawing.Size(29, 58);
        this.button2.TabIndex = 2;
        this.button2.Text = "S";
        this.button2.UseVisualStyleBackColor = false;
        // 
        // button1
        // 
        this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.button1.BackColor = System.Drawing.SystemColors.Control;
        this.button1.Location = new System.Drawing.Point(92, -1);
        this.button1.Margin = new System.Windows.Forms.Padding(0);
        this.button1.Name = "button1";
        this.button1.Size = new System.Drawing.Size(29, 29);
        this.button1.TabIndex = 1;
        this.button1.Text = "S";
        this.button1.UseVisualStyleBackColor = false;
        // 
        // label
        // 
        this.label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.label.AutoEllipsis = true;
        this.label.Location = new System.Drawing.Point(0, 0);
        this.label.Margin = new System.Windows.Forms.Padding(0);
        this.label.Name = "label";
        this.label.Size = new System.Drawing.Size(93, 56);
        this.label.TabIndex = 0;
        this.label.Text = "Vehicle description";
        this.label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.label.UseCompatibleTextRendering = true;
        // 
        // SlidingTogglePanel
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.Controls.Add(this.button2);
        this.Controls.Add(this.button1);
        this.Controls.Add(this.label);
        this.DoubleBuffered = true;
        this.Name = "VehicleSelectionRow";
        this.Size = new System.Drawing.Size(148, 56);
        this.Resize += new System.EventHandler(this.onContainerResize);
        this.ResumeLayout(false);

    }
}
