/*
 * Checks the form's starting state: an 88-key keyboard with 52 white keys, and the hue slider
 * docked at the bottom.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Synesthesia_Editor.Tests
{
    public class StartTests
    {
        [Fact]
        public void Form1HoldsThe88KeyKeyboardTrimmedToItsLastWhiteKeyAndTheSliderUnderIt()
        {
            using (var form = new Form1())
            {
                var keys = form.PianoKeyboard.Keys;
                var whites = keys.Where(k => k.Type == PianoKeyboard.PianoKey.PianoKeyType.white).ToList();
                Assert.Equal(88, keys.Count);
                Assert.Equal(52, whites.Count);
                Assert.Same(form, form.PianoKeyboard.Parent);
                Assert.Same(form, form.HueColorSlider.Parent);
                Assert.Equal(DockStyle.Bottom, form.HueColorSlider.Dock);
                // The form's width is the last white key's right edge plus 16; after widening the
                // form by 300 and raising OnResizeEnd, the same holds again.
                Assert.Equal(whites.Last().Location.X + whites.Last().Size.Width + 16, form.Width);
                form.Width += 300;
                Ui.Raise(form, "OnResizeEnd", EventArgs.Empty);
                Assert.Equal(whites.Last().Location.X + whites.Last().Size.Width + 16, form.Width);
            }
        }
    }
}
