// Stands in for the colour-picker library that the NuGet registry here does not serve:
// only the members that the editor calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cyotek.Windows.Forms
{
    /// <summary>
    /// A horizontal hue bar from 0 degrees at the left to 359 at the right, with a marker at
    /// Value. A left press or drag sets Value from the mouse position.
    /// </summary>
    public class HueColorSlider : Control
    {
        float value;

        public event EventHandler ValueChanged;

        public HueColorSlider()
        {
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public float Value
        {
            get => value;
            set
            {
                if (this.value == value)
                    return;
                this.value = value;
                this.Invalidate();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        int LastX => Math.Max(1, this.ClientSize.Width - 1);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var height = this.ClientSize.Height;
            for (int x = 0; x <= LastX; x++)
            {
                using (var pen = new Pen(new HslColor(x * 359.0 / LastX, 1.0, 0.5)))
                {
                    e.Graphics.DrawLine(pen, x, 0, x, height);
                }
            }
            var marker = (int)(value * LastX / 359);
            e.Graphics.FillRectangle(Brushes.White, marker - 2, 0, 5, height);
            e.Graphics.DrawRectangle(Pens.Black, marker - 2, 0, 4, height - 1);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
                SetValueFrom(e.X);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
                SetValueFrom(e.X);
        }

        void SetValueFrom(int x) => Value = Math.Max(0, Math.Min(LastX, x)) * 359f / LastX;
    }
}
