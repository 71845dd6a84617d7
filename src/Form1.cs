/*
 * Loads up to four lists of gene ids with per-list change values from a CSV or Excel file, sorts
 * every distinct id into a Venn region by which lists hold it and whether its values agree in
 * sign, and draws a two-, three- or four-list diagram with the counts. loadData sets totalSets and
 * fills resultNum, resultCpy, resultNames and resultIds, then refreshes the panel. The panel's
 * paint handler calls OnPaint, which records the chosen Draw method into a metafile, draws it
 * scaled into the panel and keeps a clone in metafile. Picture saving and click hit-testing read
 * that clone, so they rely on one paint having run. The export handlers write resultNames, or one
 * region's resultIds, to CSV or through Excel.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using System.Reflection;//data of exe
using System.Text;
using Excel = Microsoft.Office.Interop.Excel;
using System.Collections.Generic;




namespace VennPlex
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created in the constructor at the form's starting width and height, with the form's
        /// Graphics as the reference device.
        /// </summary>
        public System.Drawing.Bitmap image;
        /// <summary>
        /// Obtained from CreateGraphics in the constructor; its only use here is as the reference
        /// device when image is built.
        /// </summary>
        Graphics g;

        /// <summary>
        /// Every OnPaint records a new Metafile into this same stream, using the panel's device
        /// context as reference.
        /// </summary>
        MemoryStream ms = new MemoryStream();
        ushort[] sortType = new ushort[65523];
        /// <summary>
        /// Number of input lists. loadData sets it from the first row's column count divided by
        /// two. It picks the Draw method, the region count (9, 21 or 45 slots) and the hit-test
        /// anchor table. It starts at 4, so the four-list diagram is drawn before any file is
        /// loaded.
        /// </summary>
        private int totalSets = 4;

        /// <summary>
        /// Outline pen for every circle and ellipse: black at alpha 128, one unit wide.
        /// </summary>
        Pen blackPen = new Pen(Color.FromArgb(128, 0, 0, 0), 1);
        static System.Drawing.Point set3Base = new System.Drawing.Point(-40, -46);
        static System.Drawing.Point set4Base = new System.Drawing.Point(-40, -46);
        static PointF[] fourSetsTextPoint = new PointF[] { new PointF(-141, 60), new PointF(254, 275) };

        // color setting
        private static readonly Color[] setsColorDef = { 
                                                  Color.FromArgb(128,70, 70, 254),
                                                  Color.FromArgb(128,254, 254, 70),
                                                  Color.FromArgb(128,70, 254, 70),
                                                  Color.FromArgb(128,254,70,70),
                                                  Color.FromArgb(128,255,0,128),
                                                  Color.FromArgb(128,128,0,255)
                                              };
        private Color[] setsColor = {                            
                                                  Color.FromArgb(128,70, 70, 254),
                                                  Color.FromArgb(128,254, 254, 70),
                                                  Color.FromArgb(128,70, 254, 70),
                                                  Color.FromArgb(128,254,70,70),
                                                  Color.FromArgb(128,255,0,128),
                                                  Color.FromArgb(128,128,0,255)
                                              };
        /// <summary>
        /// Fill brushes for the list shapes. Alpha 128 lets overlapping fills mix, which makes the
        /// intersections visible. Set1Brush to Set4Brush hold the same colours as the first four
        /// entries of setsColorDef.
        /// </summary>
        SolidBrush Set1Brush = new SolidBrush(Color.FromArgb(128, 70, 70, 254));
        SolidBrush Set2Brush = new SolidBrush(Color.FromArgb(128, 254, 254, 70));
        SolidBrush Set3Brush = new SolidBrush(Color.FromArgb(128, 70, 254, 70));
        SolidBrush Set4Brush = new SolidBrush(Color.FromArgb(128, 254, 70, 70));
        SolidBrush Set5Brush = new SolidBrush(Color.FromArgb(128, 255, 0, 255));
        SolidBrush Set6Brush = new SolidBrush(Color.FromArgb(128, 255, 0, 255));
        /// <summary>
        /// Recomputed by each OnPaint as the recorded picture's width over its height.
        /// </summary>
        private double aspectRatio = 1;

        // init in default for sets
        #region initstring
        private Point originPoint = new Point(-165, -115);
        private Point graphCentPoint = new Point(0, 0);
        private Point FourSetOffset = new Point(0, 0);

        /// <summary>
        /// One list per slot, up to 48. The constructor creates them and loadData clears all 48 on
        /// each load.
        /// </summary>
        private ArrayList[] resultOut = new ArrayList[48];
        /// <summary>
        /// Layout scale. Anchors and sizes written in small units are multiplied by it, so 5 turns
        /// the anchor (130,80) into (650,400). Legend and label rectangles in the Draw methods are
        /// literal coordinates that are already at this scale, so changing it moves the scaled
        /// parts but not those.
        /// </summary>
        private double graphScan = 5;

        /// <summary>
        /// The constructor centres it on both axes. Every DrawString uses it, so text is centred in
        /// a rectangle, or on the point in the Point overload.
        /// </summary>
        StringFormat stringformat = new StringFormat();
        /// <summary>
        /// Size of the count fonts, 12 * graphScan, which is 60 at the default scale.
        /// </summary>
        float showFontSize;

        // textRect consts
        Size textSize = new Size(40, 30);
        /// <summary>
        /// The count fonts take only their family from it. DrawFourSets replaces it with a size of
        /// 15 * graphScan, and that size stays for later paints.
        /// </summary>
        Font titleFont = new Font("Times New Roman", 12, FontStyle.Bold);

        // do not change following
        Rectangle[] set2TextRect = new Rectangle[]{
                                      new Rectangle(30,60,60,30),
                                      new Rectangle(30,90,60,30),
                                      new Rectangle(0,0,0,0),//to show the interaction
                                      new Rectangle(200,60,60,30),
                                      new Rectangle(200,90,60,30),
                                      new Rectangle(0,0,0,0),//to show the interaction
                                      new Rectangle(120,50,60,30),
                                      new Rectangle(120,80,60,30),
                                      new Rectangle(120,110,60,30)
                                  };
        // do not change above

        Rectangle[] set3TextRect = new Rectangle[]{
                                      new Rectangle(100,40,40,30),
                                      new Rectangle(100,70,40,30),
                                      new Rectangle(0,0,0,0),//to show the interaction
                                      new Rectangle(-10,240,40,30),
                                      new Rectangle(-10,270,40,30),
                                      new Rectangle(0,0,0,0),//to show the interaction
                                      new Rectangle(40,130,40,30),
                                      new Rectangle(40,160,40,30),
                                      new Rectangle(40,190,40,30),
                                      new Rectangle(220,240,40,30),
                                      new Rectangle(220,270,40,30),
                                      new Rectangle(0,0,0,0),//to show the interaction
                                      new Rectangle(180,130,40,30),
                                      new Rectangle(180,160,40,30),
                                      new Rectangle(180,190,40,30),
                                      new Rectangle(100,245,40,30),
                                      new Rectangle(100,280,40,30),
                                      new Rectangle(100,310,40,30),
                                      new Rectangle(100,155,40,30),
                                      new Rectangle(100,190,40,30),
                                      new Rectangle(100,220,40,30)
                                  };
        /// <summary>
        /// Fifteen regions of four lists times three slots each (up, contra, down). Two lists give
        /// 3 regions and 9 slots, three lists give 7 regions and 21 slots.
        /// </summary>
        const int FOURSETNUM = 45;

        // do not change following
        Rectangle[] set4TextRect1 = new Rectangle[]{
                                            new Rectangle(10,140,40,30),
                                            new Rectangle(10,100,40,30),
                                            new Rectangle(0,0,0,0),
                                            new Rectangle(150,40,40,30),
                                            new Rectangle(150,70,40,30),
                                            new Rectangle(0,0,0,0),
                                            new Rectangle(100,100,40,30),
				                            new Rectangle(100,130,40,30),
				                            new Rectangle(100,160,40,30),
				                            new Rectangle(320,40,40,30),
				                            new Rectangle(320,70,40,30),
				                            new Rectangle(0,0,0,0),
				                            new Rectangle(120,250,40,30),
				                            new Rectangle(120,280,40,30),
				                            new Rectangle(120,310,40,30),
                                            new Rectangle(240,80,40,30),
                                            new Rectangle(240,110,40,30),
				                            new Rectangle(240,140,40,30),
				                            new Rectangle(170,150,40,30),
                                            new Rectangle(170,180,40,30),
				                            new Rectangle(170,210,40,30),
				                            new Rectangle(450,120,40,30),
				                            new Rectangle(450,150,40,30),
				                            new Rectangle(0,0,0,0),
                                            new Rectangle(200,370,40,30),
                                            new Rectangle(240,380,40,30),
				                            new Rectangle(270,370,40,30),
				                            new Rectangle(360,250,40,30),
				                            new Rectangle(360,280,40,30),
				                            new Rectangle(360,310,40,30),
				                            new Rectangle(350,430,40,30),
				                            new Rectangle(350,460,40,30),
				                            new Rectangle(350,490,40,30),
				                            new Rectangle(370,100,40,30),
				                            new Rectangle(370,130,40,30),
				                            new Rectangle(370,160,40,30),
                                            new Rectangle(110,430,40,30),
                                            new Rectangle(110,460,40,30),
                                            new Rectangle(110,490,40,30),
                                            new Rectangle(300,160,40,30),
                                            new Rectangle(300,190,40,30),
                                            new Rectangle(300,220,40,30),
                                            new Rectangle(240,230,40,30),
                                            new Rectangle(240,260,40,30),
                                            new Rectangle(240,290,40,30),
                                        };
        // do not change above

        Point[] set2TextPoint = new Point[]{
                                      new Point(30,90),
                                      new Point(220,90),
                                      new Point(130,80),
                                      new Point(0,0)
                                  };
        /// <summary>
        /// Unscaled anchors for the three-list counts, one per region in slot order, so region i
        /// shows resultNum[3i] to resultNum[3i+2]. The trailing (0,0) is the extra entry that the
        /// click hit-test leaves out.
        /// </summary>
        Point[] set3TextPoint =  new Point[]
        {
                                  new Point(170,75),
                                  new Point(75,300),
                                  new Point(115,175),
                                  new Point(300,300),
                                  new Point(250,175),
                                  new Point(175,280),
                                  new Point(175,195),
                                  new Point(0,0)
                              };
        /// <summary>
        /// Unscaled anchors for the 15 regions of the four-list diagram in slot order, followed by
        /// the same trailing (0,0) entry.
        /// </summary>
        Point[] set4TextPoint = new Point[]
        {
                                  new Point(170,320),
                                  new Point(310,140),
                                  new Point(240,220),
                                  new Point(510,140),
                                  new Point(270,440),
                                  new Point(410,210),
                                  new Point(325,320),
                                  new Point(670,320),
                                  new Point(410,520),
                                  new Point(550,440),
                                  new Point(550,630),
                                  new Point(590,220),
                                  new Point(270,630),
                                  new Point(480,320),
                                  new Point(410,380),
                                  new Point(0,0)
                              };

        /// <summary>
        /// Anchor for the rectangle that DrawFourSets sizes from the row font at its end.
        /// </summary>
        Point legend = new Point(550, 210);
        /// <summary>
        /// The constructor gives the first FOURSETNUM labels the matching font and text colour;
        /// entries 45 to 47 stay null.
        /// </summary>
        Label[] inforLab = new Label[48];
        /// <summary>
        /// Entries 0 to 2 serve as the up, contra and down row fonts in every Draw method. The same
        /// entries are also rebuilt by region index inside the count loops, so their styles change
        /// as drawing goes on.
        /// </summary>
        Font[] textFonts = new Font[48];
        /// <summary>
        /// Colour by slot position i % 3: black for up, red for contra, black for down. Only
        /// entries 0 to 2 are read when counts are drawn.
        /// </summary>
        SolidBrush[] fontBrush = new SolidBrush[48];
        /// <summary>
        /// Counts shown in the diagram, one per slot. The Sequence and Result menu items overwrite
        /// them in place.
        /// </summary>
        int[] resultNum = new int[48];
        /// <summary>
        /// Copy of the loaded counts, so Result can restore resultNum after Sequence has replaced
        /// it with slot numbers.
        /// </summary>
        int[] resultCpy = new int[48];
        #endregion

        // we need record these
        ArrayList[] resultNames = new ArrayList[48];
        /// <summary>
        /// Per slot, one string for each gene, holding alternating list index and raw value joined
        /// by commas, such as "0,1.2,2,-0.5". The region export splits it back into pairs.
        /// </summary>
        ArrayList[] resultIds = new ArrayList[48];

        /// <summary>
        /// Clone of the last picture that OnPaint drew. Save Picture encodes it, and the click
        /// handler uses its size to map panel pixels back to layout units.
        /// </summary>
        Metafile metafile;

        public Form1()
        {
            // Set before the fonts below are built, so every count font starts at 12 * 5 = 60.
            showFontSize = (float)(12 * graphScan);
            InitializeComponent();
            stringformat.Alignment = StringAlignment.Center;
            stringformat.LineAlignment = StringAlignment.Center;

            // CreateGraphics needs the window handle, so this runs after InitializeComponent has
            // built the controls.
            g = this.CreateGraphics();//construct the Graph object
            image = new Bitmap(Width, Height, g);
            // Overwrites the field initializer's value.
            originPoint = new Point(312, 262);

            // Allocates the per-slot lists that loadData clears and fills, so they are never null
            // when a load or an export reads them.
            for (int i = 0; i < 48; i++)
            {
                resultOut[i] = new ArrayList();
                resultIds[i] = new ArrayList();
            }

            // Only the first 45 slots get a font, a brush and a label, which covers the largest
            // layout.
            for (int i = 0; i < FOURSETNUM; i++)
            {
                textFonts[i] = new Font("Times New Roman", showFontSize, FontStyle.Underline);
                // Slot 1 of every region is the contra count, so it is the only one drawn red.
                switch (i % 3)
                {
                    case 0:
                        fontBrush[i] = new SolidBrush(Color.Black);
                        break;
                    case 1:
                        fontBrush[i] = new SolidBrush(Color.Red);
                        break;
                    case 2:
                        fontBrush[i] = new SolidBrush(Color.Black);
                        break;
                }
                resultNum[i] = 0;

                inforLab[i] = new Label();
                inforLab[i].Font = textFonts[i];
                inforLab[i].ForeColor = fontBrush[i].Color;
            }
            // The three row fonts start as underline, regular and bold italic. The count loops
            // later OR their own styles onto entries 0 and 2.
            textFonts[0] = new Font("Times New Roman", showFontSize, FontStyle.Underline);//text1
            textFonts[1] = new Font("Times New Roman", showFontSize, FontStyle.Regular);
            textFonts[2] = new Font("Times New Roman", showFontSize, FontStyle.Italic | FontStyle.Bold);

            // All 48 name lists exist before any load, so the exports can read Count on any slot.
            for (int i = 0; i < 48; i++) resultNames[i] = new ArrayList();
        }

        /// <summary>
        /// The STA thread model is what Windows Forms dialogs and the Excel COM calls expect.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }

        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        #region Core Drawing Function
        /// <summary>
        /// Draws the two-list diagram, a style legend and the per-region counts into the recording
        /// Graphics. Circle sizes follow the ratio of list-1-only to list-2-only genes: slots 0 and
        /// 2 together hold every list-1-only gene, because a gene in a single list can never be
        /// contra.
        /// </summary>
        private void DrawTwoSets(Graphics metaGraphics)
        {
            // White backdrop of 2000 by 1125 units at scale 5, so the exported picture has an
            // opaque background.
            metaGraphics.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, (int)(400 * graphScan), (int)(225 * graphScan)));

            // draw venn diagram
            double ratio = (double)(resultNum[0] + resultNum[2]) / (resultNum[3] + resultNum[5]);
            // Two lists with no genes of their own are as large as each other.
            if (double.IsNaN(ratio)) ratio = 1;
            // A ratio of 1 or more keeps its value, so the sign of ratio later tells which list is
            // larger. A non-zero numerator over a zero denominator gives +Infinity and lands here.
            if (ratio >= 1)
            {

            }
            else
            {
                // Maps a ratio below 1 to its negative reciprocal, so 4 over 10 (0.4) becomes
                // -2.5. The magnitude is then always at least 1, and a negative value means list 2
                // has more genes.
                ratio = -1.0 / ratio;
            }
            // Only one offset is ever non-zero: the one for the circle that shrinks.
            double offsetSet1 = 0, offsetSet2 = 0;
            // Each unit of ratio adds 10 to the offset, capped at 25. A ratio of 2.5 gives 25, and
            // equal lists (ratio 1) still give 10, which shrinks the second circle from 1000 to
            // 950 pixels.
            if (ratio > 0) offsetSet2 = Math.Min(ratio * 10, 25);
            else offsetSet1 = Math.Min(-ratio * 10, 25);

            // draw big circle first
            int circleRadius1 = (int)((200 - offsetSet1) * graphScan), circleRadius2 = (int)((200 - offsetSet2) * graphScan);

            Point point1 = new Point((int)(0 * graphScan), (int)(0 * graphScan));
            Point point2 = new Point((int)(100 * graphScan), (int)(0 * graphScan));

            // The rectangle sized by circleRadius2 has its corner moved by 1.5 times offsetSet2.
            // It is then placed at x 500 and filled with Set1Brush. The other circle stays at the
            // origin and gets Set2Brush.
            Rectangle setVen1 = new Rectangle((int)(offsetSet2 * 1.5), (int)(offsetSet2 * 1.5), circleRadius2, circleRadius2);
            Rectangle setVen2 = new Rectangle((int)(offsetSet1 * 1.5), (int)(offsetSet1 * 1.5), circleRadius1, circleRadius1);
            setVen2.Offset(point1);
            setVen1.Offset(point2);

            metaGraphics.DrawRectangle(Pens.White, new Rectangle(0, 0, 0, 0));
            // Outlines go down first and semi-transparent fills on top, so the overlap shows the
            // blend of both colours.
            metaGraphics.DrawEllipse(blackPen, setVen1);
            metaGraphics.DrawEllipse(blackPen, setVen2);
            metaGraphics.FillEllipse(Set2Brush, setVen2);
            metaGraphics.FillEllipse(Set1Brush, setVen1);

            // draw text
            // set up brush
            Font textMedFont = new Font("Times New Roman", 45);
            // Legend and label rectangles are literal coordinates already at scale 5. Changing
            // graphScan does not move them.
            Rectangle textPointMov = new Rectangle(1500, 650, 70, 100);
            Rectangle dupPointMov = new Rectangle(1500, 730, 70, 100);
            Rectangle textPointStill = new Rectangle(1500, 810, 70, 100);
            Rectangle textRectMov = new Rectangle(1480, 650, 500, 100);
            Rectangle dupRectMov = new Rectangle(1525, 730, 500, 100);
            Rectangle textRectStill = new Rectangle(1515, 810, 500, 100);

            // Sample zeros in the three row fonts and colours form the key for up, contra and
            // down. They are drawn before the loop below rebuilds textFonts[0] to textFonts[2], so
            // they carry the styles left by the constructor or the previous paint.
            metaGraphics.DrawString("0", textFonts[0], fontBrush[0], textPointMov, stringformat);
            metaGraphics.DrawString("0", textFonts[1], fontBrush[1], dupPointMov, stringformat);
            metaGraphics.DrawString("0", textFonts[2], fontBrush[2], textPointStill, stringformat);
            metaGraphics.DrawString("up-regulated", textMedFont, fontBrush[0], textRectMov, stringformat);
            metaGraphics.DrawString("contra-regulated", textMedFont, fontBrush[0], dupRectMov, stringformat);
            metaGraphics.DrawString("down-regulated", textMedFont, fontBrush[0], textRectStill, stringformat);

            // draw legend frame
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(1.5 * graphScan)), new Point(1500, 650), new Point(1980, 650));
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(1.5 * graphScan)), new Point(1980, 650), new Point(1980, 900));
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(1.5 * graphScan)), new Point(1980, 900), new Point(1500, 900));
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(1.5 * graphScan)), new Point(1500, 900), new Point(1500, 650));

            // List captions are centred in rectangles placed under the two circles.
            metaGraphics.DrawString("List 1", textMedFont, new SolidBrush(Color.Black),
                new Rectangle(50, 1000, 800, 100), stringformat);
            metaGraphics.DrawString("List 2", textMedFont, new SolidBrush(Color.Black),
                new Rectangle(600, 1000, 800, 100), stringformat);

            // draw numbers
            for (int i = 0; i < 3; i++)//each Perm
            {
                //we need update 1st rect frist
                Point p1 = set2TextPoint[i];
                // Scales region i's anchor, so region 2's (130,80) becomes (650,400).
                p1.X = (int)(p1.X * graphScan); p1.Y = (int)(p1.Y * graphScan);
                // The text box is textSize 40 by 30 scaled to 200 by 150, with its corner at the
                // anchor.
                Rectangle set2TextRect = new Rectangle(p1, textSize);
                set2TextRect.Width = (int)(set2TextRect.Width * graphScan);
                set2TextRect.Height = (int)(set2TextRect.Height * graphScan);
                // The font size is set from showFontSize each time, so repeated paints keep the size
                // at 12*graphScan.
                textFonts[i] = new Font(textFonts[i].FontFamily, showFontSize);
                // Starts one line (1.2 font heights) above the anchor, so the up, contra and down
                // rows sit above, on and below it.
                set2TextRect.Offset(0, (int)(-(textFonts[i].Height * 1.2)));
                // Slot i*3+j holds region i's count for row j. The continue below also skips the
                // Offset, so in regions with no contra row the down count moves up into the middle
                // line.
                for (int j = 0; j < 3; j++)//each number
                {
                    //if it's gap set
                    if ((i == 0 | i == 1 | i == 3) & j == 1) continue;

                    // Up and down fonts OR their style onto whatever textFonts[j] already holds,
                    // so they keep styles left by the constructor or an earlier pass. Only the
                    // contra font is set outright to bold.
                    if (j == 0) textFonts[j] = new Font(titleFont.FontFamily, textFonts[j].Size, textFonts[j].Style |
                           FontStyle.Italic | FontStyle.Bold);
                    else if (j == 1) textFonts[j] = new Font(titleFont.FontFamily, textFonts[j].Size, FontStyle.Bold);
                    else if (j == 2) textFonts[j] = new Font(titleFont.FontFamily, textFonts[j].Size, textFonts[j].Style | FontStyle.Underline);

                    //update show
                    metaGraphics.DrawString(resultNum[i * 3 + j].ToString(), textFonts[j],
                        fontBrush[j], set2TextRect, stringformat);
                    // Moves to the next line using the height of the font just drawn.
                    set2TextRect.Offset(0, (int)(textFonts[j].Height * 1.2));
                }
            }
        }

        /// <summary>
        /// Draws the three-list diagram. Circle sizes react to the totals of the three single-list
        /// regions, then the legend, captions and all 21 slot counts follow.
        /// </summary>
        private void DrawThreeSets(Graphics metaGraphics)
        {
            // The backdrop starts 200 units above the origin, which takes in the raised top
            // circle.
            metaGraphics.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, (int)(-40 * graphScan), (int)(514 * graphScan), (int)(470 * graphScan)));

            // prepare for intersection computation
            int set1Sum = resultNum[0] + resultNum[2];
            // Slot 3 holds list-2-only up genes and slot 5 its down genes; slots 9 and 11 do the
            // same for list 3. Single-list regions have no contra slot.
            int set2Sum = resultNum[3] + resultNum[5];
            int set3Sum = resultNum[9] + resultNum[11];
            // All three sizes start at 1250 pixels. radius1 is never changed below.
            int radius1 = (int)(250 * graphScan);
            int radius2 = (int)(250 * graphScan);
            int radius3 = (int)(250 * graphScan);
            int circleSize = (int)(250 * graphScan);

            // Circle sizes change with the ratios of the list totals. Each change is 5 units per
            // unit of ratio, capped at 20 units, so no circle grows or shrinks by more than 100
            // pixels at graphScan 5. A total of zero divides as one.
            if (set1Sum > set2Sum && set1Sum > set3Sum)
            {
                // Example with totals 30, 10 and 5: this branch applies, circleSize drops by
                // min(100, 10/5*25 = 50) to 1200, and radius2 grows by min(100, 30/5*25 = 150) =
                // 100 to 1350.
                if (set2Sum > set3Sum)
                {
                    circleSize -= Math.Min((int)(20 * graphScan), (int)(((double)set2Sum / Math.Max(1, set3Sum)) * 5 * graphScan));
                    radius2 += Math.Min((int)(20 * graphScan), (int)(((double)set1Sum / Math.Max(1, set3Sum)) * 5 * graphScan));
                }
                else
                {
                    radius3 -= Math.Min((int)(20 * graphScan), (int)(((double)set3Sum / Math.Max(1, set2Sum)) * 5 * graphScan));
                    radius2 += Math.Min((int)(20 * graphScan), (int)(((double)set1Sum / Math.Max(1, set2Sum)) * 5 * graphScan));
                }
            }
            else
            {
                // Reached when list 1 is not strictly the largest, which includes every tie for
                // first place.
                if (set2Sum > set1Sum && set2Sum > set3Sum)
                {
                    if (set1Sum > set3Sum)
                    {
                        circleSize -= Math.Min((int)(20 * graphScan), (int)(((double)set1Sum / Math.Max(1, set3Sum)) * 5 * graphScan));
                        radius3 += Math.Min((int)(20 * graphScan), (int)(((double)set2Sum / Math.Max(1, set3Sum)) * 5 * graphScan));
                    }
                    else
                    {
                        radius2 -= Math.Min((int)(20 * graphScan), (int)(((double)set3Sum / Math.Max(1, set1Sum)) * 5 * graphScan));
                        radius3 += Math.Min((int)(20 * graphScan), (int)(((double)set2Sum / Math.Max(1, set1Sum)) * 5 * graphScan));
                    }
                }
                else
                {
                    // When all three totals are equal, the inner else runs: radius3 drops by 25
                    // and circleSize grows by 25, so equal lists still get unequal circles.
                    if (set2Sum > set1Sum)
                    {
                        radius2 -= Math.Min((int)(20 * graphScan), (int)(((double)set2Sum / Math.Max(1, set1Sum)) * 5 * graphScan));
                        circleSize += Math.Min((int)(20 * graphScan), (int)(((double)set3Sum / Math.Max(1, set1Sum)) * 5 * graphScan));
                    }
                    else
                    {
                        radius3 -= Math.Min((int)(20 * graphScan), (int)(((double)set1Sum / Math.Max(1, set2Sum)) * 5 * graphScan));
                        circleSize += Math.Min((int)(20 * graphScan), (int)(((double)set3Sum / Math.Max(1, set2Sum)) * 5 * graphScan));
                    }
                }
            }


            //reorder
            Point point1 = new Point((int)(75 * graphScan), (int)(20 * graphScan));
            Point point2 = new Point((int)(1 * graphScan), (int)(125 * graphScan));
            Point point3 = new Point((int)(150 * graphScan), (int)(125 * graphScan));

            // if a lower circle grew, the top one goes up a bit
            if (radius2 > radius1 || radius3 > radius1)
            { point1 = new Point((int)(75 * graphScan), (int)(-5 * graphScan)); }

            // Because radius1 never changes, the test above fires whenever radius2 or radius3 has
            // grown. radius2 sizes the top circle at point1, radius3 the lower-left one at point2,
            // and circleSize the lower-right one at point3.
            Rectangle setVen1 = new Rectangle(0, 0, circleSize, circleSize);
            Rectangle setVen2 = new Rectangle(0, 0, radius3, radius3);
            Rectangle setVen3 = new Rectangle(0, 0, radius2, radius2);

            setVen3.Offset(point1);
            setVen2.Offset(point2);
            setVen1.Offset(point3);

            metaGraphics.DrawRectangle(Pens.White, new Rectangle(0, 0, 0, 0));
            // Each circle is outlined before its semi-transparent fill is laid on, so later fills
            // tint the edges of earlier ones.
            metaGraphics.DrawEllipse(blackPen, setVen1);
            metaGraphics.FillEllipse(Set3Brush, setVen1);
            metaGraphics.DrawEllipse(blackPen, setVen2);
            metaGraphics.DrawEllipse(blackPen, setVen3);
            metaGraphics.FillEllipse(Set2Brush, setVen3);
            metaGraphics.FillEllipse(Set1Brush, setVen2);

            // draw text 
            Font textMedFont = new Font("Times New Roman", 55);
            // The legend block sits right of the circles, in literal coordinates at scale 5.
            Rectangle textPointMov = new Rectangle(1755, 0, 70, 100);
            Rectangle dupPointMov = new Rectangle(1755, 150, 70, 100);
            Rectangle textPointStill = new Rectangle(1755, 300, 70, 100);
            Rectangle textRectMov = new Rectangle(1650, 0, 800, 100);
            Rectangle dupRectMov = new Rectangle(1705, 150, 800, 100);
            Rectangle textRectStill = new Rectangle(1690, 300, 800, 100);

            metaGraphics.DrawString("0", textFonts[0], fontBrush[0], textPointMov, stringformat);
            metaGraphics.DrawString("0", textFonts[1], fontBrush[1], dupPointMov, stringformat);
            metaGraphics.DrawString("0", textFonts[2], fontBrush[2], textPointStill, stringformat);
            metaGraphics.DrawString("up-regulated", textMedFont, fontBrush[0], textRectMov, stringformat);
            metaGraphics.DrawString("contra-regulated", textMedFont, fontBrush[0], dupRectMov, stringformat);
            metaGraphics.DrawString("down-regulated", textMedFont, fontBrush[0], textRectStill, stringformat);

            // The captions sit at the top-left, bottom-left and bottom-right, near the three
            // circles.
            metaGraphics.DrawString("List 1", textMedFont, new SolidBrush(Color.Black),
                new Rectangle(0, 0, 800, 100), stringformat);
            metaGraphics.DrawString("List 2", textMedFont, new SolidBrush(Color.Black),
                new Rectangle(-125, 1900, 800, 100), stringformat);
            metaGraphics.DrawString("List 3", textMedFont, new SolidBrush(Color.Black),
                new Rectangle(1650, 1750, 800, 100), stringformat);

            // draw legend frame
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(2 * graphScan)), new Point(1735, -10), new Point(2400, -10));
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(2 * graphScan)), new Point(2400, -10), new Point(2400, 420));
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(2 * graphScan)), new Point(2400, 420), new Point(1735, 420));
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(2 * graphScan)), new Point(1735, 420), new Point(1735, -10));

            // Seven regions in slot order; the steps inside match the two-list loop.
            for (int i = 0; i < 7; i++)//each Perm
            {
                //we need update the first rect only
                Point p1 = set3TextPoint[i];
                p1.X = (int)(p1.X * graphScan); p1.Y = (int)(p1.Y * graphScan);
                Rectangle set3TextRect = new Rectangle(p1, textSize);
                set3TextRect.Width = (int)(set3TextRect.Width * graphScan);
                set3TextRect.Height = (int)(set3TextRect.Height * graphScan);
                textFonts[i] = new Font(textFonts[i].FontFamily, showFontSize);
                set3TextRect.Offset(0, (int)(-(textFonts[i].Height * 1.2)));
                for (int j = 0; j < 3; j++)
                {
                    // Regions 0, 1 and 3 are the single-list masks 1, 10 and 100. They have no
                    // contra count, so their middle line is skipped.
                    if ((i == 0 | i == 1 | i == 3) & j == 1) continue;

                    if (j == 0) textFonts[j] = new Font(titleFont.FontFamily, textFonts[j].Size, textFonts[j].Style |
                           FontStyle.Italic | FontStyle.Bold);
                    else if (j == 1) textFonts[j] = new Font(titleFont.FontFamily, textFonts[j].Size, FontStyle.Bold);
                    else if (j == 2) textFonts[j] = new Font(titleFont.FontFamily, textFonts[j].Size, textFonts[j].Style | FontStyle.Underline);
                    metaGraphics.DrawString(resultNum[i * 3 + j].ToString(), textFonts[j],
                        fontBrush[j], set3TextRect, stringformat);
                    set3TextRect.Offset(0, (int)(textFonts[j].Height * 1.2));
                }
            }
        }

        /// <summary>
        /// Draws the four-list diagram: four ellipses, two lying and two standing, drawn under one
        /// rotated transform, followed by unrotated callout boxes, the legend, the list captions
        /// and all 45 slot counts.
        /// </summary>
        private void DrawFourSets(Graphics metaGraphics)
        {
            // prepare for intersection computation
            int setLenth = (int)(270 * graphScan);
            // Each ellipse is 2800 by 1350 at scale 5. The long axis is horizontal for lists 1 and
            // 2 and vertical for lists 3 and 4.
            int ellipseLen = (int)(560 * graphScan);

            // Unscaled caption anchors, scaled further down before use.
            Point setLab1 = new Point(110, 120);
            Point setLab2 = new Point(270, 60);
            Point setLab3 = new Point(550, 60);
            Point setLab4 = new Point(700, 120);
            // White backdrop of 4350 by 3625 units.
            metaGraphics.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, (int)(870 * graphScan), (int)(725 * graphScan)));

            Rectangle setsVenOri1 = new Rectangle(0, 0, ellipseLen, setLenth);
            Rectangle setsVenOri2 = new Rectangle(0, 0, setLenth, ellipseLen);
            // Offsets spread the four ellipses along a diagonal before the whole group is rotated.
            Point sOffset1 = new Point((int)(1 * graphScan), (int)(340 * graphScan));
            Point sOffset2 = new Point((int)(45 * graphScan), (int)(210 * graphScan));
            Point sOffset3 = new Point((int)(210 * graphScan), (int)(45 * graphScan));
            Point sOffset4 = new Point((int)(340 * graphScan), (int)(1 * graphScan));

            // Rectangle is a value type, so the four copies can each be offset without changing
            // the templates.
            Rectangle s1 = setsVenOri1; Rectangle s2 = setsVenOri1; Rectangle s3 = setsVenOri2; Rectangle s4 = setsVenOri2;
            s1.Offset(sOffset1); s2.Offset(sOffset2); s3.Offset(sOffset3); s4.Offset(sOffset4);
            // Rotates 45 degrees about (1000, 2150) at scale 5.
            Matrix mx = new Matrix();
            mx.RotateAt(45, new PointF(200 * (float)graphScan
                , 430 * (float)graphScan));
            var mx2 = new Matrix(1, 0, 0, 1, (int)(70 * graphScan), (int)(-160 * graphScan));
            // With the default prepend order, points are rotated by mx first and then shifted by
            // (350, -800).
            mx2.Multiply(mx);

            // The transform applies only to the ellipses; it is reset before any text, so the
            // numbers stay upright.
            metaGraphics.Transform = mx2;

            metaGraphics.DrawEllipse(blackPen, s1);
            metaGraphics.DrawEllipse(blackPen, s2);
            metaGraphics.DrawEllipse(blackPen, s3);
            metaGraphics.DrawEllipse(blackPen, s4);
            metaGraphics.FillEllipse(Set1Brush, s1);
            metaGraphics.FillEllipse(Set2Brush, s2);
            metaGraphics.FillEllipse(Set3Brush, s3);
            metaGraphics.FillEllipse(Set4Brush, s4);

            // Everything below uses untransformed page coordinates, matching the unrotated anchors
            // in set4TextPoint.
            metaGraphics.ResetTransform();

            // draw up and new labels
            Rectangle upLable = new Rectangle((int)(250 * graphScan), (int)(600 * graphScan), (int)(80 * graphScan), (int)(100 * graphScan));
            // Two boxes of 400 by 500, each joined by a line from a point inside the diagram to
            // the middle of the box's top edge.
            metaGraphics.DrawRectangle(new Pen(Color.Black, (float)(3 * graphScan)), upLable);
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(3 * graphScan)), new Point((int)(375 * graphScan), (int)(480 * graphScan))
                , new Point(upLable.Left + upLable.Width / 2, upLable.Top));
            //next lable
            upLable.Offset((int)(280 * graphScan), 0);
            // Same box moved 1400 units right, with its own connector.
            metaGraphics.DrawRectangle(new Pen(Color.Black, (float)(3 * graphScan)), upLable);
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(3 * graphScan)), new Point((int)(490 * graphScan), (int)(480 * graphScan))
                , new Point(upLable.Left + upLable.Width / 2, upLable.Top));

            // un-regulated mark
            setLab1.X = (int)(setLab1.X * graphScan); setLab1.Y = (int)(setLab1.Y * graphScan);
            // Caption anchors are scaled by hand because the Point overload of DrawString takes
            // the point as it is.
            setLab2.X = (int)(setLab2.X * graphScan); setLab2.Y = (int)(setLab2.Y * graphScan);
            setLab3.X = (int)(setLab3.X * graphScan); setLab3.Y = (int)(setLab3.Y * graphScan);
            setLab4.X = (int)(setLab4.X * graphScan); setLab4.Y = (int)(setLab4.Y * graphScan);
            // The new size also governs later paints of every layout, since the row fonts take
            // only their family from titleFont.
            titleFont = new Font(titleFont.FontFamily, (float)(15 * graphScan));

            // draw text 
            Font textMedFont = new Font("Times New Roman", 75);
            // Legend coordinates are literal values at scale 5, like those in the other Draw
            // methods.
            Rectangle textPointMov = new Rectangle(3300, 2650, 70, 100);
            Rectangle dupPointMov = new Rectangle(3300, 2800, 70, 100);
            Rectangle textPointStill = new Rectangle(3300, 2950, 70, 100);
            Rectangle textRectMov = new Rectangle(3280, 2650, 800, 100);
            Rectangle dupRectMov = new Rectangle(3355, 2800, 800, 100);
            Rectangle textRectStill = new Rectangle(3340, 2950, 800, 100);

            // Legend sample zeros in the row fonts as they stand before the loop below rebuilds
            // them.
            metaGraphics.DrawString("0", textFonts[0], fontBrush[0], textPointMov, stringformat);
            metaGraphics.DrawString("0", textFonts[1], fontBrush[1], dupPointMov, stringformat);
            metaGraphics.DrawString("0", textFonts[2], fontBrush[2], textPointStill, stringformat);
            metaGraphics.DrawString("up-regulated", textMedFont, fontBrush[0], textRectMov, stringformat);
            metaGraphics.DrawString("contra-regulated", textMedFont, fontBrush[0], dupRectMov, stringformat);
            metaGraphics.DrawString("down-regulated", textMedFont, fontBrush[0], textRectStill, stringformat);
            // Captions are centred on the scaled anchors, such as (550,600) for list 1.
            metaGraphics.DrawString("List 1", titleFont, new SolidBrush(Color.Black), setLab1, stringformat);
            metaGraphics.DrawString("List 2", titleFont, new SolidBrush(Color.Black), setLab2, stringformat);
            metaGraphics.DrawString("List 3", titleFont, new SolidBrush(Color.Black), setLab3, stringformat);
            metaGraphics.DrawString("List 4", titleFont, new SolidBrush(Color.Black), setLab4, stringformat);

            // draw legend frame
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(3 * graphScan)), new Point(3250, 2625), new Point(3250, 3100));
            // The four lines close the frame drawn around the legend.
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(3 * graphScan)), new Point(3250, 2625), new Point(4150, 2625));
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(3 * graphScan)), new Point(4150, 2625), new Point(4150, 3100));
            metaGraphics.DrawLine(new Pen(Color.Black, (float)(3 * graphScan)), new Point(4150, 3100), new Point(3250, 3100));

            // Fifteen regions in slot order, anchored on set4TextPoint.
            for (int i = 0; i < 15; i++)//each Perm
            {
                //we need update the first rect only
                Point p1 = set4TextPoint[i];
                p1.X = (int)(p1.X * graphScan); p1.Y = (int)(p1.Y * graphScan);
                Rectangle set4TextRect = new Rectangle(p1, textSize);
                set4TextRect.Width = (int)(set4TextRect.Width * graphScan);
                set4TextRect.Height = (int)(set4TextRect.Height * graphScan);
                textFonts[i] = new Font(textFonts[i].FontFamily, showFontSize);
                set4TextRect.Offset(0, (int)(-(textFonts[i].Height * 1.2)));
                for (int j = 0; j < 3; j++)// up, diff, down
                {
                    // Regions 0, 1, 3 and 7 are the single-list masks 1, 10, 100 and 1000, so they
                    // skip the contra line.
                    if ((i == 0 | i == 1 | i == 3 | i == 7) & j == 1) continue;

                    if (j == 0) textFonts[j] = new Font(titleFont.FontFamily, textFonts[j].Size, textFonts[j].Style |
                          FontStyle.Italic | FontStyle.Bold);
                    else if (j == 1) textFonts[j] = new Font(titleFont.FontFamily, textFonts[j].Size, FontStyle.Bold);
                    else if (j == 2) textFonts[j] = new Font(titleFont.FontFamily, textFonts[j].Size, textFonts[j].Style | FontStyle.Underline);
                    metaGraphics.DrawString(resultNum[i * 3 + j].ToString(), textFonts[j],
                        fontBrush[j], set4TextRect, stringformat);
                    set4TextRect.Offset(0, (int)(textFonts[j].Height * 1.2));
                }
            }

            // Width is five times the row font's size and height one font height, each then
            // multiplied by graphScan.
            Rectangle legendRect = new Rectangle(legend, new Size((int)(textFonts[0].Size * 5), textFonts[0].Height));
            legendRect.Width = (int)(legendRect.Width * graphScan); legendRect.Height = (int)(legendRect.Height * graphScan);
        }
        #endregion

        #region Load data
        /// <summary>
        /// The pattern placed in FileName acts as the dialog's starting filter text, and the flag
        /// tells loadData which reader to use.
        /// </summary>
        private void loadFromcsvToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog1.FileName = "*.csv";
            loadData(false);
        }

        private void loadFromxlsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog1.FileName = "*.xls";
            loadData(true);
        }

        /// <summary>
        /// Each row of the workbook's sheet becomes one line of the CSV layout. A row ends at its
        /// last cell that holds a value.
        /// </summary>
        private TextReader readXls(string fileName)
        {
            // Starts Excel through COM and opens the workbook. Any failure throws into loadData's
            // catch.
            Excel.Application excelApp = new Excel.Application();
            Excel.Workbook wkbook = excelApp.Workbooks.Open(fileName);
            Excel.Worksheet ws = (Excel.Worksheet)wkbook.ActiveSheet;
            // Value2 of the used range gives a 1-based two-dimensional array of cell values, with
            // null for empty cells.
            object[,] cells = (object[,])ws.UsedRange.Value2;
            StringBuilder inlines = new StringBuilder();
            // Each sheet row becomes one text line, so the first row is also the first data row.
            for (int i = 1; i <= cells.GetLength(0); i++)
            {
                // Trailing empty cells are trimmed. A row holding one id and its value in a
                // four-column sheet becomes "g1,up", and its column count of 2 then fails
                // loadData's check against totalSets.
                int last = cells.GetLength(1);
                while (last > 0 && cells[i, last] == null) last--;
                // Empty cells inside the row become empty fields, which loadData treats as an
                // empty id or value.
                for (int j = 1; j <= last; j++)
                    inlines.Append((j > 1 ? "," : "") + Convert.ToString(cells[i, j], System.Globalization.CultureInfo.InvariantCulture));
                inlines.AppendLine();
            }
            ((Excel._Workbook)wkbook).Close(Missing.Value, Missing.Value, Missing.Value);
            // Wraps the text so loadData reads it line by line, just like a CSV file.
            return new StringReader(inlines.ToString());
        }

        /// <summary>
        /// Reads pairs of columns, an id and its value, into one list per input column pair. It
        /// then counts each distinct id into a region slot, rebuilds all result arrays and
        /// repaints. Any exception ends in one error message, and counts already cleared or partly
        /// tallied stay as they are.
        /// </summary>
        private void loadData(bool fromXls)
        {
            try
            {
                //prepare arraylist
                HashSet<string> names = new HashSet<string>();
                // Fixed at four because at most four lists are accepted. A first row with 10 or
                // more columns gives an index past 3 and ends in the catch.
                ArrayList[] ids = new ArrayList[4];
                ArrayList[] perms = new ArrayList[4];


                // Fresh per call, so nothing from an earlier file remains in the parsed columns.
                for (int i = 0; i < 4; i++)
                {
                    ids[i] = new ArrayList();
                    perms[i] = new ArrayList();
                }

                // A cancelled dialog returns before any result array is touched.
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    // Both readers are disposed when the block ends.
                    using (TextReader sr = fromXls ? readXls(openFileDialog1.FileName) : new StreamReader(openFileDialog1.FileName))
                    {
                        string inline;
                        //format of input:
                        /*
                         * id1,perm1,id2,perm2,id3,perm3,...
                        */
                        for (int j = 0; (inline = sr.ReadLine()) != null; j++)
                        {
                            // Commas split the line; quoted fields are not handled, so a comma
                            // inside a value shifts every later column.
                            string[] instr = inline.Split(',');
                            //check number of sets
                            if (j == 0) totalSets = instr.Length / 2;
                            else
                            {
                                // Later rows must have the same number of pairs, and the count
                                // must be 2 to 4. On a mismatch the rows read so far are kept and
                                // reading stops. A file of one row is never checked here.
                                if (2 > totalSets || 4 < totalSets || totalSets != instr.Length / 2)
                                {
                                    MessageBox.Show("CSV file malformed. Some data could be lost.", "Attention",MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    break;
                                }
                            }

                            // Even columns hold ids; column 2k goes to list k.
                            for (int i = 0; i < instr.Length; i += 2)//name
                            {
                                // Empty id cells let one list be shorter than the others.
                                if (instr[i].Length == 0) continue;
                                // The set keeps each id once, so a gene found in several lists is
                                // counted once in its combined region.
                                names.Add(instr[i]);
                                // Duplicates within one list are kept here, but IndexOf later
                                // finds only the first.
                                ids[i / 2].Add(instr[i]);
                            }
                            // Odd columns hold values and stay index-aligned with ids through the
                            // matching skip below.
                            for (int i = 1; i < instr.Length; i += 2)//perm
                            {
                                // A perm is skipped with its id, so the two lists stay in step; an
                                // empty perm beside an id counts as up.
                                if (instr[i - 1].Length == 0) continue;
                                // Column 2k+1 feeds list k, at the same position as its id.
                                perms[(i - 1) / 2].Add(instr[i]);
                            }
                        }
                    }
                }
                else return;

                // Slot count for the layout. A totalSets outside 2 to 4 leaves 0, so nothing is
                // reset or counted, and the paint falls back to the four-list drawing.
                int loopnum = 0;
                switch (totalSets)
                {
                    case 2: loopnum = 9; break;
                    case 3: loopnum = 21; break;
                    case 4: loopnum = FOURSETNUM; break;
                }

                // Only the slots the layout uses are reset, since those are all that get counted.
                for (int i = 0; i < loopnum; i++) { resultNum[i] = 0; resultCpy[i] = 0; }
                // All 48 name and id lists are cleared, so exports never mix in genes from a
                // previous file.
                for (int i = 0; i < 48; i++) { resultOut[i].Clear(); resultNames[i].Clear(); resultIds[i].Clear(); }

                // Tallying runs only for a supported list count.
                if (totalSets == 2 || totalSets == 3 || totalSets == 4)
                {
                    // HashSet order is not defined, so names within a slot are in no promised
                    // order.
                    foreach (string nm in names)
                    {
                        ArrayList tmpids = new ArrayList();
                        int mask = 0; int direction = 0; int slot = 0; int totalcnt = 0;
                        for (int j = 0; j < totalSets; j++)
                        {
                            // Linear search through list j for each name, so the cost grows with
                            // names times list length.
                            int pm = ids[j].IndexOf(nm);
                            if (pm != -1)
                            {
                                // 10^j puts list j in decimal digit j, which builds the mask used
                                // below.
                                mask += (int)Math.Pow(10, j);
                                // Any value containing a minus sign counts as down. Anything else,
                                // including text like "up" or an empty value, counts as up.
                                if (perms[j][pm].ToString().Contains("-")) { direction--; totalcnt++; }
                                else { direction++; totalcnt++; }
                                // Records the list index and raw value for the region export.
                                tmpids.Add(j); tmpids.Add(perms[j][pm].ToString());
                            }
                        }

                        // Each list that holds the gene adds 10^j to mask, so its decimal digits
                        // act as a membership mask: list 1 gives 1, list 2 gives 10, lists 1 and 3
                        // give 101. The mask is mapped to the first of the region's three slots,
                        // so the regions fall in binary order of the mask and each takes three
                        // consecutive entries of resultNum.
                        if (mask == 1) slot = 0;
                        // Masks with digits beyond totalSets never occur, because the loop above
                        // checks only the first totalSets lists.
                        if (mask == 10) slot = 3;
                        if (mask == 11) slot = 6;
                        if (mask == 100) slot = 9;
                        if (mask == 101) slot = 12;
                        if (mask == 110) slot = 15;
                        if (mask == 111) slot = 18;
                        if (mask == 1000) slot = 21;
                        if (mask == 1001) slot = 24;
                        if (mask == 1010) slot = 27;
                        if (mask == 1011) slot = 30;
                        if (mask == 1100) slot = 33;
                        if (mask == 1101) slot = 36;
                        if (mask == 1110) slot = 39;
                        if (mask == 1111) slot = 42;

                        // direction counts +1 for each up and -1 for each down entry, and totalcnt
                        // counts the lists that hold the gene. If all entries agree, direction equals
                        // +totalcnt or -totalcnt. Otherwise the gene is contra-regulated and goes
                        // in the region's second slot. Example: a gene up in list 1 and down in
                        // list 3 gives mask 101, base 12, direction 0 and totalcnt 2, so it lands in
                        // slot 13.
                        if (direction != -totalcnt && direction != totalcnt) slot++;
                        // All down goes in the third slot. For example, down in lists 1 and 3
                        // gives direction -2, which equals -totalcnt, so the slot is 12 + 2 = 14. All
                        // up keeps the base slot.
                        if (direction == -totalcnt) slot = slot + 2;
                        // The copy keeps the loaded count for the Result menu item.
                        resultNum[slot]++; resultCpy[slot]++;
                        // The name goes into the same slot whose count was raised, so exports and
                        // displayed counts line up.
                        resultNames[slot].Add(nm);
                        // Joins the pairs, such as "0,1.2,2,-0.5", for the region export to split
                        // again.
                        resultIds[slot].Add(String.Join(",", tmpids.ToArray()));
                    }
                }

                // Refresh paints the panel right away, which records a new metafile from the
                // updated counts.
                splitContainer1.Panel1.Refresh();
            }
            catch
            {
                // Any failure, whether file access, Excel, or an index past the four lists, lands
                // here.
                MessageBox.Show("Input Error: Check validity of input file.", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        #endregion
        #region Result function
        /// <summary>
        /// Restores the loaded counts after Sequence has replaced them, then repaints.
        /// </summary>
        private void resultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int loopnum = 0;
            switch (totalSets)
            {
                case 2: loopnum = 9; break;
                case 3: loopnum = 21; break;
                case 4: loopnum = FOURSETNUM; break;
            }

            // resultCpy matches the last load, so this undoes only display changes.
            for (int i = 0; i < loopnum; i++) resultNum[i] = resultCpy[i];
            splitContainer1.Panel1.Refresh();
        }

        /// <summary>
        /// Shows each slot's own index in place of its count. The picture then tells which number
        /// to give Save Region, or which slot a click reports.
        /// </summary>
        private void sequenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int loopnum = 0;
            switch (totalSets)
            {
                case 2: loopnum = 9; break;
                case 3: loopnum = 21; break;
                case 4: loopnum = FOURSETNUM; break;
            }

            // Slot i displays i, such as 13 for the contra count of the list-1-and-3 region in the
            // three-list layout.
            for (int i = 0; i < loopnum; i++) resultNum[i] = i;
            splitContainer1.Panel1.Refresh();
        }
        #endregion
        #region Save
        /// <summary>
        /// Encodes the last painted metafile in the raster format chosen from the filter list.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Jpeg Image|*.jpg|Bitmap Image|*.bmp|Gif Image|*.gif|PNG Image|*.png";
            fileDialog.Title = "Save an Image File";
            // The dialog's result is not read. Cancelling leaves FileName empty, which the test
            // below uses.
            fileDialog.ShowDialog();

            if (fileDialog.FileName != "")
            {
                // FilterIndex is 1-based and follows the order of the filter string.
                switch (fileDialog.FilterIndex)
                {
                    case 1: metafile.Save(fileDialog.FileName, ImageFormat.Jpeg); break;
                    case 2: metafile.Save(fileDialog.FileName, ImageFormat.Bmp); break;
                    case 3: metafile.Save(fileDialog.FileName, ImageFormat.Gif); break;
                    case 4: metafile.Save(fileDialog.FileName, ImageFormat.Png); break;
                }
            }
        }
        #endregion

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("TELLEREN Software\nVersion 1.0.0.2", "About", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Maps a click from panel pixels back to unscaled layout units and reports, in a message
        /// box, which region's row lies under it.
        /// </summary>
        private void splitContainer1_Panel1_MouseClick(object sender, MouseEventArgs e)
        {
            Point p = e.Location;
            Rectangle rect;
            Size panelsz = splitContainer1.Panel1.ClientSize;
            // These are the same two fit ratios that OnPaint compares when it scales the picture
            // into the panel.
            float vratio = (float)panelsz.Height / metafile.Height;
            float hratio = (float)panelsz.Width / metafile.Width;
            float ratio = 1;
            int titleOffset;

            // The smaller ratio is the one that made the picture fit.
            if (vratio >= hratio) ratio = hratio;
            else ratio = vratio;

            // Dividing by the fit ratio and then by graphScan undoes both scalings. With ratio
            // 0.1, the click (65,40) becomes (130,80), the two-list region 2 anchor.
            p.X = (int)(p.X / ratio / graphScan);
            p.Y = (int)(p.Y / ratio / graphScan);

            // The four-list table also serves any totalSets outside 2 to 4, matching OnPaint's
            // default.
            Point[] textPoints = set4TextPoint;
            switch (totalSets)
            {
                case 2:
                    {
                        textPoints = set2TextPoint;
                        break;
                    }
                case 3:
                    {
                        textPoints = set3TextPoint;
                        break;
                    }
                case 4:
                    {
                        break;
                    }
            }

            // Each rectangle is tested three times, shifted by one line each time, for the up,
            // contra and down rows around the anchor point.
            // The last anchor of each layout is not a region.
            for (int i = 0; i < textPoints.Length - 1; i++)//each Perm
            {
                //we need update the first rect only
                rect = new Rectangle(textPoints[i], textSize);
                // One line of text in unscaled units, the same 1.2 font heights that the Draw
                // methods step by.
                titleOffset = (int)(textFonts[0].Height * 1.2 / graphScan);
                rect.Offset(0, -titleOffset);
                // The box reported is region i. Up, Diff and Down are rows 0, 1 and 2, so slot =
                // 3i + row, which is what Sequence displays.
                if (rect.Contains(p)) { MessageBox.Show("Up: " + i.ToString()); }
                rect.Offset(0, titleOffset);
                if (rect.Contains(p)) { MessageBox.Show("Diff: " + i.ToString()); }
                rect.Offset(0, titleOffset);
                if (rect.Contains(p)) { MessageBox.Show("Down: " + i.ToString()); }
            }
        }

        /// <summary>
        /// Asks for a slot number and writes each gene in that slot, with its value from every list
        /// that holds it, to a new Excel workbook.
        /// </summary>
        private void exportRegionTextToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // Excel is started and a workbook created before the prompt, so this happens even when
            // the number is rejected.
            Excel.Application excelApp = new Excel.Application();
            Excel.Workbook wkbook = excelApp.Workbooks.Add(Type.Missing);
            Excel.Worksheet ws = (Excel.Worksheet)wkbook.ActiveSheet;
            // A cancelled prompt returns an empty string, which fails the conversion below.
            string reg = Microsoft.VisualBasic.Interaction.InputBox("Enter Region Number: ", "User Prompt", "0", -1, -1);
            int region;
            try
            {
                // Non-numeric or overflowing input throws and gets the parse message.
                region = Convert.ToInt32(reg);
            }
            catch
            {
                MessageBox.Show("Parse Error: Please enter an integer.","Error",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
                return;
            }
            int outnum = 0;
            switch (totalSets)
            {
                case 2: outnum = 9; break;
                case 3: outnum = 21; break;
                case 4: outnum = FOURSETNUM; break;
            }
            // The valid range is 0 to outnum - 1, such as 0 to 20 for three lists. With totalSets
            // outside 2 to 4, outnum is 0 and every number is rejected.
            if (region >= outnum || region < 0)
            {
                MessageBox.Show("Input Error: Input is not a valid region number.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                for (int j = 0; j < totalSets; j++)
                {
                    // Row 1 labels columns 2 to totalSets+1 by list; column 1 holds gene names.
                    ws.Cells[1, j + 2] = "List " + (j + 1).ToString();
                }
                // Rows start at 2, one per gene in the slot, in resultNames order, which matches
                // resultIds entry by entry.
                for (int i = 0; i < resultNames[region].Count; i++)
                {
                    ws.Cells[i + 2, 1] = resultNames[region][i];
                    //split ids
                    string[] idPairs = resultIds[region][i].ToString().Split(',');
                    // Pairs are list index then value. "0,1.2,2,-0.5" writes 1.2 into column 2 and
                    // -0.5 into column 4.
                    for (int j = 0; j < idPairs.Length; j += 2)
                    {
                        ws.Cells[i + 2, Convert.ToInt32(idPairs[j]) + 2] = idPairs[j + 1];
                    }
                }
                // saveFileDialog1 is a shared field, so its FileName carries over from earlier
                // saves.
                saveFileDialog1.Filter = "XLS file|*.xls";
                saveFileDialog1.ShowDialog();
                if (saveFileDialog1.FileName != "")
                {
                    // xlNoChange keeps the workbook's access mode. The workbook is closed only
                    // after a save.
                    wkbook.SaveAs(saveFileDialog1.FileName, Missing.Value, Missing.Value, Missing.Value,
                     Missing.Value, Missing.Value, Excel.XlSaveAsAccessMode.xlNoChange, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                    ((Excel._Workbook)wkbook).Close(Missing.Value, Missing.Value, Missing.Value);
                }
            }
        }
        /// <summary>
        /// Writes every slot's gene names as CSV, one column per slot, with rows filled down as far
        /// as the longest slot.
        /// </summary>
        private void exportTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int outnum = 0;
            switch (totalSets)
            {
                case 2: outnum = 9; break;
                case 3: outnum = 21; break;
                case 4: outnum = FOURSETNUM; break;
            }

            // The header is region_0 to region_{outnum-1}, each followed by a comma, so every line
            // ends with a trailing comma.
            StringBuilder outline = new StringBuilder();
            for (int j = 0; j < outnum; j++)
            {
                outline.Append("region_" + j.ToString() + ",");
            }
            outline.AppendLine();
            // Row i holds the i-th name of every slot, with blank cells where a slot is shorter.
            for (int i = 0; true; i++)
            {
                // Stays true only if no slot had an i-th name.
                bool lastRow = true; //seek if it's the last of a row
                for (int j = 0; j < outnum; j++)
                {
                    // Example with slot 0 holding two names and slot 1 none: rows 0 and 1 get one
                    // name each, and row 2 is all commas and ends the loop.
                    if (resultNames[j].Count > i)
                    {
                        outline.Append(resultNames[j][i] + ",");
                        lastRow = false;
                    }
                    else outline.Append(",");
                }
                // The line is written before the check, so the file always ends with one row of
                // empty cells.
                outline.AppendLine();
                if (lastRow) break;
            }

            saveFileDialog1.Filter = "CSV file|*.csv";
            saveFileDialog1.ShowDialog();
            if (saveFileDialog1.FileName != "")
            {
                // StreamWriter writes UTF-8 and replaces any existing file.
                TextWriter tw = new StreamWriter(saveFileDialog1.FileName);
                tw.WriteLine(outline.ToString());
                tw.Close();
            }
        }
        /// <summary>
        /// Same column layout as the CSV export, but written to Excel cells with 1-based columns.
        /// No trailing empty row is written, since cells are set only where a name exists.
        /// </summary>
        private void exportxlsTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Excel.Application excelApp = new Excel.Application();
            Excel.Workbook wkbook = excelApp.Workbooks.Add(Type.Missing);
            Excel.Worksheet ws = (Excel.Worksheet)wkbook.ActiveSheet;
            int outnum = 0;
            switch (totalSets)
            {
                case 2: outnum = 9; break;
                case 3: outnum = 21; break;
                case 4: outnum = FOURSETNUM; break;
            }
            for (int j = 0; j < outnum; j++)
            {
                ws.Cells[1, j + 1] = "region_" + j.ToString();
            }
            // Ends after the first row index where no slot has a name.
            for (int i = 0; true; i++)
            {
                bool lastRow = true; //seek if it's the last of a row
                for (int j = 0; j < outnum; j++)
                {
                    if (resultNames[j].Count > i)
                    {
                        // Cell row i+2 leaves row 1 for the region headers.
                        ws.Cells[i + 2, j + 1] = resultNames[j][i];

                        lastRow = false;
                    }
                }
                if (lastRow) break;
            }
            saveFileDialog1.Filter = "XLS file|*.xls";
            saveFileDialog1.ShowDialog();
            // An empty FileName means no save; the workbook then stays open.
            if (saveFileDialog1.FileName != "")
            {
                wkbook.SaveAs(saveFileDialog1.FileName, Missing.Value, Missing.Value, Missing.Value,
                 Missing.Value, Missing.Value, Excel.XlSaveAsAccessMode.xlNoChange, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                ((Excel._Workbook)wkbook).Close(Missing.Value, Missing.Value, Missing.Value);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        // For auto refresh!
        private void splitContainer1_Panel1_Paint(object sender, PaintEventArgs e)
        {
            // Forwards the panel's paint to the form's OnPaint, which draws straight onto the
            // panel, so resizing or uncovering the panel repaints the diagram.
            OnPaint(e);
        }

        // About drawing
        protected override void OnPaint(PaintEventArgs e)
        {
            // Create a Graphics object for the Panel.
            Graphics graph = splitContainer1.Panel1.CreateGraphics();
            // The panel's device context is the reference device for the new metafile's resolution
            // and units.
            IntPtr hdc = graph.GetHdc();
            // A new metafile is recorded for every paint, into the shared stream ms.
            Metafile mf = new Metafile(ms, hdc);

            // Every drawing call on this Graphics is recorded into mf, not drawn on screen.
            Graphics metaGraphics = Graphics.FromImage(mf);//draw & get Object

            // select diff function
            switch (totalSets)
            {
                // The Draw methods read resultNum, textFonts and fontBrush as they stand, so
                // counts changed by loadData, Sequence or Result show on the next paint.
                case 2: DrawTwoSets(metaGraphics); break;
                case 3: DrawThreeSets(metaGraphics); break;
                case 4: DrawFourSets(metaGraphics); break;
                // Any totalSets outside 2 to 4 draws the four-list layout.
                default: DrawFourSets(metaGraphics); break;
            }

            // Disposing the recording Graphics ends the recording, so mf can be drawn and cloned
            // afterwards.
            metaGraphics.Dispose();
            // The device context must be released before its Graphics is disposed.
            graph.ReleaseHdc(hdc);
            graph.Dispose();

            // Redraw on resizing panel
            // Redraw Metafile
            double p = 0; double q = 0;//for ratio
            // Fits the picture inside the panel's client area while keeping its aspect ratio.
            Rectangle rect = splitContainer1.Panel1.ClientRectangle;
            // Height over width of the picture and of the target area; the larger of the two
            // decides which side is kept.
            p = (double)mf.Height / mf.Width;//from
            q = (double)rect.Height / rect.Width;//to
            aspectRatio = (double)mf.Width / mf.Height;
            //picture can't exceed the rect
            if (p > q)
            {
                // A picture taller in proportion than the panel keeps the full height, and the
                // width is cut to match.
                rect.Width = rect.Height * mf.Width / mf.Height;
            }
            else if (p < q)
            {
                // Example: a 500 by 347 panel and a 2000 by 1000 picture give p 0.5 and q 0.69, so
                // the height becomes 500 * 1000 / 2000 = 250.
                rect.Height = rect.Width * mf.Height / mf.Width;
            }
            // The picture is drawn from the panel's top-left corner at the fitted size. The click
            // handler assumes this same origin and scale.
            using (Graphics panelGraphics = splitContainer1.Panel1.CreateGraphics()) panelGraphics.DrawImage(mf, rect);

            // connet to save function
            if (metafile != null) metafile.Dispose();
            // The clone outlives mf, which is disposed next, and is what Save Picture and the
            // click mapping use.
            metafile = (Metafile)mf.Clone();
            mf.Dispose();
            // The base call raises the form's own Paint event.
            base.OnPaint(e);
        }


        /// <summary>
        /// Has the shape of the callback that Graphics.EnumerateMetafile calls once per record. It
        /// replays each record through metafile.PlayRecord.
        /// </summary>
        private bool MetafileCallback(
            EmfPlusRecordType recordType,
            int flags,
            int dataSize,
            IntPtr data,
            PlayRecordCallback callbackData)
        {
            // Records that carry no data are played with a null array.
            byte[] dataArray = null;
            // The record data is unmanaged memory, so it is copied into a managed array before
            // PlayRecord gets it.
            if (data != IntPtr.Zero)
            {
                // Copy the metafile data to a byte array
                dataArray = new byte[dataSize];
                // Copies exactly dataSize bytes starting at the record's data pointer.
                System.Runtime.InteropServices.Marshal.Copy(data, dataArray, 0, dataSize);
            }
            // Play a metafile record
            metafile.PlayRecord(recordType, flags, dataSize, dataArray);
            // Returning true lets enumeration go on to the next record.
            return true;
        }
    }
}
