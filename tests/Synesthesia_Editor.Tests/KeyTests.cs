/*
 * Drives key selection, the hue slider and each key's right-click menu through Ui, and checks
 * colours either by hue with zero decimal places or by exact value.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Synesthesia_Editor.Tests
{
    public class KeyTests
    {
        [Fact]
        public void LeftClickSelectsOneKeyTakesOrGivesTheSliderHueAndDeselects()
        {
            using (var form = new Form1())
            {
                var keys = form.PianoKeyboard.Keys;
                keys[0].Color = Color.Blue;
                form.HueColorSlider.Value = 120;
                // Clicking keys[3] and then keys[2] leaves only keys[2] selected, and keys[2]
                // takes the slider's hue of 120.
                Ui.Click(keys[3], MouseButtons.Left);
                Ui.Click(keys[2], MouseButtons.Left);
                Assert.Equal(new[] { keys[2] }, keys.Where(k => k.Selected));
                Assert.Equal(120, keys[2].Color.GetHue(), 0);

                // keys[0] was set to blue, hue 240, and gives that hue to the slider; keys[2]
                // keeps 120, so the slider change does not reach it.
                Ui.Click(keys[0], MouseButtons.Left);
                Assert.Equal(240, form.HueColorSlider.Value, 0);
                Assert.Equal(120, keys[2].Color.GetHue(), 0);

                // A second click on the selected key deselects it, leaving no key selected.
                Ui.Click(keys[0], MouseButtons.Left);
                Assert.DoesNotContain(keys, k => k.Selected);
            }
        }

        [Fact]
        public void SliderRecoloursOnlyTheSelectedKey()
        {
            using (var form = new Form1())
            {
                var keys = form.PianoKeyboard.Keys;
                Ui.Click(keys[2], MouseButtons.Left);
                form.HueColorSlider.Value = 60;
                // Hue 60 at full saturation and half lightness gives red and green 255 and blue 0.
                Assert.Equal(Color.FromArgb(255, 255, 0), keys[2].Color);

                // Clicking keys[2] again deselects it, and after that a slider change recolours no
                // key.
                Ui.Click(keys[2], MouseButtons.Left);
                var before = keys.Select(k => k.Color).ToList();
                form.HueColorSlider.Value = 200;
                Assert.Equal(before, keys.Select(k => k.Color));
            }
        }

        [Fact]
        public void ResetColorReturnsTheKeyToItsDefault()
        {
            using (var form = new Form1())
            {
                var key = form.PianoKeyboard.Keys[1];
                key.Color = Color.Blue;
                // The default colour of keys[1] is black.
                Ui.Menu(key, "Reset color");
                Assert.Equal(Color.Black, key.Color);
            }
        }

        [Fact]
        public void EnterHueValueSetsKeepsOrResetsTheHue()
        {
            using (var form = new Form1())
            {
                var key = form.PianoKeyboard.Keys[0];
                Ui.Menu(key, "Enter hue value...", Ui.Enter("120", "OK"));
                Assert.Equal(120, key.Color.GetHue(), 0);
                // An empty entry and a non-integer both leave the hue at 120; a negative number
                // returns the key to its default colour.
                Ui.Menu(key, "Enter hue value...", Ui.Enter("", "OK"));
                Ui.Menu(key, "Enter hue value...", Ui.Enter("1.5", "OK"));
                Assert.Equal(120, key.Color.GetHue(), 0);
                Ui.Menu(key, "Enter hue value...", Ui.Enter("-3", "OK"));
                Assert.Equal(key.DefaultColor, key.Color);
            }
        }

        [Fact]
        public void ResetAllKeysAsksFirst()
        {
            using (var form = new Form1())
            {
                var keys = form.PianoKeyboard.Keys;
                keys[0].Color = Color.Blue;
                keys[1].Color = Color.Red;
                // Cancel in the confirmation dialog keeps every colour, while OK resets all keys
                // to their defaults.
                Ui.Menu(keys[5], "Reset all keys...", Ui.Press("Cancel"));
                Assert.Equal(Color.Blue, keys[0].Color);
                Assert.Equal(Color.Red, keys[1].Color);

                Ui.Menu(keys[5], "Reset all keys...", Ui.Press("OK"));
                Assert.All(keys, k => Assert.Equal(k.DefaultColor, k.Color));
            }
        }
    }
}
