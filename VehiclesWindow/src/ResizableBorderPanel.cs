/*
 * A user control whose border and bottom-right grip appear after the cursor rests over it for a
 * second, and disappear a second after it leaves; double-clicking toggles the border at once.
 * Dragging the grip resizes the control when height or width resizing is on. Height is held at a
 * minimum, and width is snapped to steps of widthStep above minimumWidth. Setters store their
 * value but change the layout only once the window handle exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class ResizableBorderPanel : UserControl
{
	private bool isDragging;
	private bool widthResizable;
	private bool heightResizable;
	private bool locked;
	private int minimumHeight;
	private int widthStep;
	private int minimumWidth;
	private IContainer components;
	private PictureBox gripPictureBox;
	private Timer borderTimer;
	/// <summary>
	/// Count of widthStep increments in the current width plus one; set by SnapWidth.
	/// </summary>
	private int widthUnits = 1;
	private bool borderless = true;
	private int gripSpacing = 25;
	private Point dragOrigin = Point.Empty;

	public ResizableBorderPanel()
	{
		this.InitializeComponent();
	}

	public bool IsWidthResizable()
	{
		return this.widthResizable;
	}

	public void SetWidthResizable(bool value)
	{
		this.widthResizable = value;
		bool isHandleCreated = base.IsHandleCreated;
		if (isHandleCreated)
		{
			this.UpdateGripVisibility();
		}
	}

	public bool IsHeightResizable()
	{
		return this.heightResizable;
	}

	public void SetHeightResizable(bool value)
	{
		this.heightResizable = value;
		bool isHandleCreated = base.IsHandleCreated;
		if (isHandleCreated)
		{
			this.UpdateGripVisibility();
		}
	}

	private void UpdateGripVisibility()
	{
		this.gripPictureBox.Visible = (this.heightResizable || this.widthResizable);
	}

	private void SnapWidth()
	{
		this.SnapWidth(base.Width);
	}

	/// <summary>
	/// Widths below minimumWidth become minimumWidth. Otherwise, with a positive widthStep, the
	/// width is rounded to a step, going up when within 20 px of the next one. Example: minimum
	/// 100, step 50, width 180 gives (180-100+20)/50 = 2, so width 200 and widthUnits 3; width 179
	/// gives 1, so width 150. With widthStep 0 the width is kept.
	/// </summary>
	private void SnapWidth(int width)
	{
		int num = width;
		if (num < this.minimumWidth)
		{
			num = this.minimumWidth;
			this.widthUnits = 1;
		}
		else
		{
			if (this.widthStep > 0)
			{
				int num2 = (num - this.minimumWidth + 20) / this.widthStep;
				int num3 = 1 + num2;
				num = this.minimumWidth + num2 * this.widthStep;
				this.widthUnits = num3;
			}
		}
		base.Width = num;
	}

	public override Size MinimumSize
	{
		get
		{
			return base.MinimumSize;
		}
		set
		{
			base.MinimumSize = value;
			// Once the handle exists, UpdateMinimumHeight replaces minimumHeight with a grip-based
			// value.
			this.minimumHeight = this.MinimumSize.Height;
			this.minimumWidth = this.MinimumSize.Width;
			bool isHandleCreated = base.IsHandleCreated;
			if (isHandleCreated)
			{
				this.UpdateMinimumHeight();
				this.SnapWidth();
			}
		}
	}

	public int GetWidthStep()
	{
		return this.widthStep;
	}

	public void SetWidthStep(int value)
	{
		this.widthStep = value;
		bool isHandleCreated = base.IsHandleCreated;
		if (isHandleCreated)
		{
			this.SnapWidth();
		}
	}

	public int GetGripSpacing()
	{
		return this.gripSpacing;
	}

	public void SetGripSpacing(int value)
	{
		this.gripSpacing = value;
	}

	public bool IsBorderless()
	{
		return this.borderless;
	}

	public void SetBorderless(bool value)
	{
		this.borderless = value;
		if (this.borderless)
		{
			base.BorderStyle = BorderStyle.None;
			this.gripPictureBox.Visible = false;
		}
		else
		{
			base.BorderStyle = BorderStyle.FixedSingle;
			this.gripPictureBox.Visible = true;
		}
	}

	public Point GetDragOrigin()
	{
		return this.dragOrigin;
	}

	public bool IsLocked()
	{
		return this.locked;
	}

	public void SetLocked(bool value)
	{
		this.locked = value;
	}

	private void UpdateMinimumHeight()
	{
		// The minimum height is the grip's height while the grip is visible, never less than 10
		// px; a shorter panel is grown to it.
		int num = 0;
		bool visible = this.gripPictureBox.Visible;
		if (visible)
		{
			num = this.gripPictureBox.Height;
		}
		if (num < 10)
		{
			num = 10;
		}
		this.minimumHeight = num;
		if (base.Height < num)
		{
			base.Height = num;
		}
	}

	private void Grip_MouseDown(object sender, MouseEventArgs e)
	{
		this.isDragging = (this.widthResizable || this.heightResizable);
	}

	private void Grip_MouseUp(object sender, MouseEventArgs e)
	{
		this.isDragging = false;
	}

	private void Grip_MouseMove(object sender, MouseEventArgs e)
	{
		if (this.isDragging)
		{
			if (this.heightResizable)
			{
				// e.Y is relative to the grip, so adding its Top gives the cursor's height within
				// the panel.
				int num = this.gripPictureBox.Top + e.Y;
				if (num < this.minimumHeight)
				{
					num = this.minimumHeight;
				}
				base.Height = num;
			}
			if (this.widthResizable)
			{
				this.SnapWidth(this.gripPictureBox.Left + e.X);
			}
		}
	}

	private void Panel_DoubleClick(object sender, EventArgs e)
	{
		this.borderTimer.Stop();
		this.SetBorderless(!this.IsBorderless());
	}

	private void Panel_MouseUp(object sender, MouseEventArgs e)
	{
		this.dragOrigin = Point.Empty;
	}

	private void Panel_MouseEnter(object sender, EventArgs e)
	{
		this.borderTimer.Stop();
		if (this.borderless)
		{
			this.borderTimer.Start();
		}
	}

	/// <summary>
	/// After the one-second delay, the border is shown if the cursor is still inside the client
	/// area and hidden otherwise.
	/// </summary>
	private void BorderTimer_Tick(object sender, EventArgs e)
	{
		this.borderTimer.Stop();
		if (!base.ClientRectangle.Contains(base.PointToClient(Control.MousePosition)))
		{
			this.SetBorderless(true);
		}
		else
		{
			this.SetBorderless(false);
		}
	}

	private void Grip_MouseEnter(object sender, EventArgs e)
	{
		this.borderTimer.Stop();
		if (this.borderless)
		{
			this.borderTimer.Start();
		}
	}

	private void Grip_MouseLeave(object sender, EventArgs e)
	{
		if (!this.borderless)
		{
			this.borderTimer.Start();
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The grip starts hidden and is anchored bottom-right so it follows resizes; the border
	/// timer's Interval of 1000 ms sets the hover delay.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new Container();
		this.gripPictureBox = new PictureBox();
		this.borderTimer = new Timer(this.components);
		((ISupportInitialize)this.gripPictureBox).BeginInit();
		base.SuspendLayout();
		this.gripPictureBox.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
		this.gripPictureBox.Cursor = Cursors.SizeNWSE;
		this.gripPictureBox.Image = ImageResources2.GetGripBitmap();
		this.gripPictureBox.Location = new Point(138, 138);
		this.gripPictureBox.Margin = new Padding(0);
		this.gripPictureBox.Name = ResourceStrings.GetString(-1305861003);
		this.gripPictureBox.Size = new Size(12, 12);
		this.gripPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
		this.gripPictureBox.TabIndex = 1;
		this.gripPictureBox.TabStop = false;
		this.gripPictureBox.Visible = false;
		this.gripPictureBox.MouseLeave += this.Grip_MouseLeave;
		this.gripPictureBox.MouseMove += this.Grip_MouseMove;
		this.gripPictureBox.MouseDown += this.Grip_MouseDown;
		this.gripPictureBox.MouseUp += this.Grip_MouseUp;
		this.gripPictureBox.MouseEnter += this.Grip_MouseEnter;
		this.borderTimer.Interval = 1000;
		this.borderTimer.Tick += this.BorderTimer_Tick;
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.Controls.Add(this.gripPictureBox);
		base.Name = ResourceStrings.GetString(-1305861056);
		base.DoubleClick += this.Panel_DoubleClick;
		base.MouseLeave += delegate(object sender, EventArgs e)
		{
			if (!this.borderless)
			{
				this.borderTimer.Start();
			}
		};
		base.MouseDown += delegate(object sender, MouseEventArgs e)
		{
			this.dragOrigin = e.Location;
		};
		base.MouseUp += this.Panel_MouseUp;
		base.MouseEnter += this.Panel_MouseEnter;
		((ISupportInitialize)this.gripPictureBox).EndInit();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
