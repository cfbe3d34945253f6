/*
 * Draws a cell as a push button and updates its look from keyboard and mouse input. GetVisualState
 * returns the ButtonVisualState for a CellModel and creates one when needed. Input handlers switch
 * that state between Normal, Hot and Pressed, invalidate the area given by the event arguments,
 * and pass an ItemClickEventArgs to __n959eb142760412fa5e2c595f when a press is released on the
 * button. Before painting, ApplyItemStyle copies row settings into this instance's fields.
 * OnPaintBackground then draws the button frame for the current state, and the content override
 * draws the image, the text and the focus rectangle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ContentAlignment = System.Drawing.ContentAlignment;

using BosMon.Data;
using BosMon.Prefs;


namespace WeatherInformation {
    internal sealed class OwnerDrawPushButton : OwnerDrawButtonBase
    {
        // Horizontal image alignment
        private ContentAlignment imageAlignment = ContentAlignment.MiddleCenter;

        /// <summary>
        /// Passed to VisualStyleHelper.awq when painting; ApplyItemStyle overwrites it only for
        /// rows that carry an ItemAlignmentInfo.
        /// </summary>
        private bool useVisualStyle = false;


        public OwnerDrawPushButton() : base() {
            
        }

        // Retrieve current button state

        protected ButtonVisualState GetVisualState(CellModel a)
        {
            var o = yx(a);

            // A missing value, or one of another type, is replaced by a new ButtonVisualState that
            // is handed to yy before being returned, so the cast below cannot fail.
            if (o == null || !(o is ButtonVisualState))
            {
                o = new ButtonVisualState();
                yy(a, o);
            }

            return (ButtonVisualState)o;
        }


        // Retrieve button rectangle in client space, where button is interactive
        protected Rectangle GetButtonBounds() {
            return __n32faa9eaeb11f233d00d77ad();
        }


        // Retrieve rectangle where the image is placed
        protected Rectangle AlignImage(Image image, ContentAlignment alignment) {
            // Left alignments keep bounds.X, centered ones add half the spare width, and right
            // ones end at bounds.Right. Top alignments add 2 pixels, middle ones add half the
            // spare height, and bottom ones end 2 pixels above bounds.Bottom. For example, bounds
            // (10,0,100,24) and a 16x16 MiddleCenter image give X 10+42=52 and Y 0+4=4. An image
            // larger than the bounds gets a negative offset.
            Rectangle bounds = __n32faa9eaeb11f233d00d77ad();
            var rect = new Rectangle(bounds.X, bounds.Y, image.Width, image.Height);


            switch (alignment) {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    bounds = __n32faa9eaeb11f233d00d77ad();
                    rect.X = rect.X + (bounds.Width - image.Width) / 2;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    bounds = __n32faa9eaeb11f233d00d77ad();
                    rect.X = bounds.Right - image.Width;
                    break;
            }

            switch (alignment) {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    rect.Y = rect.Y + 2;
                    break;
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    bounds = __n32faa9eaeb11f233d00d77ad();
                    rect.Y = rect.Y + (bounds.Height - image.Height) / 2;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    bounds = __n32faa9eaeb11f233d00d77ad();
                    rect.Y = bounds.Bottom - image.Height - 2;
                    break;
            }
            return rect;
        }


        public ContentAlignment GetImageAlignment() { return imageAlignment; }
        public void SetImageAlignment(ContentAlignment a) { imageAlignment = a; }

        public bool GetUseVisualStyle() { return useVisualStyle; }
        public void SetUseVisualStyle(bool a) { useVisualStyle = a; }

        /// <summary>
        /// After the base handling, only this cell's bounds on its CellStyle are repainted.
        /// </summary>
        public override void OnItemEnter(ItemPaintInfo a) {
            base.OnItemEnter(a);
            a.WarningList().Invalidate(a.Bounds());
        }

        /// <summary>
        /// Like OnItemEnter, repaints the cell area after the base handler runs.
        /// </summary>
        public override void __ndd9b13ceae1166615ee62faa(ItemPaintInfo a) {
            base.__ndd9b13ceae1166615ee62faa(a);
            a.WarningList().Invalidate(a.Bounds());
        }

        // Mouse handling ---------------------------------------------------------------------------------------------

        public override void OnKeyDown(ItemKeyArgs a)
        {
            base.OnKeyDown(a);

            // Enter button pressed state
            ButtonVisualState o = GetVisualState(a.uq());
            // Return or Space only shows the button as pressed; the click is issued on key-up, so
            // a repeating key-down does not repeat clicks.
            if (a.KeyData == Keys.Return || a.KeyData == Keys.Space) {
                o.qd(PushButtonState.Pressed);
                a.ur().Invalidate(a.uu());
            }
        }

        public override void OnKeyUp(ItemKeyArgs a)
        {
            base.OnKeyUp(a);

            // Reset button pressed state
            var o = GetVisualState(a.uq());

            if (a.KeyData == Keys.Return || a.KeyData == Keys.Space) {
                o.qd(PushButtonState.Normal);
                a.ur().Invalidate(a.uu());
                // The keyboard click completes only on release, after the state is back to Normal.
                a.ur().__n959eb142760412fa5e2c595f(new ItemClickEventArgs(a.uq(), a.ut(), a.us()));
            }

        }

        public override void OnMouseMove(ItemMouseArgs a)
        {
            base.OnMouseMove(a);

            // Mouse has hovered over

            ButtonVisualState o = GetVisualState(a.vb());
            // Without a captured button, the state is Hot inside the button rectangle and Normal
            // outside; a repaint happens only when the state actually changes.
            if (GetButtonBounds().Contains(a.X, a.Y)) {
                if (o.qc() != PushButtonState.Hot) {
                    o.qd(PushButtonState.Hot);
                    a.vc().Invalidate(a.vf());
                }
            }
            else {
                if (o.qc() != PushButtonState.Normal) {
                    o.qd(PushButtonState.Normal);
                    a.vc().Invalidate(a.vf());
                }
            }
        }

        public override void OnMouseLeave(ItemMouseArgs a) {
            base.OnMouseLeave(a);

            // Mouse has left button area

            ButtonVisualState o = GetVisualState(a.vb());
            // Leaving always returns the button to Normal, with a repaint only if the state was
            // different.
            if (o.qc() != PushButtonState.Normal) {
                o.qd(PushButtonState.Normal);
                a.vc().Invalidate(a.vf());
            }
        }

        public override void OnMouseUp(ItemMouseArgs a) {
            base.OnMouseUp(a);

            ButtonVisualState o = GetVisualState(a.vb());
            // A left release inside the button sets Hot, and the click is issued only when qe()
            // also lies inside the rectangle. OnMouseDown passes the press position to qf, and
            // this method ends by passing Point.Empty, so a press that began outside and ends
            // inside only shows Hot.
            if (a.Button == MouseButtons.Left) {

                Rectangle rect = GetButtonBounds();

                if (rect.Contains(a.X, a.Y)) {
                    o.qd(PushButtonState.Hot);
                    a.vc().Invalidate(a.vf());

                    if (rect.Contains(o.qe())) {
                        a.vc().__n959eb142760412fa5e2c595f(new ItemClickEventArgs(a.vb(), a.ve(), a.vd()));
                    }
                }
                else {
                    if (o.qc() != PushButtonState.Normal) {
                        o.qd(PushButtonState.Normal);
                        a.vc().Invalidate(a.vf());
                    }
                }
            }

            // Reset mouse starting point

            o.qf(Point.Empty);
        }

        public override void OnMouseDown(ItemMouseArgs a) {
            base.OnMouseDown(a);

            ButtonVisualState o = GetVisualState(a.vb());
            // Only the left button counts, and the button shows Pressed only when the press lands
            // inside the button rectangle; presses elsewhere in the cell leave the look unchanged.
            if (a.Button==MouseButtons.Left) {

                o.qf(new Point(a.X, a.Y));

                if (GetButtonBounds().Contains(o.qe())) {
                    o.qd(PushButtonState.Pressed);
                    a.vc().Invalidate(a.vf());
                }
            }
        }

        public override void OnMouseMoveCaptured(ItemMouseArgs a) {
            base.OnMouseMoveCaptured(a);

            ButtonVisualState o = GetVisualState(a.vb());
            var rect = GetButtonBounds();
            // With the left button held after a press inside the button, moving out shows Hot and
            // moving back shows Pressed; a press that began outside changes nothing. Without the
            // left button, this matches OnMouseMove.
            if (a.Button == MouseButtons.Left) {

                if (rect.Contains(o.qe())) {
                    if (rect.Contains(a.X, a.Y)) {
                        if (o.qc() != PushButtonState.Pressed) {
                            o.qd(PushButtonState.Pressed);
                            a.vc().Invalidate(a.vf());
                        }
                    }
                    else {
                        if (o.qc() != PushButtonState.Hot) {
                            o.qd(PushButtonState.Hot);
                            a.vc().Invalidate(a.vf());
                        }
                    }
                }
            }
            else {
                if (rect.Contains(a.X, a.Y)) {
                    if (o.qc() != PushButtonState.Hot) {
                        o.qd(PushButtonState.Hot);
                        a.vc().Invalidate(a.vf());
                    }
                }
                else {
                    if (o.qc() != PushButtonState.Normal) {
                        o.qd(PushButtonState.Normal);
                        a.vc().Invalidate(a.vf());
                    }
                }
            }
        }


        // Behaviour --------------------------------------------------------------------------------------------------
        
        public override void ApplyItemStyle(CellPaintEventArgs a) {
            // Rows whose dnu entry is an ItemAlignmentInfo supply both the alignment and the
            // visual-style flag. Other rows get MiddleLeft and keep the useVisualStyle value last
            // set on this instance, so the field's initial MiddleCenter applies only before the
            // first call.
            if (a.GetCellStyle().drr.dnu[a.GetRow()] is ItemAlignmentInfo)
            {
                var f = (ItemAlignmentInfo)a.GetCellStyle().drr.dnu[a.GetRow()];
                SetImageAlignment(f.drf);
                SetUseVisualStyle(f.dre);
            }
            else
            {
                SetImageAlignment(ContentAlignment.MiddleLeft);
            }
            base.ApplyItemStyle(a);
        }



        // Paint data -------------------------------------------------------------------------------------------------

        // Paint dynamic background

        protected override void OnPaintBackground(CellPaintEventArgs a) {
            base.OnPaintBackground(a);
            // Without a model there is no state to read, so only the base background is painted.
            if (a.GetCellModel() == null)
                return;

            // A focused Normal button is drawn as Default. Any cell that is not highlighted is
            // drawn Disabled whatever its state, so a pressed but unhighlighted cell still draws
            // Disabled.
            var state = GetVisualState(a.GetCellModel()).qc();

            if (state == PushButtonState.Normal) {

                // Focused button is drawn as default button
                if (a.GetIsFocused())
                    state = PushButtonState.Default;

            }

            if (!a.GetIsHighlighted()) {
                state = PushButtonState.Disabled;
            }

            VisualStyleHelper.awq(a.Graphics, GetButtonBounds(), state, useVisualStyle);
        }

        // Paint contents

        protected override void __nec3233f2aafe36e7065ff824(CellPaintEventArgs a) {
            base.__nec3233f2aafe36e7065ff824(a);

            if (a.GetCellModel() == null)
                return;

            Rectangle rect = GetButtonBounds();
            // Text is laid out in the button rectangle shrunk by 4 pixels on each side
            // horizontally and 2 pixels vertically; a 100x24 button gives a 92x20 text area.
            rect.Inflate(-4, -2);

            // Paint image if present

            int w = 0; // width of the drawn image including margin
            int w2 = 0; // width of additional drawn text (for width adjustment)

            if (a.GetCellModel().dqy != null) {

                Rectangle irec = AlignImage(a.GetCellModel().dqy, GetImageAlignment());

                if (GetVisualState(a.GetCellModel()).qc() == PushButtonState.Pressed) {
                    // When VisualStyleHelper.axh() is false, a Pressed button moves the image one
                    // pixel right and down. The text gets the same shift below, but only when
                    // highlighted.
                    if (!VisualStyleHelper.axh()) {
                        // Shift image while the button is pressed
                        irec.X += 1;
                        irec.Y += 1;
                    }
                }

                DrawImageContent(a.Graphics, a.GetCellModel().dqy, irec, a.GetIsHighlighted());
                // Only the image width is recorded, with no margin added.
                w = irec.Width;
            }

            // Paint text if present

            if (a.GetCellModel().dqm != null && a.GetCellModel().dqm.Length > 0) {

                if (a.GetIsHighlighted()) {

                    if (!VisualStyleHelper.axh() && GetVisualState(a.GetCellModel()).qc() == PushButtonState.Pressed) {
                        rect.X += 1;
                        rect.Y += 1;
                    }

                    // For a selected, highlighted cell, dpp is assigned the model's dqs before the
                    // text is drawn.
                    if (a.GetIsSelected())
                        dpp = a.GetCellModel().dqs;

                    // Highlighted text uses brush bff(); both branches use font dpo and string
                    // format bfg().
                    a.Graphics.DrawString(a.GetCellModel().dqm, dpo, bff(), rect, bfg());
                }
                else {
                    a.Graphics.DrawString(a.GetCellModel().dqm, dpo, ze(), rect, bfg());
                }

                if (a.GetCellModel().bvk()) {
                    // The text is measured only when bvk() is true and is rounded up, so a width
                    // of 57.2 becomes 58.
                    w2 = (int)Math.Ceiling(a.Graphics.MeasureString(a.GetCellModel().dqm, dpo).Width);
                }
            }

            // Set adjusted width if required

            if (a.GetCellModel().bvk()) {
                // bvj receives the image width plus the measured text width; with no image and no
                // text, that is 0.
                a.GetCellModel().bvj(w + w2);
            }

            // Paint focus rectangle

            if (a.GetIsFocused() && a.GetIsHighlighted() && a.GetCellStyle().dsx) {

                // The focus rectangle needs focus, highlight and the style's dsx flag. When axh()
                // is true, it is inset 3 pixels and hidden while Pressed; otherwise it is inset 4
                // pixels and always drawn.
                Rectangle rect2 = GetButtonBounds();

                if (VisualStyleHelper.axh()) {
                    rect2.Inflate(-3, -3);
                    if (GetVisualState(a.GetCellModel()).qc() != PushButtonState.Pressed)
                        ControlPaint.DrawFocusRectangle(a.Graphics, rect2);
                }
                else {
                    rect2.Inflate(-4, -4);
                    ControlPaint.DrawFocusRectangle(a.Graphics, rect2);
                }
            }
        }


        // Draw image

        protected void DrawImageContent(Graphics g, Image image, Rectangle rect, bool enabled)
        {
            // Enabled images are drawn at their own size at the rectangle's position; disabled
            // ones go through ControlPaint.DrawImageDisabled with dpq as the background color.
            if (enabled)
                g.DrawImageUnscaled(image, rect);
            else
            {
                ControlPaint.DrawImageDisabled(g, image, rect.X, rect.Y, dpq);
            }
        }

    }
}
