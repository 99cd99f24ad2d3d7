/*
 * Builds a fixed-size window where the user picks an input and output wav file, tempo, frames per
 * beat, filter count, method and a finish time, then passes them to logic and reports its result.
 * After a successful run, pathLen and heightForImage, internal static fields read once logic
 * returns, set the scale of two plots. The plots are drawn into the 1500 by 1500 bitmaps imageDiff
 * and imageMatrix by Paint handlers that read the static path and matrix buffers. The show buttons
 * swap which bitmap the picture box displays and record it in whichImage, which saveImage uses to
 * pick the bitmap it writes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using static BPProject.Module1;

namespace BPProject
{
	public unsafe partial class MyForm : Form
	{
		RadioButton method1;
		RadioButton method2;
		GroupBox groupBoxForMethod;
		GroupBox groupBoxForOut;
		GroupBox groupBoxForTime;
		GroupBox groupBoxForBeat;
		GroupBox groupBoxForFilter;
		GroupBox groupBoxForIn;
		Label labelForMin;
		Label labelForSec;
		Label labelForBPM;
		Label labelForFrames;
		Label labelForCompleted;
		Label labelForFilter;
		Button doneB;
		Button inputB;
		Button outputB;
		Button showDiff;
		Button showMatrix;
		Button saveB;
		NumericUpDown minutes;
		NumericUpDown second;
		NumericUpDown numOfFramesPerBeat;
		NumericUpDown bpm;
		NumericUpDown numOfFilter;
		TextBox input;
		TextBox output;
		TextBox save;
		SplitContainer splitContainer;
		PictureBox pictureBox;
		OpenFileDialog openFileDialog;
		SaveFileDialog saveFileDialog;
		System.ComponentModel.IContainer components;
		static ProgressBar progressBar;
		Bitmap imageDiff;
		Bitmap imageMatrix;
		/// <summary>
		/// Unmanaged buffers read after a successful run: path is indexed below pathLen, matrix as
		/// matrix[i][j] with i and j below heightForImage - 54. They are released at the start of
		/// the next run.
		/// </summary>
		internal static int* path = null;
		internal static double** matrix = null;
		/// <summary>
		/// Reset to 55 by setValues, then widened by the larger of pathLen and heightForImage - 54.
		/// The frames plot uses it to choose its scale.
		/// </summary>
		int widthForImage;
		/// <summary>
		/// 1 when imageDiff is shown and 2 when imageMatrix is shown. Until a run succeeds or a
		/// show button is pressed it is 0, and saveImage then writes no bitmap.
		/// </summary>
		int whichImage;
		/// <summary>
		/// Starts each run at 54, so heightForImage - 54 is the frame count the painters use.
		/// </summary>
		internal static int heightForImage;
		internal static int pathLen;
		bool isEndFrames;
		bool isEndMatrix;
		public MyForm()
		{
			InitializeComponent();
		}

		void disposeComponents()
		{
			if (components != null)
				components.Dispose();
		}

		/// <summary>
		/// The components container is disposed only on an explicit Dispose. The finally still
		/// disposes the base form if that call throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					disposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		/// <summary>
		/// progressBar is static but assigned only here, so setValueForBar works only once a form
		/// has been built.
		/// </summary>
		void InitializeComponent()
		{
			// 
			// method1
			// 
			this.method1 = new RadioButton();
			this.method1.AutoSize = true;
			this.method1.Checked = true;
			this.method1.Location = new System.Drawing.Point(40, 19);
			this.method1.Size = new System.Drawing.Size(62, 17);
			this.method1.TabIndex = 8;
			this.method1.Text = "Shorten";
			// 
			// method2
			// 
			this.method2 = new RadioButton();
			this.method2.AutoSize = true;
			this.method2.Location = new System.Drawing.Point(136, 19);
			this.method2.Size = new System.Drawing.Size(64, 17);
			this.method2.TabIndex = 9;
			this.method2.Text = "Lenthen";
			// 
			// inputB
			// 
			this.inputB = new Button();
			this.inputB.Location = new System.Drawing.Point(172, 17);
			this.inputB.Size = new System.Drawing.Size(75, 23);
			this.inputB.TabIndex = 2;
			this.inputB.Text = "Input";
			this.inputB.Click += new EventHandler(inputPathForSong);
			// 
			// outputB
			// 
			this.outputB = new Button();
			this.outputB.Location = new System.Drawing.Point(172, 17);
			this.outputB.Size = new System.Drawing.Size(75, 23);
			this.outputB.TabIndex = 6;
			this.outputB.Text = "Output";
			this.outputB.Click += new EventHandler(outputPathForSong);
			// 
			// showDiff
			// 
			this.showDiff = new Button();
			this.showDiff.Location = new System.Drawing.Point(50, 375);
			this.showDiff.Size = new System.Drawing.Size(160, 35);
			this.showDiff.Text = "Show difference between original and modified song";
			this.showDiff.Enabled = false;
			this.showDiff.Click += new EventHandler(showDiffImage);
			// 
			// showMatrix
			// 
			this.showMatrix = new Button();
			this.showMatrix.Location = new System.Drawing.Point(50, 415);
			this.showMatrix.Size = new System.Drawing.Size(160, 25);
			this.showMatrix.Text = "Show similarity matrix";
			this.showMatrix.Enabled = false;
			this.showMatrix.Click += new EventHandler(showMatrixImage);
			// 
			// saveB
			// 
			this.saveB = new Button();
			this.saveB.Location = new System.Drawing.Point(50, 445);
			this.saveB.Size = new System.Drawing.Size(160, 25);
			this.saveB.Text = "Save selected image";
			this.saveB.Enabled = false;
			this.saveB.Click += new EventHandler(saveImage);
			// 
			// doneB
			// 
			this.doneB = new Button();
			this.doneB.Location = new System.Drawing.Point(50, 485);
			this.doneB.Size = new System.Drawing.Size(160, 40);
			this.doneB.TabIndex = 13;
			this.doneB.Text = "Start program";
			this.doneB.Click += new EventHandler(startProgram);
			// 
			// input
			// 
			this.input = new TextBox();
			this.input.Location = new System.Drawing.Point(6, 20);
			this.input.Name = "input";
			this.input.Size = new System.Drawing.Size(160, 20);
			this.input.TabIndex = 1;
			// 
			// output
			// 
			this.output = new TextBox();
			this.output.Location = new System.Drawing.Point(6, 20);
			this.output.Name = "output";
			this.output.Size = new System.Drawing.Size(160, 20);
			this.output.TabIndex = 5;
			// 
			// save
			// 
			this.save = new TextBox();
			// 
			// labelForMin
			// 
			this.labelForMin = new Label();
			this.labelForMin.AutoSize = true;
			this.labelForMin.Location = new System.Drawing.Point(55, 20);
			this.labelForMin.Text = "Minutes:";
			// 
			// labelForSec
			// 
			this.labelForSec = new Label();
			this.labelForSec.AutoSize = true;
			this.labelForSec.Location = new System.Drawing.Point(55, 45);
			this.labelForSec.Text = "Seconds:";
			// 
			// labelForBPM
			// 
			this.labelForBPM = new Label();
			this.labelForBPM.AutoSize = true;
			this.labelForBPM.Location = new System.Drawing.Point(75, 50);
			this.labelForBPM.Text = "BPM:";
			// 
			// labelForFrames
			// 
			this.labelForFrames = new Label();
			this.labelForFrames.AutoSize = true;
			this.labelForFrames.Location = new System.Drawing.Point(20, 20);
			this.labelForFrames.Text = "Number of frames:";
			// 
			// labelForFilter
			// 
			this.labelForFilter = new Label();
			this.labelForFilter.AutoSize = true;
			this.labelForFilter.Location = new System.Drawing.Point(20, 20);
			this.labelForFilter.Text = "Number of filters:";
			// 
			// labelForCompleted
			// 
			this.labelForCompleted = new Label();
			this.labelForCompleted.AutoSize = true;
			this.labelForCompleted.Location = new System.Drawing.Point(10, 555);
			this.labelForCompleted.Text = "Completed:";
			// 
			// second
			// 
			this.second = new NumericUpDown();
			this.second.Location = new System.Drawing.Point(116, 45);
			this.second.Minimum = 0;
			this.second.Maximum = 59;
			this.second.Size = new System.Drawing.Size(85, 20);
			this.second.TabIndex = 12;
			// 
			// minutes
			// 
			this.minutes = new NumericUpDown();
			this.minutes.Location = new System.Drawing.Point(116, 20);
			this.minutes.Maximum = 10;
			this.minutes.Minimum = 0;
			this.minutes.Size = new System.Drawing.Size(85, 20);
			this.minutes.TabIndex = 11;
			// 
			// numOfFramesPerBeat
			// 
			this.numOfFramesPerBeat = new NumericUpDown();
			this.numOfFramesPerBeat.Increment = 2;
			this.numOfFramesPerBeat.Location = new System.Drawing.Point(120, 20);
			this.numOfFramesPerBeat.Maximum = 64;
			this.numOfFramesPerBeat.Minimum = 2;
			this.numOfFramesPerBeat.Size = new System.Drawing.Size(85, 20);
			this.numOfFramesPerBeat.TabIndex = 6;
			this.numOfFramesPerBeat.Value = 4;
			// 
			// numOfFilter
			// 
			this.numOfFilter = new NumericUpDown();
			this.numOfFilter.Location = new System.Drawing.Point(120, 20);
			this.numOfFilter.Maximum = 128;
			this.numOfFilter.Minimum = 1;
			this.numOfFilter.Size = new System.Drawing.Size(85, 20);
			this.numOfFilter.TabIndex = 7;
			this.numOfFilter.Value = 20;
			// 
			// bpm
			// 
			this.bpm = new NumericUpDown();
			this.bpm.Location = new System.Drawing.Point(125, 45);
			this.bpm.Maximum = 200;
			this.bpm.Minimum = 50;
			this.bpm.Size = new System.Drawing.Size(85, 20);
			this.bpm.TabIndex = 3;
			this.bpm.Value = 60;
			// 
			// pictureBox
			// 
			this.pictureBox = new PictureBox();
			this.pictureBox.Size = new System.Drawing.Size(800, 600);
			this.pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
			// 
			// progressBar
			// 
			progressBar = new ProgressBar();
			progressBar.Location = new System.Drawing.Point(75, 550);
			progressBar.Size = new System.Drawing.Size(160, 25);
			// 
			// images
			// 
			this.imageMatrix = new Bitmap(1500, 1500);
			this.imageDiff = new Bitmap(1500, 1500);
			// 
			// groupBoxForIn
			// 
			this.groupBoxForIn = new GroupBox();
			this.groupBoxForIn.Controls.Add(this.input);
			this.groupBoxForIn.Controls.Add(this.inputB);
			this.groupBoxForIn.Controls.Add(this.labelForBPM);
			this.groupBoxForIn.Controls.Add(this.bpm);
			this.groupBoxForIn.Location = new System.Drawing.Point(10, 15);
			this.groupBoxForIn.Size = new System.Drawing.Size(265, 75);
			this.groupBoxForIn.Text = "Input";
			// 
			// groupBoxForOut
			// 
			this.groupBoxForOut = new GroupBox();
			this.groupBoxForOut.Controls.Add(this.output);
			this.groupBoxForOut.Controls.Add(this.outputB);
			this.groupBoxForOut.Location = new System.Drawing.Point(10, 95);
			this.groupBoxForOut.Size = new System.Drawing.Size(265, 50);
			this.groupBoxForOut.Text = "Ouput";
			// 
			// groupBoxForBeat
			// 
			this.groupBoxForBeat = new GroupBox();
			this.groupBoxForBeat.Controls.Add(this.labelForFrames);
			this.groupBoxForBeat.Controls.Add(this.numOfFramesPerBeat);
			this.groupBoxForBeat.Location = new System.Drawing.Point(10, 150);
			this.groupBoxForBeat.Size = new System.Drawing.Size(265, 45);
			this.groupBoxForBeat.Text = "Number of frames per beat";
			// 
			// groupBoxForFilter
			// 
			this.groupBoxForFilter = new GroupBox();
			this.groupBoxForFilter.Controls.Add(this.labelForFilter);
			this.groupBoxForFilter.Controls.Add(this.numOfFilter);
			this.groupBoxForFilter.Location = new System.Drawing.Point(10, 200);
			this.groupBoxForFilter.Size = new System.Drawing.Size(265, 45);
			this.groupBoxForFilter.Text = "Number filterbank";
			// 
			// groupBoxForMethod
			// 
			this.groupBoxForMethod = new GroupBox();
			this.groupBoxForMethod.Controls.Add(this.method1);
			this.groupBoxForMethod.Controls.Add(this.method2);
			this.groupBoxForMethod.Location = new System.Drawing.Point(10, 250);
			this.groupBoxForMethod.Size = new System.Drawing.Size(265, 45);
			this.groupBoxForMethod.Text = "Method";
			// 
			// groupBoxForTime
			// 
			this.groupBoxForTime = new GroupBox();
			this.groupBoxForTime.Controls.Add(this.second);
			this.groupBoxForTime.Controls.Add(this.labelForSec);
			this.groupBoxForTime.Controls.Add(this.labelForMin);
			this.groupBoxForTime.Controls.Add(this.minutes);
			this.groupBoxForTime.Location = new System.Drawing.Point(10, 295);
			this.groupBoxForTime.Size = new System.Drawing.Size(265, 75);
			this.groupBoxForTime.Text = "Finish time";
			// 
			// splitContainer
			// 
			this.splitContainer = new SplitContainer();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.splitContainer.Location = new System.Drawing.Point(12, 12);
			this.splitContainer.Size = new System.Drawing.Size(1100, 650);
			this.splitContainer.SplitterDistance = 280;
			this.splitContainer.Panel1.Controls.Add(this.doneB);
			this.splitContainer.Panel1.Controls.Add(this.showDiff);
			this.splitContainer.Panel1.Controls.Add(this.showMatrix);
			this.splitContainer.Panel1.Controls.Add(this.saveB);
			this.splitContainer.Panel1.Controls.Add(progressBar);
			this.splitContainer.Panel1.Controls.Add(labelForCompleted);
			this.splitContainer.Panel1.Controls.Add(groupBoxForIn);
			this.splitContainer.Panel1.Controls.Add(groupBoxForBeat);
			this.splitContainer.Panel1.Controls.Add(groupBoxForTime);
			this.splitContainer.Panel1.Controls.Add(groupBoxForOut);
			this.splitContainer.Panel1.Controls.Add(groupBoxForMethod);
			this.splitContainer.Panel1.Controls.Add(groupBoxForFilter);
			this.splitContainer.Panel2.Controls.Add(pictureBox);
			// 
			// MyForm
			// 
			this.SuspendLayout();
			this.ClientSize = new System.Drawing.Size(1100, 650);
			this.Controls.Add(splitContainer);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(1100, 650);
			this.MinimumSize = new System.Drawing.Size(1100, 650);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Retargeting music";
			splitContainer.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Keeps the name only if it ends in .wav with at least one character before it. The check
		/// is case-sensitive. A cancelled dialog yields an empty FileName and leaves the box empty
		/// without an error.
		/// </summary>
		void inputPathForSong(object sender, EventArgs e)
		{
			openFileDialog = new OpenFileDialog();
			openFileDialog.ShowDialog();
			input.Text = openFileDialog.FileName;
			if (input.Text == "")
			{
				input.Text = "";
			}
			else if ((input.Text.Length < 5) || (input.Text.Substring(input.Text.Length - 4) != ".wav"))
			{
				OnDisplayErrorMessage("Your specified file isn't type wav");
				input.Text = "";
			}
		}

		/// <summary>
		/// Applies the same .wav rule as inputPathForSong, to the output name.
		/// </summary>
		void outputPathForSong(object sender, EventArgs e)
		{
			saveFileDialog = new SaveFileDialog();
			saveFileDialog.ShowDialog();
			output.Text = saveFileDialog.FileName;
			if (output.Text == "")
			{
				output.Text = "";
			}
			else if ((output.Text.Length < 5) || ((output.Text.Length > 4) && (output.Text.Substring(output.Text.Length - 4) != ".wav")))
			{
				OnDisplayErrorMessage("Your specified file isn't type wav");
				output.Text = "";
			}
		}

		void showDiffImage(object sender, EventArgs e)
		{
			pictureBox.Image = imageDiff;
			pictureBox.Refresh();
			// Records which bitmap is on screen, so saveImage writes that same bitmap.
			whichImage = 1;
		}

		void showMatrixImage(object sender, EventArgs e)
		{
			pictureBox.Image = imageMatrix;
			pictureBox.Refresh();
			whichImage = 2;
		}

		/// <summary>
		/// Only names longer than four characters that end in .bmp, .png or .jpg are accepted. Any
		/// other name shows an error and writes nothing.
		/// </summary>
		void saveImage(object sender, EventArgs e)
		{
			saveFileDialog = new SaveFileDialog();
			saveFileDialog.ShowDialog();
			save.Text = saveFileDialog.FileName;
			if (save.Text == "")
			{
				save.Text = "";
			}
			else
			{
				if (save.Text.Length > 4)
				{
					if ((save.Text.Substring(save.Text.Length - 4) == ".bmp") || (save.Text.Substring(save.Text.Length - 4) == ".png") || (save.Text.Substring(save.Text.Length - 4) == ".jpg"))
					{
						switch (whichImage)
						{
							case 1:
								imageDiff.Save(save.Text);
								break;
							case 2:
								imageMatrix.Save(save.Text);
								break;
							default:
								OnDisplayErrorMessage("Image isn't defined");
								break;
						}
						OnDisplayInfoMessage("Saved: " + save.Text);
					}
					else
					{
						OnDisplayErrorMessage("Cann't save image.\nPlease select the file extension .bmp, .png or .jpg for save");
					}
				}
				else
				{
					OnDisplayErrorMessage("Cann't save image.\nPlease select the file extension .bmp, .png or .jpg for save");
				}
			}
			// The box only carries the chosen name within this call and is emptied after every
			// attempt.
			save.Text = "";
		}

		void startProgram(object sender, EventArgs e)
		{
			setValueForBar(0);
			showDiff.Enabled = false;
			showMatrix.Enabled = false;
			saveB.Enabled = false;
			// The previous run's paint handlers come off before its state is reset, so a failed run
			// leaves nothing that draws from it, and a successful one adds each handler once.
			pictureBox.Paint -= new PaintEventHandler(paintAxisForMatrix);
			pictureBox.Paint -= new PaintEventHandler(paintAxisForFrames);
			// Frees the buffers from the previous run with deleteArray and nulls the fields, so a
			// second run never passes the same pointer to deleteArray twice.
			deleteArrays();
			setValues();
			// A nonzero result is an error code, which getStr turns into a message.
			int check = logic((int)minutes.Value, (int)second.Value, (int)numOfFramesPerBeat.Value, (int)bpm.Value, (int)numOfFilter.Value, input.Text, output.Text, method2.Checked);
			if (check != 0)
			{
				OnDisplayErrorMessage(getStr(check));
				setValueForBar(0);
			}
			else
			{
				// Widens the frames plot to the longer of the edited path and the original frame
				// count. For example, pathLen 1200 and heightForImage 854 (800 frames) give
				// widthForImage 55 + 1200 = 1255.
				if (heightForImage - 54 < pathLen)
				{
					widthForImage += pathLen;
				}
				else
				{
					widthForImage += heightForImage - 54;
				}
				// The handlers are attached before the refresh, so the next paint draws axes and
				// data into both bitmaps. They run in the order added, matrix first.
				pictureBox.Paint += new PaintEventHandler(paintAxisForMatrix);
				whichImage = 1;
				pictureBox.Paint += new PaintEventHandler(paintAxisForFrames);
				pictureBox.Refresh();
				pictureBox.Image = imageDiff;
				pictureBox.Refresh();
				setValueForBar(100);
				showDiff.Enabled = true;
				showMatrix.Enabled = true;
				saveB.Enabled = true;
			}
		}

		void deleteArrays()
		{
			if (path != null)
			{
				deleteArray(path);
				path = null;
			}
			if (matrix != null)
			{
				deleteArray(matrix);
				matrix = null;
			}
		}

		/// <summary>
		/// Every pixel of both bitmaps is cleared to transparent so nothing from an earlier run
		/// shows through. 55 and 54 are the left and bottom offsets the painters reserve for axes.
		/// </summary>
		void setValues()
		{
			widthForImage = 55;
			heightForImage = 54;
			for (int i = 0; i < 1500; i++)
			{
				for (int j = 0; j < 1500; j++)
				{
					imageDiff.SetPixel(i, j, Color.Transparent);
					imageMatrix.SetPixel(i, j, Color.Transparent);
				}
			}
		}

		/// <summary>
		/// Draws into imageDiff rather than onto the control, so the axes become part of the saved
		/// image. step is frames per pixel: it is 1 while both sizes fit in 1500; otherwise the
		/// width, checked last, wins. For example, widthForImage 3055 gives step 3 with flag set.
		/// </summary>
		void paintAxisForFrames(object sender, PaintEventArgs e)
		{
			int i;
			Graphics g = null;
			System.Drawing.StringFormat drawFormat = null;
			Font drawFont = null;
			g = Graphics.FromImage(imageDiff);
			drawFormat = new System.Drawing.StringFormat();
			int step = 1;
			bool flag = false;
			if (1500 < heightForImage)
			{
				step = (int)Math.Ceiling((heightForImage) / 1500.0);
				flag = false;
			}
			if (1500 < widthForImage)
			{
				step = (int)Math.Ceiling((widthForImage) / 1500.0);
				flag = true;
			}
			drawFont = new Font("Arial", 14);
			drawFormat.FormatFlags = StringFormatFlags.DirectionVertical;
			g.DrawString("Indices of frames", drawFont, Brushes.Black, new PointF(0, 750), drawFormat);
			drawFormat.FormatFlags = StringFormatFlags.DirectionRightToLeft;
			g.DrawString("Indices", drawFont, Brushes.Black, new PointF(750, 1476), drawFormat);
			drawFont.Dispose();
			drawFont = new Font("Arial", 10);
			g.DrawLine(Pens.Black, 55, 0, 55, 1456);
			g.DrawLine(Pens.Black, 45, 1446, 1500, 1446);
			g.DrawString("0", drawFont, Brushes.Black, new PointF(60, 1456), drawFormat);
			// Ticks fall every 50 pixels. Horizontal labels are multiplied by step, but vertical
			// labels are multiplied only when the height set step.
			for (i = 50; i < 1500; i += 50)
			{
				g.DrawLine(Pens.Black, i + 55, 1436, i + 55, 1456);
				g.DrawString(Convert.ToString(i * step), drawFont, Brushes.Black, new PointF(i + 60, 1456), drawFormat);
				// The tick at 1450 is left off the vertical axis, which spans only 1446 pixels.
				if (i < 1446)
				{
					g.DrawLine(Pens.Black, 45, 1451 - i, 65, 1451 - i);
					if (flag)
					{
						g.DrawString(Convert.ToString(i), drawFont, Brushes.Black, new PointF(50, 1446 - i), drawFormat);
					}
					else
					{
						g.DrawString(Convert.ToString(i * step), drawFont, Brushes.Black, new PointF(50, 1446 - i), drawFormat);
					}
				}
			}
			drawFont.Dispose();
			drawFont = new Font("Arial", 12);
			paintDataForFrame(g, drawFormat, drawFont, step);
			drawFont.Dispose();
			drawFormat.Dispose();
			g.Dispose();
		}

		/// <summary>
		/// Draws a color legend, index labels and the matrix into imageMatrix. Heights above 1400
		/// give step = ceil(heightForImage / 1365). When step is 1, k is the smallest cell size in
		/// pixels that fills 1500 pixels: 400 frames give k = 4, since 3 * 400 is below 1500.
		/// </summary>
		void paintAxisForMatrix(object sender, PaintEventArgs e)
		{
			System.Drawing.StringFormat drawFormat = null;
			Graphics g = null;
			int i;
			Font drawFont = null;
			int j;
			double colorNum;
			int k, step;
			Pen p = null;
			g = Graphics.FromImage(imageMatrix);
			drawFormat = new System.Drawing.StringFormat();
			step = 1;
			if (1400 < heightForImage)
			{
				step = (int)Math.Ceiling((heightForImage) / 1365.0);
			}
			k = 1;
			while ((step == 1) && (k * (heightForImage - 54) < 1500))
			{
				k++;
			}
			drawFont = new Font("Arial", 14);
			drawFormat.FormatFlags = StringFormatFlags.DirectionVertical;
			g.DrawString("Indices", drawFont, Brushes.Black, new PointF(0, 750), drawFormat);
			drawFormat.FormatFlags = StringFormatFlags.DirectionRightToLeft;
			g.DrawString("Indices", drawFont, Brushes.Black, new PointF(750, 90), drawFormat);
			drawFont.Dispose();
			drawFont = new Font("Arial", 10);
			colorNum = 0;
			p = getColor(colorNum);
			g.DrawString(Convert.ToString(colorNum), drawFont, Brushes.Black, new PointF(60, 0), drawFormat);
			// The legend is split into 130-pixel bands, each labelled 0.7 higher. The extra 0.1
			// lifts the sample past the band edge: getColor(0.7) still gives band 0, but
			// getColor(0.8) gives band 1.
			for (j = 0; j < 1500; j++)
			{
				if ((j + 1) % 130 == 0)
				{
					colorNum += 0.7;
					p = getColor(colorNum + 0.1);
					g.DrawString(Convert.ToString(colorNum), drawFont, Brushes.Black, new PointF(j + 60, 0), drawFormat);
				}
				g.DrawLine(p, j + 55, 25, j + 55, 75);
			}
			for (i = 0; i < 1500; i += k * 50)
			{
				if (i != 0)
				{
					g.DrawString(Convert.ToString(i * step), drawFont, Brushes.Black, new PointF(i + 60, 115), drawFormat);
				}
				g.DrawString(Convert.ToString(i * step), drawFont, Brushes.Black, new PointF(50, i + 115), drawFormat);
			}
			// The data area starts at pixel (55, 135), below the legend and the labels.
			paintDataForMatrix(g, step, 55, 135, heightForImage - 54, k);
			drawFont.Dispose();
			drawFormat.Dispose();
			g.Dispose();
		}

		/// <summary>
		/// The first loop rounds the frame count up to a multiple of step; for 800 frames at step 1
		/// this is 800. The red diagonal for the original song then runs from (55, 1446) to (855,
		/// 646).
		/// </summary>
		void paintDataForFrame(Graphics g, System.Drawing.StringFormat drawFormat, Font drawFont, int step)
		{
			int tmpEndFrame = 0, j, endOldFrame, startNewFrame, startOldFrame;
			int i;
			for (i = 0; i < heightForImage - 54; i += step)
			{
				tmpEndFrame += step;
			}
			g.DrawLine(Pens.DarkRed, 55, 1446, checkEndImage(tmpEndFrame / step + 55), checkEndImage(1500 - (tmpEndFrame) - 54));
			tmpEndFrame = 0;
			startNewFrame = 0;
			startOldFrame = 0;
			j = 0;
			// While path entries keep rising by step, the edited song plays original frames in
			// order and the dark green segment grows. i + step stays inside path.
			for (i = 0; i < pathLen - step; i += step)
			{
				if ((path[i] + step) == path[i + step])
				{
					tmpEndFrame++;
					j++;
				}
				else
				{
					g.DrawLine(Pens.DarkGreen, checkEndImage(startOldFrame + 55), checkEndImage(1500 - startNewFrame - 54), checkEndImage(j + 55), checkEndImage(1500 - tmpEndFrame - 54));
					startNewFrame = tmpEndFrame;
					tmpEndFrame = path[i + step];
					g.DrawLine(Pens.LightGreen, checkEndImage(j + 55), checkEndImage(1500 - startNewFrame - 54), checkEndImage(j + 55), checkEndImage(1500 - tmpEndFrame - 54));
					startOldFrame = j;
					startNewFrame = tmpEndFrame;
				}
			}
			// Draws the last run, which the loop closes only at a jump.
			g.DrawLine(Pens.Green, checkEndImage(startOldFrame + 55), checkEndImage(1500 - startNewFrame - 54), checkEndImage(j + 55), checkEndImage(1500 - tmpEndFrame - 54));
			g.DrawString("Original song", drawFont, Brushes.Red, new PointF(175, 24), drawFormat);
			g.DrawString("Edited song", drawFont, Brushes.Green, new PointF(175, 44), drawFormat);
		}

		void paintDataForMatrix(Graphics g, int step, int startX, int startY, int numOfFrames, int k)
		{
			int i, j, row, column;
			SolidBrush brush = new SolidBrush(Color.DarkBlue);
			// Every step-th pair of frames becomes a k by k square, rows for i going down and
			// columns for j going across, in the scale drawn above it. Nothing passes pixel 1500.
			for (i = 0, row = 0; (i < numOfFrames) && (startY + row * k < 1500); i += step, row++)
			{
				for (j = 0, column = 0; (j < numOfFrames) && (startX + column * k < 1500); j += step, column++)
				{
					// getColor maps the similarity to the same 0.7-wide bands as the legend, so
					// cell colors match the bar above.
					brush.Color = getColor(matrix[i][j]).Color;
					g.FillRectangle(brush, startX + column * k, startY + row * k, k, k);
				}
			}
			brush.Dispose();
		}

		/// <summary>
		/// Clamps a coordinate into 0 to 1500: -20 becomes 0, and 1600 becomes 1500.
		/// </summary>
		int checkEndImage(int num)
		{
			int returnInt;
			if (num >= 1500)
			{
				returnInt = 1500;
			}
			else if (num < 0)
			{
				returnInt = 0;
			}
			else
			{
				returnInt = num;
			}
			return returnInt;
		}

		/// <summary>
		/// Counts how many 0.7 steps lie below num. Values up to 0.7 give DarkBlue, and 1.5 passes
		/// 0.7 and 1.4, giving band 2, Blue. Every band from 10 upward is DarkRed. The returned
		/// pens are the shared Pens objects, so callers must not dispose them.
		/// </summary>
		Pen getColor(double num)
		{
			Pen returnColor;
			int tmp = 0;
			double tmpNum = 0.7;
			while (tmpNum < num)
			{
				tmp++;
				tmpNum += 0.7;
			}
			switch (tmp)
			{
				case 0:
					returnColor = Pens.DarkBlue;
					break;
				case 1:
					returnColor = Pens.MediumBlue;
					break;
				case 2:
					returnColor = Pens.Blue;
					break;
				case 3:
					returnColor = Pens.SkyBlue;
					break;
				case 4:
					returnColor = Pens.SpringGreen;
					break;
				case 5:
					returnColor = Pens.LimeGreen;
					break;
				case 6:
					returnColor = Pens.GreenYellow;
					break;
				case 7:
					returnColor = Pens.Yellow;
					break;
				case 8:
					returnColor = Pens.Orange;
					break;
				case 9:
					returnColor = Pens.Red;
					break;
				case 10:
					returnColor = Pens.DarkRed;
					break;
				default:
					returnColor = Pens.DarkRed;
					break;
			}
			return returnColor;
		}

		/// <summary>
		/// Turns logic's nonzero codes into messages, and any unlisted code gets a generic text.
		/// </summary>
		string getStr(int num)
		{
			string returnMessage;
			switch (num)
			{
				case 1:
					returnMessage = "Cannot open input file";
					break;
				case 2:
					returnMessage = "Shorten isn't possible to do because is specified wrong length.";
					break;
				case 3:
					returnMessage = "Lengthen isn't possible to do because is specified wrong length.";
					break;
				case 4:
					returnMessage = "Cannot open output file";
					break;
				case 5:
					returnMessage = "No wave data to write.";
					break;
				case 6:
					returnMessage = "Error with number. May be wrong calculation.";
					break;
				case 7:
					returnMessage = "Number of minutes isn't between 0 and 10.";
					break;
				case 8:
					returnMessage = "Number of seconds isn't between 0 and 59.";
					break;
				case 9:
					returnMessage = "Number of BMP isn't between 50 and 200\n";
					break;
				case 10:
					returnMessage = "Number of frames isn't between 2 and 64 or Number of frames isn't divisible by 2";
					break;
				case 11:
					returnMessage = "Number of filter isn't between 1 and 128\n";
					break;
				default:
					returnMessage = "Error isn't specified";
					break;
			}
			return returnMessage;
		}

		public static void OnDisplayErrorMessage(string str)
		{
			MessageBox.Show(str, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void OnDisplayInfoMessage(string str)
		{
			MessageBox.Show(str, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// The value must lie within the bar's range, which is 0 to 100 because no Minimum or
		/// Maximum is set.
		/// </summary>
		public static void setValueForBar(int num)
		{
			progressBar.Value = num;
		}
	}
}
