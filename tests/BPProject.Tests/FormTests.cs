/*
 * Drives the program end to end through MyForm. Run fills the form's private controls by
 * reflection and clicks the start button, and the tests then check the written WAV file together
 * with the MyForm.path, pathLen and matrix statics that a successful run leaves, plus the pictures
 * the form paints. Error codes are checked by calling Module1.logic directly. Each Wav.Song beat
 * is 4000 samples, so 4 frames a beat gives 1000-sample frames.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BPProject;
using Xunit;

public unsafe class FormTests
{
    /// <summary>
    /// GetField returns null for a wrong name, so a misspelt field fails with a null dereference.
    /// </summary>
    static T Field<T>(MyForm form, string name)
    {
        return (T)typeof(MyForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    /// <summary>
    /// Fills the form as a user would and presses "Start program": a song of 8 beats (4 seconds) at
    /// 120 BPM, 4 frames per beat unless given and 4 filters.
    /// </summary>
    static MyForm Run(string output, int seconds, bool lengthen, int framesPerBeat = 4)
    {
        var form = new MyForm();
        form.Show();
        form.Controls.Find("input", true)[0].Text = Wav.Song("song", 8);
        form.Controls.Find("output", true)[0].Text = output;
        Field<NumericUpDown>(form, "bpm").Value = 120;
        Field<NumericUpDown>(form, "numOfFilter").Value = 4;
        Field<NumericUpDown>(form, "numOfFramesPerBeat").Value = framesPerBeat;
        Field<NumericUpDown>(form, "second").Value = seconds;
        // Checking method2 selects lengthening. The tests read the results as soon as PerformClick
        // returns.
        Field<RadioButton>(form, "method2").Checked = lengthen;
        Field<Button>(form, "doneB").PerformClick();
        return form;
    }

    /// <summary>
    /// Reads the output back with Module1's reader and checks its length against the finish time,
    /// within one beat (4000 samples), then that every jump in path goes the given way.
    /// </summary>
    static void AssertRetargeted(MyForm form, string output, int seconds, int direction)
    {
        WaveFile* sound = Module1.ConstructWaveFile((WaveFile*)Module1.newArray((uint)sizeof(WaveFile)));
        *(_iobuf**)sound = Module1.fopen(output, "rb");
        Module1.PrepareToRead(sound);
        Assert.Equal(8000, *(int*)((nint)sound + 28));
        // Offset 60 holds the sample count. Shortening to 2 seconds must give 12000 to 20000
        // samples, and lengthening to 12 seconds 92000 to 100000.
        Assert.InRange(*(int*)((nint)sound + 60), seconds * 8000 - 4000, seconds * 8000 + 4000);
        Module1.CloseFiles(sound);
        Module1.deleteArray(sound);

        // Consecutive entries that are not successive frames mark a jump. Each jump must go the
        // given way (1 forward, -1 back), and there must be at least one.
        int jumps = 0;
        for (int i = 0; i + 1 < MyForm.pathLen; i++)
        {
            if (MyForm.path[i + 1] != MyForm.path[i] + 1)
            {
                Assert.Equal(direction, Math.Sign(MyForm.path[i + 1] - MyForm.path[i]));
                jumps++;
            }
        }
        Assert.NotEqual(0, jumps);
        Assert.True(Field<Button>(form, "showDiff").Enabled);
        Assert.True(Field<Button>(form, "showMatrix").Enabled);
        Assert.True(Field<Button>(form, "saveB").Enabled);
    }

    [Fact]
    public void LogicReturnsTheErrorCodesThatTheFormShows()
    {
        string song = Wav.Song("song", 8);
        string output = Path.Combine(Path.GetTempPath(), "bpproject-error.wav");
        string missing = Path.Combine(Path.GetTempPath(), "bpproject-missing", "x.wav");
        // The missing directory makes fopen fail: as input this gives 1, and as output it gives 4.
        Assert.Equal(1, Module1.logic(0, 2, 4, 120, 4, missing, output, false));
        // Four seconds is the whole 32000-sample song and 0 seconds is no target, so shortening
        // returns 2 for both. Lengthening to 4 seconds returns 3.
        Assert.Equal(2, Module1.logic(0, 4, 4, 120, 4, song, output, false));
        Assert.Equal(2, Module1.logic(0, 0, 4, 120, 4, song, output, false));
        Assert.Equal(3, Module1.logic(0, 4, 4, 120, 4, song, output, true));
        Assert.Equal(4, Module1.logic(0, 2, 4, 120, 4, song, missing, false));
        Assert.Equal(5, Module1.logic(0, 2, 4, 120, 4, Wav.Write("empty", 8000, 1, 16, new int[0]), output, false));
        // A one-beat song has 4000 samples, so lengthening it to 1 second passes the length
        // checks, but having fewer than two whole beats gives 6.
        Assert.Equal(6, Module1.logic(0, 1, 4, 120, 4, Wav.Song("beat", 1), output, true));
    }

    [Fact]
    public void ShortenSkipsBeatsForward()
    {
        string output = Path.Combine(Path.GetTempPath(), "bpproject-short.wav");
        // Shortening 4 seconds to 2 skips round(16000 / 4000) = 4 beats, leaving 32 - 16 = 16
        // frames of path.
        using (MyForm form = Run(output, 2, false))
        {
            AssertRetargeted(form, output, 2, 1);
        }
    }

    [Fact]
    public void LengthenRepeatsBeatsBack()
    {
        string output = Path.Combine(Path.GetTempPath(), "bpproject-long.wav");
        using (MyForm form = Run(output, 12, true))
        {
            AssertRetargeted(form, output, 12, -1);
        }
    }

    [Fact]
    public void AFailedRunAfterASuccessfulOneShowsItsErrorAndTheWindowStillAnswers()
    {
        string output = Path.Combine(Path.GetTempPath(), "bpproject-failed.wav");
        string shown = null;
        Exception failure = null;
        // The run has a thread of its own, so a window that stops answering fails the test.
        var thread = new Thread(() =>
        {
            // A failed assert on this thread is caught and reported through failure, since an
            // exception escaping the thread would not fail the test.
            try
            {
                using (MyForm form = Run(output, 2, false))
                {
                    // The second click reads a file that does not exist, so the run fails and a
                    // window titled Error is expected.
                    form.Controls.Find("input", true)[0].Text = Path.Combine(Path.GetTempPath(), "bpproject-missing.wav");
                    // While PerformClick waits on the error box, the timer polls every 100 ms,
                    // finds the box, records its title and closes it.
                    var timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += (sender, e) =>
                    {
                        foreach (Form box in Application.OpenForms)
                        {
                            if (box.Text == "Error")
                            {
                                // The picture box repaints while the error box is open.
                                Field<PictureBox>(form, "pictureBox").Refresh();
                                shown = box.Text;
                                timer.Stop();
                                box.Close();
                                break;
                            }
                        }
                    };
                    timer.Start();
                    Field<Button>(form, "doneB").PerformClick();
                    timer.Dispose();
                    Assert.False(Field<Button>(form, "showDiff").Enabled);
                }
            }
            catch (Exception e)
            {
                failure = e;
            }
        });
        // A background thread cannot keep the test process alive if it hangs, and Join's 60-second
        // limit turns a hang into a failed assert.
        thread.IsBackground = true;
        thread.Start();
        Assert.True(thread.Join(60000), "The window stopped answering after the failed run.");
        Assert.Null(failure);
        Assert.Equal("Error", shown);
    }

    [Fact]
    public void ThePathImageReadsNothingPastTheEndOfThePath()
    {
        string output = Path.Combine(Path.GetTempPath(), "bpproject-steps.wav");
        // 64 frames a beat lengthened to 12 seconds: 1536 frames of path, drawn two to a pixel.
        using (MyForm form = Run(output, 12, true, 64))
        {
            // At 62.5 samples a frame the song has 512 frames, and the 16 repeated beats add 16 ×
            // 64 = 1024.
            Assert.Equal(1536, MyForm.pathLen);
            // The same length of path with no jump, and past its end a frame that would be one.
            int* path = (int*)Module1.newArray((uint)((MyForm.pathLen + 1) * sizeof(int)));
            for (int i = 0; i <= MyForm.pathLen; i++)
            {
                path[i] = i % MyForm.pathLen;
            }
            // The form's path is freed and replaced, so the repaint below reads the new array.
            Module1.deleteArray(MyForm.path);
            MyForm.path = path;
            Bitmap image = Field<Bitmap>(form, "imageDiff");
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.Transparent);
            }
            Field<PictureBox>(form, "pictureBox").Refresh();
            int jumps = 0;
            // The only step that is not +1 goes from entry pathLen - 1 to entry pathLen, so any
            // LightGreen pixel would mean that entry was read.
            for (int x = 0; x < 1500; x++)
            {
                for (int y = 0; y < 1500; y++)
                {
                    if (image.GetPixel(x, y).ToArgb() == Color.LightGreen.ToArgb())
                    {
                        jumps++;
                    }
                }
            }
            Assert.Equal(0, jumps);
        }
    }

    [Fact]
    public void SimilarityMatrixIsPaintedInTheScaleColours()
    {
        string output = Path.Combine(Path.GetTempPath(), "bpproject-matrix.wav");
        using (MyForm form = Run(output, 2, false))
        {
            // 32 frames: paintAxisForMatrix zooms each cell to k = 47 pixels, from (55, 135).
            Bitmap image = Field<Bitmap>(form, "imageMatrix");
            MethodInfo getColor = typeof(MyForm).GetMethod("getColor", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var cell in new[] { (3, 3), (3, 9) })
            {
                Pen expected = (Pen)getColor.Invoke(form, new object[] { MyForm.matrix[cell.Item1][cell.Item2] });
                // Pixels are sampled 20 in from the cell corner, with the column from the second
                // index; for example, (3, 9) is read at x = 55 + 423 + 20 = 498, y = 135 + 141 +
                // 20 = 296.
                Assert.Equal(expected.Color.ToArgb(), image.GetPixel(55 + cell.Item2 * 47 + 20, 135 + cell.Item1 * 47 + 20).ToArgb());
            }
            // Cell (3, 3) compares a frame with itself, a distance of 0, which must paint
            // DarkBlue.
            Assert.Equal(Color.DarkBlue.ToArgb(), image.GetPixel(55 + 3 * 47 + 20, 135 + 3 * 47 + 20).ToArgb());
        }
    }
}
