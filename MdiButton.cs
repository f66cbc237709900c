/*
 * Draws a single MDI caption button (minimize, restore or close) from a state field that the mouse
 * and enabled-change overrides keep up to date. Painting first tries the themed MDI window element
 * matching the button type and state, and falls back to ControlPaint.DrawCaptionButton when visual
 * styles are unsupported or the element is undefined. Every state change invalidates the button so
 * OnPaint redraws it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using VisualStyles = System.Windows.Forms.VisualStyles;

namespace PzlPaint
{
    public class MdiButton : Button
    {
        CaptionButton btype;
        /// <summary>
        /// Visual state: Selected while pressed, HotLight while hovered, Disabled when not enabled,
        /// otherwise None.
        /// </summary>
        DrawItemState state;

        public MdiButton(CaptionButton type)
        {
            btype = type;
            state = DrawItemState.None;
        }

        /// <summary>
        /// base.OnPaint is not called, so the Button's own drawing is replaced entirely by the
        /// caption glyph.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Stays false unless a themed element was drawn, which selects the classic fallback.
            bool success = false;

            if (VisualStyles.VisualStyleRenderer.IsSupported)
            {
                VisualStyles.VisualStyleElement element = null;

                // Selected maps to the Pressed element, HotLight to Hot, Disabled to Disabled, and
                // anything else to Normal.
                if (state == DrawItemState.Selected)
                {
                    switch (btype)
                    {
                        case CaptionButton.Minimize: element = VisualStyles.VisualStyleElement.Window.MdiMinButton.Pressed; break;
                        case CaptionButton.Restore: element = VisualStyles.VisualStyleElement.Window.MdiRestoreButton.Pressed; break;
                        case CaptionButton.Close: element = VisualStyles.VisualStyleElement.Window.MdiCloseButton.Pressed; break;
                    }
                }
                else if(state == DrawItemState.HotLight)
                {
                     switch (btype)
                    {
                        case CaptionButton.Minimize: element = VisualStyles.VisualStyleElement.Window.MdiMinButton.Hot; break;
                        case CaptionButton.Restore: element = VisualStyles.VisualStyleElement.Window.MdiRestoreButton.Hot; break;
                        case CaptionButton.Close: element = VisualStyles.VisualStyleElement.Window.MdiCloseButton.Hot; break;
                    }
                }
                else if (state == DrawItemState.Disabled)
                {
                    switch (btype)
                    {
                        case CaptionButton.Minimize: element = VisualStyles.VisualStyleElement.Window.MdiMinButton.Disabled; break;
                        case CaptionButton.Restore: element = VisualStyles.VisualStyleElement.Window.MdiRestoreButton.Disabled; break;
                        case CaptionButton.Close: element = VisualStyles.VisualStyleElement.Window.MdiCloseButton.Disabled; break;
                    }
                }
                else
                {
                    switch (btype)
                    {
                        case CaptionButton.Minimize: element = VisualStyles.VisualStyleElement.Window.MdiMinButton.Normal; break;
                        case CaptionButton.Restore: element = VisualStyles.VisualStyleElement.Window.MdiRestoreButton.Normal; break;
                        case CaptionButton.Close: element = VisualStyles.VisualStyleElement.Window.MdiCloseButton.Normal; break;
                    }
                }

                // A theme may lack an element even when visual styles are supported, so it is
                // checked before a renderer is built.
                if (element != null && VisualStyles.VisualStyleRenderer.IsElementDefined(element))
                {
                    VisualStyles.VisualStyleRenderer r = new VisualStyles.VisualStyleRenderer(element);
                    r.DrawBackground(g, this.ClientRectangle);
                    success = true;
                }
            }


            if (!success)
            {
                // ButtonState has no hover value, so HotLight draws as Normal in the fallback.
                ButtonState state = ButtonState.Normal;
                if (this.state == DrawItemState.Disabled)
                {
                    state = ButtonState.Inactive;
                }
                else if (this.state == DrawItemState.Selected)
                {
                    state = ButtonState.Pushed;
                }

                ControlPaint.DrawCaptionButton(g, this.ClientRectangle,
                  btype, state);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            state = DrawItemState.HotLight;
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            state = DrawItemState.None;
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            state = DrawItemState.Selected;
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Release returns to the normal look, not hot, even while the pointer stays over the
            // button.
            state = DrawItemState.None;
            this.Invalidate();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Re-enabling clears any earlier hover or press look along with Disabled.
            state = this.Enabled ? DrawItemState.None : DrawItemState.Disabled;
            this.Invalidate();
        }
    }
}
