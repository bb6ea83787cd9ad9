/*
 * Checks how keyboards are built and laid out: replacing the form's keyboard, the widths and order
 * of white keys, the overlap of black keys, and what a second black key in a row becomes.
 */
using System.Linq;
using Xunit;

namespace Synesthesia_Editor.Tests
{
    public class LayoutTests
    {
        static bool IsWhite(PianoKeyboard.PianoKey key) => key.Type == PianoKeyboard.PianoKey.PianoKeyType.white;

        [Fact]
        public void SetNewKeyboardReplacesTheKeyboard()
        {
            using (var form = new Form1())
            {
                form.SetNewKeyboard(PianoKeyboard.KeyboardType.Middle64Keys);
                Assert.Equal(64, form.PianoKeyboard.Keys.Count);
                Assert.Equal(38, form.PianoKeyboard.Keys.Count(IsWhite));
                // Only one PianoKeyboard stays among the form's controls after each replacement.
                Assert.Single(form.Controls.OfType<PianoKeyboard>());

                form.SetNewKeyboard(PianoKeyboard.KeyboardType.Empty);
                Assert.Empty(form.PianoKeyboard.Keys);
                Assert.Single(form.Controls.OfType<PianoKeyboard>());
            }
        }

        [Fact]
        public void WhiteKeysSitSideBySideAndBlackKeysOverTheirEdges()
        {
            using (var form = new Form1())
            {
                var keyboard = form.PianoKeyboard;
                // Widening the form by 300 lays the keys out again; each white key is the client
                // width divided by 52, using integer division.
                form.Width += 300;
                var whites = keyboard.Keys.Where(IsWhite).ToList();
                Assert.Equal(keyboard.ClientSize.Width / 52, whites[0].Width);
                for (int i = 1; i < whites.Count; i++)
                {
                    Assert.Equal(whites[i - 1].Right, whites[i].Left);
                    Assert.Equal(whites[0].Width, whites[i].Width);
                }
                for (int i = 1; i < keyboard.Keys.Count; i++)
                {
                    if (!IsWhite(keyboard.Keys[i]))
                        Assert.InRange(keyboard.Keys[i - 1].Right, keyboard.Keys[i].Left + 1, keyboard.Keys[i].Right - 1);
                }
            }
        }

        [Fact]
        public void SecondOfTwoBlackKeysInARowTurnsWhite()
        {
            using (var keyboard = new PianoKeyboard(PianoKeyboard.KeyboardType.Empty))
            {
                // The second consecutive AddBlackKey yields a white key.
                keyboard.AddBlackKey();
                keyboard.AddBlackKey();
                Assert.Equal(new[] { false, true }, keyboard.Keys.Select(IsWhite));
            }
        }
    }
}
