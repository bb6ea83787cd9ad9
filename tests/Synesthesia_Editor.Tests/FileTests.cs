/*
 * Saves and imports hue files through a key's right-click menu, with Ui.Menu answering the
 * dialogs, then checks the exact text written, the hues read back and the error shown for a bad
 * file. xUnit builds a new instance for each test, so each test gets its own temporary folder,
 * which Dispose deletes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace Synesthesia_Editor.Tests
{
    public class FileTests : IDisposable
    {
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Builds the expected rows: a first row of two entries, seven rows of seven and a last row
        /// of one, 52 entries in all, each closed by a comma; only the first entry differs from -1.
        /// </summary>
        static string Rows(string first) =>
            "[\n[" + first + ",-1,],\n" + string.Concat(Enumerable.Repeat("[-1,-1,-1,-1,-1,-1,-1,],\n", 7)) + "[-1,],\n]\n";

        [Fact]
        public void SaveWritesTheWhiteKeysHuesScaledToMaxValue()
        {
            using (var form = new Form1())
            {
                var key = form.PianoKeyboard.Keys[0];
                key.Color = Color.Cyan;
                var scaled = Path.Combine(folder, "scaled.txt");
                var plain = Path.Combine(folder, "plain.txt");
                // The second dialog asks for MaxValue; the -5 on the next save falls back to 360,
                // as the plain file's header shows.
                Ui.Menu(key, "Save Synesthesia...", Ui.Enter(scaled, "Save"), Ui.Enter("100", "OK"));
                Ui.Menu(key, "Save Synesthesia...", Ui.Enter(plain, "Save"), Ui.Enter("-5", "OK"));

                var header = "#Sound-color synesthesia\n#See below Hue values for white keys starting from the lowest octave to the highest (1-9).\n";
                // Cyan has hue 180, written as 180 × 100 / 360 = 50 under MaxValue 100; carriage
                // returns are dropped so line endings don't matter.
                Assert.Equal(header + "MaxValue=100\n" + Rows("50"), File.ReadAllText(scaled).Replace("\r", ""));
                Assert.Equal(header + "MaxValue=360\n" + Rows("180"), File.ReadAllText(plain).Replace("\r", ""));

                key.ResetColor();
                // Importing the scaled file turns 50 back into 180, so the import reads MaxValue
                // to undo the scaling.
                Ui.Menu(key, "Import Synesthesia...", Ui.Enter(scaled, "Open"));
                Assert.Equal(180, key.Color.GetHue(), 0);
            }
        }

        [Fact]
        public void ImportRecoloursWhiteKeysInOrderWhereverMaxValueStands()
        {
            using (var form = new Form1())
            {
                var whites = form.PianoKeyboard.Keys.Where(k => k.Type == PianoKeyboard.PianoKey.PianoKeyType.white).ToList();
                whites[1].Color = Color.Red;
                var file = Path.Combine(folder, "in.txt");
                // A comment, a blank line, rows split across lines with spaces, and MaxValue after
                // the rows: 80 × 360 / 240 = 120, -1 turns the red second white key white, and 40
                // gives 60.
                File.WriteAllText(file, "# hues\n\n[[80, -1],\n[40]]\nMaxValue = 240\n");
                // Another reader holds the file open, sharing it for reading only.
                using (File.OpenRead(file))
                    Ui.Menu(whites[0], "Import Synesthesia...", Ui.Enter(file, "Open"));
                Assert.Equal(120, whites[0].Color.GetHue(), 0);
                Assert.Equal(Color.White, whites[1].Color);
                Assert.Equal(60, whites[2].Color.GetHue(), 0);
            }
        }

        [Fact]
        public void ImportShowsAnErrorOnAnUnknownPropertyOrANonIntegerValue()
        {
            using (var form = new Form1())
            {
                var key = form.PianoKeyboard.Keys[0];
                foreach (var text in new[] { "Colors=1\n[[120]]\n", "[[120,x]]\n" })
                {
                    var file = Path.Combine(folder, "bad.txt");
                    File.WriteAllText(file, text);
                    var dialogs = Ui.Menu(key, "Import Synesthesia...", Ui.Enter(file, "Open"), Ui.Press("OK"));
                    // dialogs[0] is the file dialog and dialogs[1] is the message box read by
                    // Ui.Message.
                    Assert.Equal("Error occured while file parsing", Ui.Message(dialogs[1]));
                }
                Assert.Equal(120, key.Color.GetHue(), 0);
            }
        }
    }
}
