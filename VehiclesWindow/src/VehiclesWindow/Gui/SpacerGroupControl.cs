using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VehiclesWindow.Gui
{
    /// <summary>
    /// Creates a group that is moveable and resizable
    /// </summary>
    public class SpacerGroupControl : UserControl
    {
        #region Components
        private IContainer components;
        private PictureBox resizePictureControl;
        private System.Windows.Forms.Timer fadeinTimer;
        #endregion Components


        #region Fields
        private bool _mouseDown;
        private bool _enableResizeWidth;
        private bool _enableResizeHeight;
        private bool _enableMove;
        private int _minimumHeight;
        private int _widthSteps;
        private int _minimumWidth;
        private int _rowFactor = 1;
        private bool _hidden = true;
        private int _rowHeight = 25;
        private Point _mouseDownLocation = Point.Empty;
        #endregion Fields


        #region Constructors
        /// <summary>
        /// Class constructor
        /// </summary>
        public SpacerGroupControl()
        {
            InitializeComponent();
        }
        #endregion Constructors


        #region Disposal
        /// <remarks>
        /// Clean up any resources being used.
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            // The fade timer is owned by components, so it is stopped and released here as well.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Disposal


        #region  Designer generated
        private void InitializeComponent()
        {
            this.components = new Container();
            this.resizePictureControl = new PictureBox();
            this.fadeinTimer = new System.Windows.Forms.Timer(components);
            ((System.ComponentModel.ISupportInitialize)(this.resizePictureControl)).BeginInit();
            this.SuspendLayout();

            //
            // resizePictureControl
            //
            this.resizePictureControl.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.resizePictureControl.Cursor = Cursors.SizeNWSE;
            this.resizePictureControl.Image = global::VehiclesWindow.Properties.Resources.ResizeThumb;
            this.resizePictureControl.Location = new Point(138, 138);
            this.resizePictureControl.Margin = new Padding(0);
            this.resizePictureControl.Name = "resizePictureControl";
            this.resizePictureControl.Size = new Size(12, 12);
            this.resizePictureControl.SizeMode = PictureBoxSizeMode.AutoSize;
            this.resizePictureControl.TabIndex = 1;
            this.resizePictureControl.TabStop = false;
            this.resizePictureControl.Visible = false;
            this.resizePictureControl.MouseLeave += new EventHandler(this.SpacerGroupControl_MouseLeave);
            this.resizePictureControl.MouseMove += new MouseEventHandler(this.resizePictureControl_MouseMove);
            this.resizePictureControl.MouseDown += new MouseEventHandler(this.resizePictureControl_MouseDown);
            this.resizePictureControl.MouseUp += new MouseEventHandler(this.resizePictureControl_MouseUp);
            this.resizePictureControl.MouseEnter += delegate
            {
                //use a delegate to disable the fade out timer
                fadeinTimer.Stop();

                //Restart the fade timer
                if (_hidden)
                    fadeinTimer.Start();
            };

            //
            // fadeinTimer
            //
            this.fadeinTimer.Interval = 1000;
            this.fadeinTimer.Tick += new EventHandler(this.fadeinTimer_Tick);

            //
            // SpacerGroupControl
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.resizePictureControl);
            this.Name = "SpacerGroupControl";
            this.DoubleClick += delegate
            {
                //use a delegate to disable the fade out timer
                fadeinTimer.Stop();
                Hide = !Hide;
            };
            this.MouseLeave += new EventHandler(this.SpacerGroupControl_MouseLeave);
            this.MouseDown += new MouseEventHandler(this.SpacerGroupControl_MouseDown);
            this.MouseUp += delegate { _mouseDownLocation = Point.Empty; };
            this.MouseEnter += new EventHandler(this.SpacerGroupControl_MouseEnter);

            ((System.ComponentModel.ISupportInitialize)(this.resizePictureControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion  Designer generated


        #region Properties
        /// <summary>
        /// Value indicating it's possible to resize the control from the width side
        /// </summary>
        public bool EnableResizeWidth
        {
            get { return _enableResizeWidth; }
            set
            {
                _enableResizeWidth = value;

                //Update the control if the handle has been created
                if (IsHandleCreated)
                    UpdateResizeControl();
            }
        }

        /// <summary>
        /// Value indicating it's possible to resize the control from the height side
        /// </summary>
        public bool EnableResizeHeight
        {
            get { return _enableResizeHeight; }
            set
            {
                _enableResizeHeight = value;

                //Update the control if the handle has been created
                if (IsHandleCreated)
                    UpdateResizeControl();
            }
        }

        private void UpdateResizeControl()
        {
            //Show the resize control
            resizePictureControl.Visible = _enableResizeHeight || _enableResizeWidth;
        }

        private void UpdateSteps()
        {
            //Update the steps from the current width
            UpdateSteps(this.Width);
        }

        /// <summary>
        /// Snaps a requested width to MinimumWidth plus whole WidthSteps and stores the step count
        /// in _rowFactor. For steps larger than 20, the +20 rounds up once the width is within 20
        /// px of the next step. Example: minimum 100, steps 50. Width 175 gives 95/50 + 1 = 2, so
        /// width 150. Width 180 gives 100/50 + 1 = 3, so width 200. Below the minimum the width is
        /// clamped and _rowFactor is reset to 1. With WidthSteps of 0 or less, the width is kept as
        /// requested.
        /// </summary>
        private void UpdateSteps(int width)
        {
            //Save the requested width
            int newWidth = width;

            //Check if the width is less than the minimum width
            if (newWidth < _minimumWidth)
            {
                //Set the new width to the minimum width
                newWidth = _minimumWidth;

                //Set the row factor to 1
                _rowFactor = 1;
            }
            else if (_widthSteps > 0)
            {
                //Keep a new row factor
                int newRowFactor = ((newWidth - _minimumWidth + 20) / _widthSteps);

                //Update the new row factor - we need at least one row
                newRowFactor += 1;

                //Update the new width depending on the row factor
                newWidth = _minimumWidth + (newRowFactor - 1) * _widthSteps;

                //Update the new rowfactor
                _rowFactor = newRowFactor;
            }

            //Set the new width
            this.Width = newWidth;
        }
        #endregion Properties


        #region Overrides
        /// <summary>
        /// gets and sets the minimum size of a control
        /// </summary>
        public override Size MinimumSize
        {
            get { return base.MinimumSize; }
            set
            {
                //Set the minium size
                base.MinimumSize = value;

                //Set the values
                _minimumHeight = MinimumSize.Height;
                _minimumWidth = MinimumSize.Width;

                //Update the control
                if (IsHandleCreated)
                {
                    // Runs after the fields are copied, so UpdateSteps re-snaps the current width
                    // against the new minimum width.
                    UpdateResizePosition();
                    UpdateSteps();
                }
            }
        }

        /// <summary>
        /// Gets and sets the width steps of the group
        /// </summary>
        public int WidthSteps
        {
            get { return _widthSteps; }
            set
            {
                _widthSteps = value;

                //Update the control
                if (IsHandleCreated)
                    UpdateSteps();
            }
        }

        /// <summary>
        /// Gets and sets the rowheight of each telegram
        /// </summary>
        public int RowHeight
        {
            get { return _rowHeight; }
            set { _rowHeight = value; }
        }

        /// <summary>
        /// Gets and sets if the control is hidden or not
        /// </summary>
        public bool Hide
        {
            get { return _hidden; }
            set
            {
                // Showing always makes the grip visible, even when both resize flags are off;
                // hiding always removes it.
                _hidden = value;

                if (_hidden)
                {
                    //Set the boder style to none
                    BorderStyle = BorderStyle.None;

                    //Hide the resize picture control aswell if any
                    resizePictureControl.Visible = false;
                }
                else
                {
                    //Set the border style to fixed single
                    BorderStyle = BorderStyle.FixedSingle;

                    //Show the resize control
                    resizePictureControl.Visible = true;
                }
            }
        }

        /// <summary>
        /// Gets the mouse down location
        /// </summary>
        public Point MouseDownLocation
        {
            // Point.Empty when no press is active, because MouseUp resets it.
            get { return _mouseDownLocation; }
        }

        /// <summary>
        /// Gets and sets if the control should be moveable
        /// </summary>
        public bool EnableMove
        {
            get { return _enableMove; }
            set { _enableMove = value; }
        }
        #endregion Overrides


        #region Methods
        /// <summary>
        /// Sets the height floor for dragging to the grip's height while it is visible, and never
        /// less than 10 px. It replaces the height taken from MinimumSize, and a panel shorter than
        /// the floor is grown to it.
        /// </summary>
        private void UpdateResizePosition()
        {
            //Save the height
            int minHeight = 0;

            //Check if the control is visible
            if (resizePictureControl.Visible)
            {
                //Update the size from the minimum height
                minHeight = resizePictureControl.Height;
            }

            //Check if the minimum height is smaller than 10 pixels
            if (minHeight < 10)
                minHeight = 10;

            //Update the minimum height
            _minimumHeight = minHeight;

            //Check if the height in the group is less than the minimum height
            if (this.Height < minHeight)
            {
                //Set the height to the minimum height
                this.Height = minHeight;
            }
        }
        #endregion Methods


        #region EvenHandling
        /// <summary>
        /// A drag only starts if at least one resize direction is enabled; otherwise moves over the
        /// grip are ignored.
        /// </summary>
        private void resizePictureControl_MouseDown(object sender, MouseEventArgs e)
        {
            //Check if resize is enabled
            _mouseDown = (_enableResizeWidth || _enableResizeHeight);
        }

        private void resizePictureControl_MouseUp(object sender, MouseEventArgs e)
        {
            //Stop resizing
            _mouseDown = false;
        }

        /// <summary>
        /// e.X and e.Y are relative to the grip, so adding its Left and Top gives the pointer
        /// position inside the panel. That position becomes the requested height and width. The
        /// grip is anchored bottom-right, so it follows the new corner.
        /// </summary>
        private void resizePictureControl_MouseMove(object sender, MouseEventArgs e)
        {
            //Check if it's time to resize
            if (_mouseDown)
            {
                //Check if its allowed to resize the height
                if (_enableResizeHeight)
                {
                    //Set the new height
                    int newHeight = resizePictureControl.Top + e.Y;

                    //Check if the new height is too small
                    if (newHeight < _minimumHeight)
                    {
                        //Use the minimum height
                        newHeight = _minimumHeight;
                    }

                    //Update the new height
                    this.Height = newHeight;
                }
                if (_enableResizeWidth)
                {

                     UpdateSteps(resizePictureControl.Left + e.X);

                }
            }
        }

        private void SpacerGroupControl_MouseDown(object sender, MouseEventArgs e)
        {
            //Set the current position
            _mouseDownLocation = e.Location;
        }

        /// <summary>
        /// Leaving while shown schedules a hide after one second. Moving onto the grip also raises
        /// this, which is why the grip's own MouseEnter stops the timer again.
        /// </summary>
        private void SpacerGroupControl_MouseLeave(object sender, EventArgs e)
        {
            //Make sure the control is shown
            if (!_hidden)
            {
                //start time
                fadeinTimer.Start();
            }
        }

        /// <summary>
        /// Entering while hidden starts the one-second delay before showing; entering while shown
        /// only cancels a pending hide.
        /// </summary>
        private void SpacerGroupControl_MouseEnter(object sender, EventArgs e)
        {
            //Stop the timer
            fadeinTimer.Stop();

            //Restart the fade timer
            if (_hidden)
                fadeinTimer.Start();
        }

        /// <summary>
        /// The timer fires once per start. The outcome depends only on where the pointer is when
        /// the second elapses, not on which event started the timer.
        /// </summary>
        private void fadeinTimer_Tick(object sender, EventArgs e)
        {
            //Disable the timer
            fadeinTimer.Stop();

            //Check if the mouse is in the control
            if (this.ClientRectangle.Contains(this.PointToClient(System.Windows.Forms.Control.MousePosition)))
            {
                //Unhide the container
                Hide = false;
            }
            else
            {
                //Hide the container
                Hide = true;
            }
        }
        #endregion EvenHandling
    }
}
