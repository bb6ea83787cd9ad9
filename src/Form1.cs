/*
 * Hosts a piano keyboard that fills the window above a hue slider docked at the bottom, and
 * recolors the selected key whenever the slider moves. The constructor builds the slider, then an
 * 88-key keyboard, then raises ResizeEnd so the window width fits the keyboard's last white key.
 * SetNewKeyboard swaps both the shown keyboard control and the field the PianoKeyboard property
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Cyotek.Windows.Forms;

namespace Synesthesia_Editor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// SetNewKeyboard replaces this during construction, and this empty instance is never added
        /// to the form.
        /// </summary>
        PianoKeyboard pianoKeyboard = new PianoKeyboard(PianoKeyboard.KeyboardType.Empty);
        HueColorSlider hueColorSlider = new HueColorSlider();
        public PianoKeyboard PianoKeyboard { get => pianoKeyboard; }
        public HueColorSlider HueColorSlider { get => hueColorSlider; }

        public void SetNewKeyboard(PianoKeyboard.KeyboardType type)
        {
            // Stops after the first removal, since changing Controls while enumerating it would
            // throw on the next step.
            foreach (var p in this.Controls)
                if (p is PianoKeyboard)
                {
                    this.Controls.Remove(p as PianoKeyboard);
                    break;
                }
            pianoKeyboard = new PianoKeyboard(type);
            this.Controls.Add(pianoKeyboard);
            pianoKeyboard.Dock = DockStyle.Fill;
            // Front-most docked controls are laid out last, so the fill keyboard takes the space
            // left above the slider.
            pianoKeyboard.BringToFront();
        }

        void initKeyboard()
        {
            SetNewKeyboard(PianoKeyboard.KeyboardType.Full88Keys);
        }

        void init()
        {
            InitializeComponent();
            hueColorSlider.Parent = this;
            hueColorSlider.AutoSize = true;
            hueColorSlider.Height = 50;
            hueColorSlider.Dock = DockStyle.Bottom;
            hueColorSlider.BringToFront();
            hueColorSlider.ValueChanged += HueColorSlider_ValueChanged;
        }

        private void HueColorSlider_ValueChanged(object sender, EventArgs e)
        {
            var color=new HslColor(hueColorSlider.Value,1.0,0.5).ToRgbColor();
            // FindIndex gives -1 when no key is selected, and then nothing is recolored.
            int selectedIndex = this.PianoKeyboard.Keys.ToList().FindIndex(k => k.Selected);
            if(selectedIndex>=0)
            {
                PianoKeyboard.Keys[selectedIndex].Color = color;
            }
        }

        public Form1()
        {
            init();
            initKeyboard();
            OnResizeEnd(new EventArgs());
        }

        private void Form1_ResizeEnd(object sender, EventArgs e)
        {
            if(this.InvokeRequired)
            {
                this.Invoke(new EventHandler(Form1_ResizeEnd),  sender, e);
                return;
            }
            if(this.PianoKeyboard.Keys.Where(k => k.Type == PianoKeyboard.PianoKey.PianoKeyType.white).Count()!=0)
            {
                var last = pianoKeyboard.Keys.Where(k => k.Type == PianoKeyboard.PianoKey.PianoKeyType.white).Last();
                // The width runs to the right edge of the last white key plus 16 pixels.
                this.Size = new Size(last.Location.X + last.Size.Width+16, this.Size.Height);
            }
        }
    }
}
