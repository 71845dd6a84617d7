/*
 * Opens the application's main window and drives it as a user would, by clicking its menu items,
 * while a timer answers the modal dialogs those clicks open. Input files come from Write as CSV
 * text or NPOI workbooks. Results are checked by reading the window's private fields through
 * reflection and by reading saved files back. Each test gets a new window and its own directory,
 * and Dispose removes both. Parallel runs are turned off because Click looks at the process-wide
 * Application.OpenForms to find the dialog it must answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using VennPlex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the real window through its own menu items, answering its dialogs.</summary>
public class FormTests : IDisposable
{
    /// <summary>
    /// Each row holds a name and a number for each of two lists; the tests below expect it to fill
    /// slots 0, 5, 7 and 8.
    /// </summary>
    private const string TwoLists = "a,1,a,-1\nb,-2,b,-1\nc,1,d,-3\n";
    private readonly Form1 form = new Form1();
    /// <summary>
    /// A random name under the base directory keeps each test's files apart.
    /// </summary>
    private readonly string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetRandomFileName());

    public FormTests()
    {
        Directory.CreateDirectory(dir);
        foreach (string name in new[] { "openFileDialog1", "saveFileDialog1" })
            ((FileDialog)Field(name)).InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
        // Showing the window adds it to Application.OpenForms, where Click's timer must tell it
        // apart from any dialog.
        form.Show();
    }

    public void Dispose()
    {
        form.Dispose();
        // Recursive delete also removes every file that Write and the save tests created.
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// GetField returns null for an unknown name, so a mistyped field name fails here with
    /// NullReferenceException.
    /// </summary>
    private object Field(string name) =>
        typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

    /// <summary>
    /// Parents come before their children, and nested containers are searched too, so a dialog's
    /// controls are found at any depth.
    /// </summary>
    private static IEnumerable<Control> All(Control parent) =>
        parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    /// <summary>
    /// Clicks a menu item and answers its dialogs in turn: a file dialog takes the next path (null
    /// cancels it), the region prompt the next text; message boxes are closed. Returns their texts.
    /// </summary>
    private List<string> Click(string item, params string[] answers)
    {
        var messages = new List<string>();
        var queue = new Queue<string>(answers);
        var handled = new HashSet<Form>();
        // A Windows Forms timer ticks on the UI thread while the modal dialog runs its own message
        // loop, so it can answer while PerformClick is still blocked.
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            // The newest open form is taken as the dialog, and the handled set stops a dialog that
            // stays open over several ticks from being answered twice.
            Form dialog = Application.OpenForms[Application.OpenForms.Count - 1];
            if (dialog == form || !handled.Add(dialog)) return;
            var controls = All(dialog).ToList();
            Func<string, Button> button = text => controls.OfType<Button>().First(b => b.Text == text);
            if (dialog.GetType().Name == "MessageBoxForm")
            {
                // The message text is read from the message box's private field instead of from
                // its controls.
                messages.Add((string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog));
                dialog.Close();
            }
            else if (dialog.Text == "User Prompt")
            {
                // Each prompt uses up one answer, and Dequeue throws if no answers remain.
                controls.OfType<TextBox>().First().Text = queue.Dequeue();
                button("OK").PerformClick();
            }
            else if (queue.Peek() == null)
            {
                queue.Dequeue();
                button("Cancel").PerformClick();
            }
            else
            {
                Label label = controls.OfType<Label>().First(l => l.Text == "File name:");
                // The file name box is taken to be the combo box whose top is closest to the "File
                // name:" label.
                controls.OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - label.Top)).First().Text = queue.Dequeue();
                button(dialog.Text == "Open" ? "Open" : "Save").PerformClick();
            }
        };
        timer.Start();
        ((ToolStripMenuItem)Field(item)).PerformClick();
        // PerformClick returns only after the handler and all its dialogs have finished, so every
        // answer has been used by this point.
        timer.Stop();
        return messages;
    }

    /// <summary>Writes the rows as a CSV file, or as the cells of a workbook when the name ends in .xls.</summary>
    private string Write(string name, string rows)
    {
        string path = Path.Combine(dir, name);
        // Any name not ending in .xls is written as raw text, so bad.txt stays plain text.
        if (!name.EndsWith(".xls")) File.WriteAllText(path, rows);
        else
        {
            var book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet();
            // Trimming the final newline avoids an empty last row. Every cell is stored as a
            // string, so "1" is text and not a number, and an empty piece becomes a string cell
            // holding "".
            string[] lines = rows.TrimEnd('\n').Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split(',');
                IRow row = sheet.CreateRow(i);
                for (int j = 0; j < cells.Length; j++) row.CreateCell(j).SetCellValue(cells[j]);
            }
            using (var fs = File.Create(path)) book.Write(fs);
        }
        return path;
    }

    private static ISheet Read(string path)
    {
        // Only the first sheet is returned, and the stream is closed once the workbook has been
        // read.
        using (var fs = File.OpenRead(path)) return new HSSFWorkbook(fs).GetSheetAt(0);
    }

    /// <summary>The loaded slots as "slot:gene+gene ..." after checking that the three copies agree.</summary>
    private string Slots()
    {
        var names = (ArrayList[])Field("resultNames");
        var num = (int[])Field("resultNum");
        var cpy = (int[])Field("resultCpy");
        // Slots 0 to 44 must agree across all three arrays, but the output lists any of slots 0 to
        // 47 that holds names. For example, "7:a" means slot 7 holds a.
        for (int i = 0; i < 45; i++) Assert.True(num[i] == names[i].Count && cpy[i] == names[i].Count, "slot " + i);
        return string.Join(" ", Enumerable.Range(0, 48).Where(i => names[i].Count > 0)
            .Select(i => i + ":" + string.Join("+", names[i].Cast<string>())));
    }

    /// <summary>
    /// Gives one slot's ids joined by spaces; in the cases below each id is itself a
    /// comma-separated string such as "0,1,1,-1".
    /// </summary>
    private string Ids(int slot) => string.Join(" ", ((ArrayList[])Field("resultIds"))[slot].Cast<string>());

    [Fact]
    public void StartShowsMenusAndPanel()
    {
        Assert.Equal(new[] { "File", "About", "Sequence", "Result" }, form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
        Assert.True(((SplitContainer)Field("splitContainer1")).Panel1.Visible);
    }

    /// <summary>
    /// Two, three and four lists. The name that appears on every list lands in slot 7, 20 or 43,
    /// which is the slot whose ids are checked.
    /// </summary>
    [Theory]
    [InlineData(TwoLists, "0:c 5:d 7:a 8:b", 7, "0,1,1,-1")]
    [InlineData("a,1,b,1,a,-1\nc,-1,c,-1,c,-1\n", "3:b 13:a 20:c", 20, "0,-1,1,-1,2,-1")]
    [InlineData("a,1,a,1,a,1,a,-1\nb,-1,,,,,b,-1\n,,c,2,,,,\n", "3:c 26:b 43:a", 43, "0,1,1,1,2,1,3,-1")]
    public void LoadCsvFilesGenesIntoSlots(string rows, string slots, int slot, string ids)
    {
        Assert.Empty(Click("loadFromcsvToolStripMenuItem", Write("in.csv", rows)));
        Assert.Equal(slots, Slots());
        Assert.Equal(ids, Ids(slot));
    }

    [Fact]
    public void LoadXlsMatchesLoadCsvAndCancelKeepsIt()
    {
        const string rows = "a,1,a,1,a,1,a,-1\nb,-1,,,,,b,-1\n,,c,2,,,,\n";
        Click("loadFromcsvToolStripMenuItem", Write("in.csv", rows));
        string slots = Slots(), ids = Ids(43);
        // Loading other data first makes sure the .xls load replaces what is there.
        Click("loadFromcsvToolStripMenuItem", Write("other.csv", TwoLists));
        Assert.Empty(Click("loadFromxlsToolStripMenuItem", Write("in.xls", rows)));
        Assert.Equal(slots, Slots());
        Assert.Equal(ids, Ids(43));
        // The cast passes a one-element array holding null, which cancels the dialog, rather than
        // a null array.
        Click("loadFromxlsToolStripMenuItem", (string)null);
        Assert.Equal(slots, Slots());
    }

    /// <summary>
    /// Rows of different lengths are reported as malformed, five lists or a .txt file as invalid
    /// input.
    /// </summary>
    [Theory]
    [InlineData("loadFromcsvToolStripMenuItem", "bad.csv", "a,1,b,1\nc,1,d,1,e,1\n", "CSV file malformed. Some data could be lost.")]
    [InlineData("loadFromxlsToolStripMenuItem", "bad.xls", "a,1,b,1\nc,1,d,1,e,1\n", "CSV file malformed. Some data could be lost.")]
    [InlineData("loadFromcsvToolStripMenuItem", "bad.csv", "a,1,b,1,c,1,d,1,e,1\n", "Input Error: Check validity of input file.")]
    [InlineData("loadFromxlsToolStripMenuItem", "bad.txt", "a,1,b,1\n", "Input Error: Check validity of input file.")]
    public void LoadShowsErrors(string item, string name, string rows, string message)
    {
        Assert.Equal(new[] { message }, Click(item, Write(name, rows)));
    }

    /// <summary>
    /// Each case gives a pixel inside a list's circle and its expected colour; in the "a,1,a,1"
    /// case the pixel is white.
    /// </summary>
    [Theory]
    [InlineData("a,1,b,1", "DrawTwoSets", 300, 700, 254, 254, 162)]
    [InlineData("a,1,a,1", "DrawTwoSets", 1700, 300, 255, 255, 255)]
    [InlineData("a,1,b,1,c,1", "DrawThreeSets", 672, 403, 254, 254, 162)]
    [InlineData("a,1,b,1,b,1", "DrawThreeSets", 672, 403, 254, 254, 162)]
    [InlineData("a,1,b,1,c,1,d,1", "DrawFourSets", 650, 1192, 162, 162, 254)]
    public void DrawShowsListColourInItsCircle(string rows, string method, int x, int y, int r, int g, int b)
    {
        Click("loadFromcsvToolStripMenuItem", Write("in.csv", rows));
        using (var bmp = new Bitmap(4350, 3625))
        {
            using (var graphics = Graphics.FromImage(bmp))
                typeof(Form1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { graphics });
            Color c = bmp.GetPixel(x, y);
            // The channel differences must add up to less than 9.
            Assert.True(Math.Abs(c.R - r) + Math.Abs(c.G - g) + Math.Abs(c.B - b) < 9, c.ToString());
        }
    }

    [Fact]
    public void SequenceThenResultRestoresCounts()
    {
        Click("loadFromcsvToolStripMenuItem", Write("in.csv", TwoLists));
        Click("sequenceToolStripMenuItem");
        // After Sequence, the first nine counts read 0 to 8 instead of the loaded counts.
        Assert.Equal(Enumerable.Range(0, 9), ((int[])Field("resultNum")).Take(9));
        Click("resultToolStripMenuItem");
        Assert.Equal("0:c 5:d 7:a 8:b", Slots());
    }

    [Fact]
    public void SaveCsvWritesEachSlotDownItsColumn()
    {
        Click("loadFromcsvToolStripMenuItem", Write("in.csv", TwoLists));
        string path = Path.Combine(dir, "out.csv");
        Click("saveDataToolStripMenuItem", path);
        string[] lines = File.ReadAllLines(path);
        // The header has one column per region, each followed by a comma.
        Assert.Equal(string.Concat(Enumerable.Range(0, 9).Select(i => "region_" + i + ",")), lines[0]);
        // Row 1 puts c in column 0, d in 5, a in 7 and b in 8, the same slots the load produced.
        Assert.Equal("c,,,,,d,,a,b,", lines[1]);
    }

    [Fact]
    public void SaveXlsWritesEachSlotDownItsColumn()
    {
        Click("loadFromcsvToolStripMenuItem", Write("in.csv", TwoLists));
        string path = Path.Combine(dir, "out.xls");
        Click("saveAsxlsToolStripMenuItem", path);
        ISheet sheet = Read(path);
        Assert.Equal(Enumerable.Range(0, 9).Select(i => "region_" + i), sheet.GetRow(0).Cells.Select(c => c.StringCellValue));
        Assert.Equal(new[] { "c", "d", "a", "b" }, sheet.GetRow(1).Cells.Select(c => c.StringCellValue));
        // Only non-empty cells are written, so their column indexes show which region each gene
        // came from.
        Assert.Equal(new[] { 0, 5, 7, 8 }, sheet.GetRow(1).Cells.Select(c => c.ColumnIndex));
    }

    [Fact]
    public void SaveRegionWritesGenesAndPermsPerList()
    {
        Click("loadFromcsvToolStripMenuItem", Write("in.csv", "a,1,a,-1\nb,2,,\n"));
        string path = Path.Combine(dir, "region.xls");
        // The region number answers the prompt and the path answers the file dialog.
        Assert.Empty(Click("saveRegionToolStripMenuItem", "7", path));
        ISheet sheet = Read(path);
        Assert.Equal(new[] { "List 1", "List 2" }, sheet.GetRow(0).Cells.Select(c => c.StringCellValue));
        // The gene is followed by its number from each list, here 1 from list 1 and -1 from list
        // 2.
        Assert.Equal(new[] { "a", "1", "-1" }, sheet.GetRow(1).Cells.Select(c => c.StringCellValue));
        Assert.Null(sheet.GetRow(2));
    }

    [Theory]
    [InlineData("x", "Parse Error: Please enter an integer.")]
    [InlineData("9", "Input Error: Input is not a valid region number.")]
    public void SaveRegionRejectsBadRegion(string region, string message)
    {
        Click("loadFromcsvToolStripMenuItem", Write("in.csv", TwoLists));
        // "x" fails parsing, and 9 is rejected as a region number.
        Assert.Equal(new[] { message }, Click("saveRegionToolStripMenuItem", region));
    }

    [Fact]
    public void AboutShowsVersion()
    {
        Assert.Contains("Version", Click("aboutToolStripMenuItem").Single());
    }

    [Fact]
    public void ExitEndsTheMessageLoop()
    {
        int ticks = 0;
        var timer = new Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            // The first tick clicks Exit. If the message loop has not ended by the second tick,
            // that tick closes the form, so Run returns either way and the count shows which one
            // happened.
            if (ticks++ == 0) ((ToolStripMenuItem)Field("exitToolStripMenuItem")).PerformClick();
            else form.Close();
        };
        timer.Start();
        Application.Run(form);
        timer.Stop();
        Assert.Equal(1, ticks);
    }
}
