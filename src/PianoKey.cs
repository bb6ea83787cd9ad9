/*
 * Draws a piano keyboard as a panel of child key panels, lets the user color keys by hue, and
 * saves or loads the white keys' hues as a text file. Keys live in an observable collection whose
 * order is their left-to-right order. Every addition reparents the keys and re-lays them out, and
 * so does resizing the panel. A file holds '#' comment lines, an optional MaxValue=N line, then
 * bracketed per-octave lists of hues scaled to 0..N, with -1 for a key left at its default color.
 * Each key handles its own clicks and reaches its keyboard and form through its parents.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Cyotek.Windows.Forms;


namespace Synesthesia_Editor
{
    public partial class PianoKeyboard : Panel
    {
        /// <summary>
        /// Order is layout order: Drawkeys places keys left to right as they appear here, and
        /// FreeID relies on the last key holding the highest id.
        /// </summary>
        ObservableCollection<PianoKey> keys = new ObservableCollection<PianoKey>();
        public enum KeyboardType: int
        {
            /// <summary>
            /// Adds no keys, because InitPredefinedKeyboards has no case for it.
            /// </summary>
            Empty,
            Full88Keys,
            Middle64Keys
        };
        /// <summary>
        /// SubContra adds A, a black key and B; Ordinary adds a full C-to-B octave of seven white
        /// and five black keys; C8 adds a single C.
        /// </summary>
        public enum OctaveType: int
        {
            SubContra,
            Ordinary,
            C8
        };
        void InitPredefinedKeyboards(KeyboardType type)
        {
            switch(type)
            {
                // 3 + 7 × 12 + 1 = 88 keys, 52 of them white.
                case KeyboardType.Full88Keys:
                    AddOctave(OctaveType.SubContra);
                    Enumerable.Range(0, 7).ToList().ForEach(i => AddOctave(OctaveType.Ordinary));
                    AddOctave(OctaveType.C8);
                    break;
                // 3 + 5 × 12 + 1 = 64 keys.
                case KeyboardType.Middle64Keys:
                    AddOctave(OctaveType.SubContra);
                    Enumerable.Range(0, 5).ToList().ForEach(i => AddOctave(OctaveType.Ordinary));
                    AddOctave(OctaveType.C8);
                    break;
            }
        }

        public ObservableCollection<PianoKey> Keys { get => keys; }

        /// <summary>
        /// The next id is one past the last key's id, or 0 for an empty keyboard, so ids rise in
        /// collection order while keys are only appended.
        /// </summary>
        public int FreeID { get => keys.Count == 0 ? 0 : keys.Last().Id + 1; }

        /// <summary>
        /// Builds the bracketed hue text that SaveSynesthesia writes. White keys are grouped so
        /// each group starts at a C, and each value is the hue scaled from 0..360 to 0..MaxValue
        /// and truncated, or -1 when the key still has its default color. The 88-key layout gives
        /// nine groups: A,B, then seven C-to-B groups, then the lone top C. Example: hue 180 with
        /// MaxValue 100 writes 50.
        /// </summary>
        public string GetWhiteKeysColors(int MaxValue=360)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("[");
            var whites = Keys.Where(k => k.Type == PianoKeyboard.PianoKey.PianoKeyType.white);
            StringBuilder line = new StringBuilder();
            foreach (var wh in whites)
            {
                // A C closes the group collected so far; if the first white key were a C, this
                // would emit an empty [].
                if(wh.Note == PianoKeyboard.PianoKey.PianoNote.C)
                {
                    builder.AppendLine("[" + line.ToString() + "],");
                    line.Clear();
                }
                // Every value, including the last in a group, is followed by a comma, and
                // OpenSynesthesia trims these.
                line.Append((wh.Color == wh.DefaultColor ? -1 : (int)((wh.Color.GetHue() / 360.0) * MaxValue))+",");
            }
            // Flushes the group after the last C, which the loop never closes.
            if(line.Length > 0)
            {
                builder.AppendLine("[" + line.ToString() + "],");
                line.Clear();
            }
            builder.AppendLine("]");
            return builder.ToString();
        }

        public void ResetAll()
        {
            // Cancelling the confirmation leaves every color as it is.
            if (MessageBox.Show("Reset all keys to their default color?", "Confirm", MessageBoxButtons.OKCancel)==DialogResult.OK)
            {
                this.Keys.ToList().ForEach(k => k.ResetColor());
            }
        }
        /// <summary>
        /// Reads a file in the GetWhiteKeysColors format and recolors white keys in order, ignoring
        /// group boundaries. The n-th number goes to the n-th white key from the left, and numbers
        /// beyond the last white key are dropped. Any parse failure shows one message, and keys
        /// colored before the failure keep their new colors.
        /// </summary>
        public void OpenSynesthesia()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Text|*.txt";
            dialog.CheckFileExists = true;
            if(dialog.ShowDialog() == DialogResult.OK)
            {
                // Defaults to 360 when the file has no MaxValue line, so plain 0..360 hues load
                // unchanged.
                int MaxValue = 360;
                try
                {
                    StringBuilder colors = new StringBuilder();

                    using (FileStream stream = new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            while (!reader.EndOfStream)
                            {
                                var line = reader.ReadLine();
                                // Empty lines and lines starting with '#' are skipped.
                                if (line.Length > 0 && line[0] != '#')
                                {
                                    // A line starting with a letter is read as Name=Value once
                                    // whitespace is removed. Only MaxValue is accepted, any other
                                    // name throws and aborts the load, and a letter line without
                                    // '=' is ignored.
                                    if (Char.IsLetter(line[0]))
                                    {
                                        string prop = new String(line.Replace("\r", "").Replace("\n", "").Where(c => !Char.IsWhiteSpace(c)).ToArray());
                                        string[] pair = prop.Split(new string[] { "=" },
                                            StringSplitOptions.RemoveEmptyEntries);
                                        if(pair.Length>1)
                                        {
                                            switch(pair[0].ToLower())
                                            {
                                                case "maxvalue":
                                                    // A negative or non-numeric value makes ToUInt32
                                                    // throw, which lands in the catch below. Colors are
                                                    // converted only after the whole file is read, so a
                                                    // MaxValue line counts wherever it appears, and the
                                                    // last one wins.
                                                    MaxValue = (int)Convert.ToUInt32(pair[1]);
                                                    break;
                                                default:
                                                    throw new Exception();
                                            }
                                        }
                                    }
                                    else
                                        colors.Append(line);
                                }
                            }
                        }
                    }
                    // Flattens everything into one string and strips the outermost brackets.
                    // Example: "[[-1,30,],[0,],]" becomes "-1,30,],[0,],", which the split below
                    // turns into "-1,30," and "0,],"; the trims on each piece then remove the
                    // leftover commas and brackets.
                    string colorString = new String(colors.ToString().Replace("\r", "").Replace("\n", "").Trim('[', ']').Where(c => !Char.IsWhiteSpace(c)).ToArray());
                    string[] lines = colorString.Split(new string[] { "],[" }, StringSplitOptions.RemoveEmptyEntries);
                    int i = 0;
                    var whites = Keys.Where(k => k.Type == PianoKeyboard.PianoKey.PianoKeyType.white).ToList();
                    foreach(var octave in lines)
                    {
                        string data = octave.Trim(',').Trim('[',']').Trim(',');
                        if (i >= whites.Count) break;
                        foreach (var keyColor in data.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (i>= whites.Count) break;
                            // Rescales from 0..MaxValue back to 0..360 and truncates: with
                            // MaxValue 100, a value of 50 gives hue 180. Any negative number
                            // restores the key's default color.
                            int val = (Convert.ToInt32(keyColor) >= 0 ? (int)((Convert.ToInt32(keyColor)/(double)MaxValue)*360.0) : -1);
                            whites[i].Color = val>=0 ?  new HslColor(val, 1.0, 0.5).ToRgbColor() : whites[i].DefaultColor;
                            i++;
                        }
                    }
                }
                catch
                {
                    MessageBox.Show("Error occured while file parsing");
                }
                
            }
        }
        /// <summary>
        /// Writes two '#' comment lines, a MaxValue line and the GetWhiteKeysColors output,
        /// replacing any existing file.
        /// </summary>
        public void SaveSynesthesia()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Text|*.txt";
            dialog.CheckPathExists = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("#Sound-color synesthesia");
                builder.AppendLine("#See below Hue values for white keys starting from the lowest octave to the highest (1-9).");
                string newMaxStr = Microsoft.VisualBasic.Interaction.InputBox("Let's rescale hue values of notes.\r\nEnter desired MAX integer value for hue:", "Saving properties", "360",-1,-1);
                int newMax = 360;
                uint newMaxUInt = (uint)newMax;
                try
                {
                    // Any entry that is not an unsigned integer throws here and leaves 360 in
                    // place; this includes the empty string InputBox returns on cancel.
                    newMaxUInt = Convert.ToUInt32(newMaxStr);
                }
                catch { }
                finally
                {
                    newMax = (int)newMaxUInt;
                }
                builder.AppendLine(String.Format("MaxValue={0}", newMax));
                builder.Append(GetWhiteKeysColors(newMax));
                using (FileStream stream = new FileStream(dialog.FileName, FileMode.Create))
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        writer.Write(builder.ToString());
                    }
                }
            }
        }

        void initPanel()
        {
            // Must run before InitPredefinedKeyboards so that each key added there triggers
            // reparenting and layout.
            this.DoubleBuffered = true;
            this.Resize += PianoKeyboard_Resize;
            keys.CollectionChanged += Keys_CollectionChanged;
        }

        /// <summary>
        /// Lets a clicked key clear every other selection, so a left click leaves at most the
        /// clicked key selected.
        /// </summary>
        void UnselectAllKeys()
        {
            foreach(var k in keys)
            {
                k.Selected = false;
            }
        }

        /// <summary>
        /// Splits the client width evenly among white keys and places each key by how many white
        /// keys precede it. The split uses integer division, so leftover pixels stay empty at the
        /// right. A black key starts half a white width before the boundary after those whites, and
        /// is 0.9 white wide and 0.75 tall. With 20-pixel whites, a black after one white spans x
        /// 10 to 28 across the boundary at 20.
        /// </summary>
        void Drawkeys()
        {
            Rectangle client = this.ClientRectangle;
            int whitesCount = keys.Where(k => k.Type == PianoKey.PianoKeyType.white).Count();
            // Guards against dividing by zero on a keyboard with no white keys.
            int whiteWidth = client.Width / (whitesCount == 0 ? 1 : whitesCount);
            for (int i=0; i<keys.Count;i++)
            {
                int whiteCounter = keys.Take(i).Where(k => k.Type == PianoKey.PianoKeyType.white).Count();
                if (keys[i].Type == PianoKey.PianoKeyType.white)
                {
                    keys[i].Location = new Point(whiteCounter * whiteWidth, 0);
                    keys[i].Size = new Size(whiteWidth, client.Height);
                    // Whites go to the back and blacks to the front, so blacks paint over the
                    // whites they overlap.
                    keys[i].SendToBack();
                }
                else if (keys[i].Type == PianoKey.PianoKeyType.black)
                {
                    keys[i].Location = new Point((int)((whiteCounter - 0.5) * whiteWidth), 0);
                    keys[i].Size = new Size((int)(0.9 * whiteWidth), (int)(0.75 * client.Height));
                    keys[i].BringToFront();
                }
                
            }
        }

        public void AddOctave(OctaveType type)
        {
            switch(type)
            {
                case OctaveType.SubContra:
                    AddWhiteKey(PianoKey.PianoNote.A);
                    AddBlackKey();
                    AddWhiteKey(PianoKey.PianoNote.B);
                    break;
                case OctaveType.Ordinary:
                    AddWhiteKey(PianoKey.PianoNote.C);
                    AddBlackKey();
                    AddWhiteKey(PianoKey.PianoNote.D);
                    AddBlackKey();
                    AddWhiteKey(PianoKey.PianoNote.E);
                    AddWhiteKey(PianoKey.PianoNote.F);
                    AddBlackKey();
                    AddWhiteKey(PianoKey.PianoNote.G);
                    AddBlackKey();
                    AddWhiteKey(PianoKey.PianoNote.A);
                    AddBlackKey();
                    AddWhiteKey(PianoKey.PianoNote.B);
                    break;
                case OctaveType.C8:
                    AddWhiteKey(PianoKey.PianoNote.C);
                    break;
            }
        }
        public void AddWhiteKey(PianoKey.PianoNote note = PianoKey.PianoNote.C)
        {
            // FreeID is read before Add, so the new key takes the next id.
            keys.Add(new PianoKey(FreeID, Color.White, PianoKey.PianoKeyType.white, note));
        }

        public void AddBlackKey()
        {
            // The two-argument constructor infers the black type from the color and leaves the
            // note at its default, C.
            keys.Add(new PianoKey(FreeID, Color.Black));
        }

        public PianoKeyboard(KeyboardType type)
        {
            InitializeComponent();
            initPanel();
            InitPredefinedKeyboards(type);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        private void Keys_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Setting Parent adds each key to this panel's controls. The handler runs once per
            // added key, so building 88 keys lays them out 88 times.
            keys.ToList().ForEach(k => k.Parent = this);
            if(keys.Count!=0)
            for(int i=1;i<keys.Count; i++)
            {
                // A black key directly after another black key is retyped as white but keeps its
                // black color, so layout never places two blacks side by side.
                if(keys[i].Type==PianoKey.PianoKeyType.black && keys[i-1].Type == PianoKey.PianoKeyType.black)
                {
                    keys[i].Type = PianoKey.PianoKeyType.white;
                }
            }
            Drawkeys();
        }

        private void PianoKeyboard_Resize(object sender, EventArgs e)
        {
            Drawkeys();
        }
    }

    public partial class PianoKeyboard
    {
        /// <summary>
        /// One clickable key, drawn as a colored, bordered panel. Its default color is fixed at
        /// construction and marks the key as uncolored: saving and hue entry treat a key whose
        /// color equals it as having no hue.
        /// </summary>
        public class PianoKey : Panel
        {
            private bool selected = false;
            private int id;
            private Color defaultColor;
            private Color color;

            public enum PianoKeyType { white, black, other };
            private PianoKeyType type = PianoKeyType.white;
            public enum PianoNote { C,D,E,F,G,A,B};
            private PianoNote note;
            public PianoNote Note { get => note; set => note = value; }
            public PianoKeyType Type { get => type; set => type = value; }

            /// <summary>
            /// Both setters invalidate so the key repaints with its new color or border.
            /// </summary>
            public Color Color { get => color; set { color = value; this.Invalidate(); } }
            public int Id { get => id; }
            public bool Selected { get => selected; set { selected = value; this.Invalidate(); } }
            public Color DefaultColor { get => defaultColor; }

            private ContextMenuStrip contextMenu = new ContextMenuStrip();

            public PianoKey(int id, Color color)
            {
                this.id = id;
                this.color = color;
                this.defaultColor = color;
                this.DoubleBuffered = true;
                this.MouseClick += PianoKey_MouseClick;

                // Type follows the color, white or black; any other color leaves the field's
                // initial white.
                if (color == Color.White)
                    this.Type = PianoKeyType.white;
                else if (color == Color.Black)
                    this.type = PianoKeyType.black;
                this.SetStyle(ControlStyles.ResizeRedraw, true);
            }

            public void ResetColor()
            {
                this.Color = this.defaultColor;
            }
            /// <summary>
            /// Left click toggles this key while clearing all others. On selection, a colored key
            /// moves the form's slider to its hue, and an uncolored key takes the slider's current
            /// hue. Right click rebuilds the context menu each time and opens it at the cursor,
            /// routing the file and reset actions to the parent keyboard.
            /// </summary>
            private void PianoKey_MouseClick(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    bool current = this.Selected;
                    (this.Parent as PianoKeyboard).UnselectAllKeys();
                    this.Selected = !current;
                    if(this.Selected)
                    {
                        // Assumes the keyboard sits directly on a Form1.
                        var form = (this.Parent.Parent as Form1);
                        if (this.Color != this.DefaultColor)
                        {
                            form.HueColorSlider.Value=this.Color.GetHue();
                        }
                        else this.Color = new HslColor(form.HueColorSlider.Value, 1.0, 0.5);
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    contextMenu.Items.Clear();
                    contextMenu.Items.Add(new ToolStripMenuItem("Reset color", null, (s, ev) => ResetColor()));
                    contextMenu.Items.Add(new ToolStripMenuItem("Enter hue value...", null, (s, ev) => GetValueFromUser()));
                    contextMenu.Items.Add(new ToolStripMenuItem("Save Synesthesia...", null, (s, ev) => (this.Parent as PianoKeyboard).SaveSynesthesia()));
                    contextMenu.Items.Add(new ToolStripMenuItem("Import Synesthesia...", null, (s, ev) => (this.Parent as PianoKeyboard).OpenSynesthesia()));
                    contextMenu.Items.Add(new ToolStripMenuItem("Reset all keys...", null, (s, ev) => (this.Parent as PianoKeyboard).ResetAll()));
                    contextMenu.Show(Cursor.Position);
                }
            }

            /// <summary>
            /// Prompts with the current hue, or -1 for the default color. An unparsable or
            /// cancelled entry leaves n equal to the current hue and changes nothing. A
            /// non-negative number sets that hue at full saturation and half lightness, and a
            /// negative one resets the key to its default color.
            /// </summary>
            void GetValueFromUser()
            {
                int currentHue = (Color == DefaultColor ? -1 :(int)Color.GetHue());
                string val = Microsoft.VisualBasic.Interaction.InputBox("Enter a new integer value for hue (0-360):", "Note's color properties", Convert.ToString(currentHue), -1, -1);
                int n = currentHue;
                try
                {
                    n = Convert.ToInt32(val);
                }
                catch
                { }
                finally
                {
                    if (n != currentHue)
                    {
                        if (n >= 0)
                        {
                            Color = new HslColor(n, 1.0, 0.5);
                        }
                        else ResetColor();
                    }
                }
            }

            /// <summary>
            /// Sets type and note explicitly after the chained constructor, overriding the type it
            /// inferred from the color.
            /// </summary>
            public PianoKey(int id, Color color,PianoKeyType type,PianoNote note ) : this(id,color)
            {
                this.type = type;
                this.note = note;
            }

            /// <summary>
            /// Draws a 2-pixel black border, or a 3-pixel lime one when selected, then fills the
            /// area inset by 2 pixels with the key's color.
            /// </summary>
            protected override void OnPaint(PaintEventArgs pe)
            {
                Graphics g = pe.Graphics;
                using (var brush = new SolidBrush(color))
                {
                    using (Pen pen = new Pen(this.Selected ? Color.Lime : Color.Black, this.Selected ? 3 : 2))
                    {
                        g.DrawRectangle(pen, this.ClientRectangle);
                        var innerRect = this.ClientRectangle;
                        innerRect.Inflate(-2, -2);
                        g.FillRectangle(brush, innerRect);
                    }
                }
            }
        }
    }
}
