/*
 * A Windows Forms control that draws a ring of spokes around its centre and, while spinning,
 * animates them with a timer. Each tick moves the start index of the colour ramp one spoke forward
 * and repaints. The geometry is kept in fields: the centre point is recomputed on resize, and the
 * angle and colour arrays are rebuilt when the spoke count, colour or spinning state changes.
 * Properties that have a zero field fall back to a default the first time they are read, and they
 * store that default in the field. The Style presets just call SetAppearance with fixed numbers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

sealed class LoadingIndicator : Control {

    /// <summary>
    /// Primary color
    /// </summary>
    private readonly Color defaultColor = Color.DarkGray;

    /// <summary>
    /// Timer for animation
    /// </summary>
    private Timer timer;

    /// <summary>
    /// Status indicator of animation
    /// </summary>
    private bool active;

    /// <summary>
    /// Number of spoke.
    /// </summary>
    private int numberSpoke;
    
    /// <summary>
    /// Spoke thickness
    /// </summary>
    private int spokeThickness;

    /// <summary>
    /// Inner cicle radius
    /// </summary>
    private int innerCircleRadius;
    
    /// <summary>
    /// Outer cicle radius
    /// </summary>
    private int outerCircleRadius;

    /// <summary>
    /// Center point of the control
    /// </summary>
    private PointF startPoint;
    
    /// <summary>
    /// Color of spoke
    /// </summary>
    private Color color;

    /// <summary>
    /// Color for spoke.
    /// </summary>
    private Color[] colors;

    /// <summary>
    /// Angles.
    /// </summary>
    private double[] angle;

    /// <summary>
    /// Current position of animation
    /// </summary>

    private int position;

    /// <summary>
    /// Selected preset style
    /// </summary>
    private IndicatorStyle preset;

    /// <summary>
    /// List of presets.
    /// </summary>
    public enum IndicatorStyle
    {
        SpinningLine,
        Ring,
        ProgressCompleted,
        Stargaze,
        /// <summary>
        /// Selecting Custom leaves the current spoke count, thickness and radii unchanged.
        /// </summary>
        Custom
    }

    /// <summary>
    /// Default Constructor.
    /// </summary>
    public LoadingIndicator()
    {
        // UserPaint together with OptimizedDoubleBuffer lets OnPaint draw everything into a back
        // buffer. ResizeRedraw makes the whole control repaint when its size changes.
        SetStyle(ControlStyles.UserPaint, true);
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        SetStyle(ControlStyles.ResizeRedraw, true);
        SetStyle(ControlStyles.SupportsTransparentBackColor, true);

        // Default color
        color = defaultColor;

        // Calculate color and angle

        CalculateColors();
        // At this point Width and Height are the initial control size, so the centre is correct
        // only until the first resize; OnResize keeps it current after that.
        CalculateStartPoint();
        // The SpokeCount getter, already triggered by CalculateColors, has set the spoke count to
        // 10, so there are 10 angles.
        CalculateAngles();

        // Loads the timer
        timer = new Timer();
        // The timer must exist before the Spinning assignment, because SetAnimation calls Start or
        // Stop on it.
        timer.Tick += OnTimerTick;
        // Assigning the property to itself runs SetAnimation with active false. This stops the
        // timer, resets position to 0 and rebuilds the colours with fading off.
        Spinning = Spinning;
        Resize += OnResize;
    }

    #region Custome properties.
    [
    TypeConverter(typeof(System.Drawing.ColorConverter)),
    Category("LoadingCircle"),
    Description("Sets the color of spoke.")
    ]
    public Color SpokeColor
    {
        get { return color; }
        set
        {
            color = value;
            CalculateColors();
            Invalidate();
        }
    }

    [
    Description("Gets or sets the radius of outer circle."),
    Category("LoadingCircle")
    ]
    public int OuterRadius
    {
        get
        {
            if (outerCircleRadius == 0)
                outerCircleRadius = 10;

            return outerCircleRadius;
        }
        set
        {
            outerCircleRadius = value;
            Invalidate();
        }
    }

    [
    Description("Gets or sets the radius of inner circle."),
    Category("LoadingCircle")
    ]
    public int InnerRadius
    {
        get
        {
            if (innerCircleRadius == 0)
                innerCircleRadius = 8;

            return innerCircleRadius;
        }
        set
        {
            innerCircleRadius = value;
            Invalidate();
        }
    }

    [
    Description("Gets or sets the number of spoke."),
    Category("LoadingCircle")
    ]
    public int SpokeCount
    {
        get
        {
            if (numberSpoke == 0)
                numberSpoke = 10;

            return numberSpoke;
        }
        set
        {
            // The value is accepted only when it differs from the current count and the current
            // count is positive, which it is once any getter has supplied the default of 10. Both
            // arrays are then rebuilt for the new count.
            if (numberSpoke != value && numberSpoke > 0)
            {
                numberSpoke = value;
                CalculateColors();
                CalculateAngles();
                Invalidate();
            }                
        }
    }

    [
    Description("Gets or sets the number of spoke."),
    Category("LoadingCircle")
    ]
    public bool Spinning
    {
        get { return active; }
        set
        {
            // The colour ramp depends on this flag, which is why SetAnimation rebuilds the colours
            // as well as starting or stopping the timer.
            active = value;
            SetAnimation();
        }
    }

    [
    Description("Gets or sets the thickness of a spoke."),
    Category("LoadingCircle")
    ]
    public int SpokeThickness
    {
        get
        {
            // Unlike the other sizes, a negative thickness also falls back to the default of 4.
            if (spokeThickness <= 0)
                spokeThickness = 4;

            return spokeThickness;
        }
        set
        {
            spokeThickness = value;
            Invalidate();
        }
    }

    [
    Description("Gets or sets the rotation speed. Higher the slower."),
    Category("LoadingCircle")
    ]
    public int RotationSpeed
    {
        get { return timer.Interval; }
        set
        {
            // The value is the timer interval in milliseconds. A zero or negative value is
            // ignored, and the previous interval stays in place.
            if (value > 0)
                timer.Interval = value;
        }
    }

    [
    DefaultValue(IndicatorStyle.Custom),
    Category("LoadingCircle"),
    Description("Quickly sets the style to one of these presets, or a custom style if desired")
    ]
    public IndicatorStyle Style
    {
        get { return preset; }
        set
        {
            preset = value;
            // Each preset calls SetAppearance with the spoke count, thickness, inner radius and
            // outer radius, in that order. For example, SpinningLine draws 12 spokes of width 2
            // that run from radius 5 to radius 11.
            switch (preset)
            {
                case IndicatorStyle.SpinningLine:
                    {
                        SetAppearance(12, 2, 5, 11);
                        
                        break;
                    }
                                            
                case IndicatorStyle.Ring:
                    {
                        SetAppearance(9, 4, 6, 7);

                        break;
                    }
                case IndicatorStyle.ProgressCompleted:
                    {
                        SetAppearance(24, 4, 8, 9);

                        break;
                    }
                case IndicatorStyle.Stargaze:
                    {
                        SetAppearance(10, 4, 8, 10);

                        break;
                    }
                default:
                    {
                        return;
                    }
            }
        }
    }
    #endregion

    /// <summary>
    /// Only the centre needs updating here; the ResizeRedraw style takes care of the repaint.
    /// </summary>
    private void OnResize(object sender, EventArgs e)
    {
        CalculateStartPoint();
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
        // Go to other color
        position = (position + 1) % numberSpoke;

        // The modulo wraps the position, so with 10 spokes it cycles 0, 1, …, 9, 0.
        Invalidate();
    }

    /// <summary>
    /// Nothing is drawn until both the spoke count and the colour array are set. base.OnPaint still
    /// runs afterwards, so Paint handlers fire either way.
    /// </summary>
    protected override void OnPaint(PaintEventArgs pe)
    {
        // Paints the spokes
        if (numberSpoke > 0 && colors != null)
        {
            // Smoothing mode gives less jaggy shapes
            pe.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            // j walks through the colour ramp while i walks through the spokes, starting at the
            // current position. For example, with 10 spokes and position 3, colour 0 goes to spoke
            // 3 and colour 7 goes to spoke 0, so the full-colour spoke moves one step each tick.
            for (int i = position, j = 0; j < numberSpoke; i++, j++)
            {
                i %= numberSpoke;

                // Start point
                PointF p0 = CalculatePoint(startPoint, InnerRadius, angle[i]);

                // End point
                PointF p1 = CalculatePoint(startPoint, OuterRadius, angle[i]);

                // Color
                Color c = colors[j];

                // Draw spoke
                DrawOnePointLine(pe.Graphics, p0, p1, c, SpokeThickness);


            }

            
        }

        base.OnPaint(pe);
    }

    /// <summary>
    /// Calculates preferred size of loading circle.
    /// </summary>
    public override Size GetPreferredSize(Size proposedSize)
    {
        // Only the width is computed, from the raw fields rather than the defaulting getters; the
        // proposed height is returned unchanged. With an outer radius of 10 and a thickness of 4,
        // the width is (10 + 4) * 2 = 28.
        proposedSize.Width = (outerCircleRadius + spokeThickness) * 2;

        return proposedSize;
    }

    /// <summary>
    /// Calculates colors for spoke and fading effect.
    /// </summary>
    private void CalculateColors()
    {
        colors = CalculateColors(color, Spinning, numberSpoke);
    }

    /// <summary>
    /// Calculates color.
    /// </summary>
    /// <param name="color">Spark color.</param>
    /// <param name="fading">Fading.</param>
    private Color[] CalculateColors(Color color, Boolean fading, int numberSpoke)
    {
        // The parameter holds the field value read before this call, while the SpokeCount getter
        // may have just replaced a 0 with 10. When they differ, the range i < spokes - numberSpoke
        // keeps full colour. For instance, in the constructor 10 - 0 means every spoke stays
        // solid.
        int spokes = SpokeCount;

        if (spokes > 0)
        {
            Color[] colors = new Color[spokes];

            // Fading between spoke.
            byte nextAlpha = (byte)(255 / spokes);
            // With fading on and matching counts, index 0 is solid and the others get increasing
            // alpha. With 10 spokes the step is 255 / 10 = 25, so indices 1 to 9 get alpha 25, 50,
            // … up to 225.
            byte alpha = 0;

            for (int i = 0; i < spokes; i++)
            {
                if (fading == true)
                {
                    if (i == 0 || i < (spokes - numberSpoke))
                        colors[i] = color;
                    else
                    {
                        alpha += nextAlpha;
                        if (alpha > 255)
                            alpha = 255;

                        colors[i] = AdjustAlpha(color, alpha);
                    }

                }
                else
                    colors[i] = color;
            }
            return colors;
        }
        return null;
    }

    /// <summary>
    /// Calculates start point.
    /// </summary>
    private void CalculateStartPoint()
    {
        startPoint = GetCenter(this);
    }

    /// <summary>
    /// Draws line between two point.
    /// </summary>
    private void DrawOnePointLine(Graphics g, PointF p0, PointF p1, Color c, int width)
    {
        using (SolidBrush brush = new SolidBrush(c))
        {
            using (Pen pen = new Pen(brush, width))
            {
                pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                g.DrawLine(pen, p0, p1);
            }
        }
    }

    /// <summary>
    /// Calculates a point using radius and angle.
    /// </summary>
    private PointF CalculatePoint(PointF p, int radius, double angle)
    {
        // Converts degrees to radians. Since the y axis points down in GDI+, a growing angle turns
        // clockwise on screen.
        double r = (Math.PI * angle) / 180.0;
        return new PointF(p.X + radius * (float)Math.Cos(r), p.Y + radius * (float)Math.Sin(r));
    }

    /// <summary>
    /// Calculates angles.
    /// </summary>
    private void CalculateAngles()
    {
        angle = CalculateAngles(SpokeCount);
    }

    /// <summary>
    /// Calculates angles.
    /// </summary>
    private double[] CalculateAngles(int numberSpoke)
    {
        double[] ret = new double[numberSpoke];
        double angle = 360.0 / numberSpoke;
        for (int i = 0; i < numberSpoke; i++)
        {
            // The angles run from one step up to a full circle. With 10 spokes the step is 36, so
            // the array holds 36, 72, …, 360, and spoke 0 sits 36 degrees clockwise from the
            // right.
            ret[i] = i == 0 ? angle : ret[i - 1] + angle;
        }
        return ret;
    }

    /// <summary>
    /// Starts or stops animation.
    /// </summary>
    private void SetAnimation()
    {
        if (active)
        {
            timer.Start();
        }
        else
        {
            timer.Stop();
            // Stopping resets the ramp, so the next start begins from spoke 0.
            position = 0;
        }

        // The colours are rebuilt because the ramp depends on the spinning flag: solid when
        // stopped, fading when running.
        CalculateColors();
        Invalidate();
    } 

   /// <summary>
   /// Gets center of control.
   /// </summary>
    private PointF GetCenter(Control c)
    {
        // Both coordinates use integer division, and the y value is moved up by 1. For example, a
        // 29×29 control gives a centre of (14, 13).
        return new PointF(c.Width / 2, c.Height / 2 - 1);
    }

    /// <summary>
    /// Adjusts alpha.
    /// </summary>
    private Color AdjustAlpha(Color c, int alpha)
    {
        int green = c.R;
        int blue = c.G;
        int red = c.B;

        return Color.FromArgb(alpha, Math.Min(green, 255), Math.Min(blue, 255), Math.Min(red, 255));
    }

    /// <summary>
    /// Sets value.
    /// </summary>
    public void SetAppearance(int numOfSpokes, int thickness, int innerCircle, int outerCircle)
    {
        // The spoke count is set first, so the angle and colour arrays are rebuilt before the
        // sizes change. The last line repaints even if the new count was rejected.
        SpokeCount = numOfSpokes;
        SpokeThickness = thickness;
        InnerRadius = innerCircle;
        OuterRadius = outerCircle;
        Invalidate();
    }
}
