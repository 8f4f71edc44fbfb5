/*
 * Draws a cube puzzle of N×N squares per side (N from 1 to 12) in a PictureBox and animates it.
 * Every timer tick projects each visible square through a perspective view, shades it if shading
 * is on, and redraws it. A mouse press either grabs a visible square or lands on empty space.
 * While the button is held, dragging empty space rotates every point of the cube about its centre.
 * Dragging a grabbed square more than 30 pixels chooses an axis, a direction and a slice from the
 * drag's angle to the square's projected edges. A slice turn moves colours a quarter turn and
 * rotates the slice's points 90° back, then ten 9° timer steps turn it forward again; the current
 * cube, grid size, mouse flags and the running twist's settings are shared through static fields.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ルービックキューブ
{
    /// <summary>
    /// メイン
    /// </summary>
    public partial class Form1 : Form
    {
        //------ <宣言>
        static RubicCube cube;          //立方体オブジェクト
        /// <summary>
        /// The timer handler and the nested classes reach the cube and the display through these
        /// static fields (Face.ShowImage draws through dpy, and Twist and the axis builders read
        /// cube), so Form1_Load must assign both before any drawing.
        /// </summary>
        static Display dpy;             //画面オブジェクト

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Form1()
        {
            // Creates the controls and connects the mouse, resize, timer, combo box, slider and
            // button handlers below; the timer is created enabled, with a 10 ms interval.
            InitializeComponent();
        }

        /// <summary>
        /// 起動時の初期化
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // The projection scale is the shorter side of the picture box, so unit coordinates map
            // into a square that fits; for example a 510×510 box gives 510, and the cube centre
            // lands at (255, 255).
            Display.factor = Math.Min(displayPic.Width, displayPic.Height);
            // The Display wraps a bitmap sized to the picture box at this moment; Delete allocates
            // a new one on every redraw, which follows later resizes.
            dpy = new Display(displayPic);
            // Starts with a 3×3 grid. The constructor also sets the static RubicCube.Line, which
            // every grid loop in the nested classes reads.
            cube = new RubicCube(3);
        }

        /// <summary>
        /// クリックした場所を判定する
        /// </summary>
        private void displayPic_MouseDown(object sender, MouseEventArgs e)
        {
            // The press position becomes the reference point from which the timer measures how far
            // the cursor has been dragged.
            MouseClass.mouseP = displayPic.PointToClient(Cursor.Position);

            // Surfaces are tried in index order 0..5 and their squares row by row. The first
            // visible square whose projected outline contains the point wins, so squares facing
            // away cannot be grabbed.
            for (int s = 0; s < 6; s++)
                for (int i = 0; i < RubicCube.Line; i++)
                    for (int j = 0; j < RubicCube.Line; j++)
                    {
                        // The visible flag is checked first so that hidden squares, whose
                        // projections can overlap the front ones, never claim the click.
                        if (cube.Surfaces[s].faces[i, j].visible && cube.Surfaces[s].faces[i, j].JudgeIOSide(MouseClass.mouseP))
                        {
                            //面をつかんだ
                            MouseClass.cubeClick = true;
                            // Stores the surface index, the first grid index and the second grid
                            // index. The timer uses them to find the square's projected edges and
                            // the slice number.
                            MouseClass.clickPlace = new int[] { s, i, j };
                            return;
                        }
                    }

            //何もない場所をつかんだ
            MouseClass.voidClick = true;
        }

        /// <summary>
        /// クリック解除
        /// </summary>
        private void displayPic_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the button ends both drag modes. A twist already under way still finishes
            // all ten steps, because the timer drives it from TwistClass.counter and not from
            // these flags.
            MouseClass.voidClick = false;
            MouseClass.cubeClick = false;
        }

        /// <summary>
        /// 定期処理
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // The cursor is polled on every 10 ms tick in picture-box coordinates rather than
            // taken from mouse-move events.
            Point cursorP = displayPic.PointToClient(Cursor.Position);

            //立方体全体の回転
            if (MouseClass.voidClick)
            {
                // Builds a rotation about the cube centre (0.5, 0.5, 0.25), where the constructor
                // placed it: move the centre to the origin, rotate, and move it back. Vertical
                // motion turns about X and horizontal motion about Y, at half a degree per pixel.
                // For example, a 10-pixel move to the right since the last tick gives
                // RORATE_Y_3(5), a 5° turn.
                Matrix m = new Matrix();
                m.TRANSLATE_3(-0.5, -0.5, -0.25);
                m.RORATE_X_3(-(double)(cursorP.Y - MouseClass.mouseP.Y) / 2);
                m.RORATE_Y_3((cursorP.X - MouseClass.mouseP.X) / 2d);
                m.TRANSLATE_3(0.5, 0.5, 0.25);
                // Applied to every square's points and to every surface's own corner copies, which
                // also recomputes all normals and visibility flags.
                cube.BUILD_TRANSFORM(m);
                // Moving the reference to the cursor means the next tick rotates only by the new
                // motion, not by the whole drag so far.
                MouseClass.mouseP = cursorP;
            }

            //段の回転
            if (MouseClass.cubeClick && Math.Abs(cursorP.X - MouseClass.mouseP.X) + Math.Abs(cursorP.Y - MouseClass.mouseP.Y) > MouseClass.radius)
            {
                // Projected corners of the grabbed square: ps[0]→ps[1] runs along the first grid
                // index and ps[0]→ps[3] along the second, following the corner order set in the
                // Face constructor.
                Point[] ps = cube.Surfaces[MouseClass.clickPlace[0]].faces[MouseClass.clickPlace[1], MouseClass.clickPlace[2]].PERSPECTIVE_TRANSFORM();
                Point side1 = new Point(ps[1].X - ps[0].X, ps[1].Y - ps[0].Y);
                Point side2 = new Point(ps[3].X - ps[0].X, ps[3].Y - ps[0].Y);
                Point drag = new Point(cursorP.X - MouseClass.mouseP.X, cursorP.Y - MouseClass.mouseP.Y);
                // Each angle between the drag and an edge lies between 0 and π. The drag is never
                // zero-length here, because it passed the 30-pixel test. An angle above π/2 means
                // the drag runs against that edge's direction.
                double rad1 = Vector2D.seekRad(drag, side1);
                double rad2 = Vector2D.seekRad(drag, side2);

                // Every case for surface indices 0..5 overwrites these starting values, and 0..5
                // is the only range the mouse handler can store.
                char way = 'X';
                int sign = 1;
                int level = 0;

                // A smaller sine against side1 means the drag is closer to parallel with the
                // first-index edge, so the slice with a fixed second index turns. Example: on
                // surface 0 the first index runs along y and the second along z, so a drag along y
                // picks way 'Z' and level = clickPlace[2]. For each surface, the sign flips
                // according to whether the drag runs with or against the edge.
                if (Math.Sin(rad1) < Math.Sin(rad2))
                {
                    switch (MouseClass.clickPlace[0])
                    {
                        case 0:
                            way = 'Z';
                            if (rad1 > Math.PI / 2) sign *= -1;
                            break;
                        case 1:
                            way = 'Z';
                            if (rad1 < Math.PI / 2) sign *= -1;
                            break;
                        case 2:
                            way = 'Z';
                            if (rad1 < Math.PI / 2) sign *= -1;
                            break;
                        case 3:
                            way = 'Z';
                            if (rad1 > Math.PI / 2) sign *= -1;
                            break;
                        case 4:
                            way = 'X';
                            if (rad1 > Math.PI / 2) sign *= -1;
                            break;
                        case 5:
                            way = 'X';
                            if (rad1 < Math.PI / 2) sign *= -1;
                            break;
                    }
                    level = MouseClass.clickPlace[2];
                }
                else
                {
                    // The drag lies closer to the second-index edge, so the slice with a fixed
                    // first index turns. For example, on surface 0 a drag along z picks way 'X',
                    // the slice of constant y index.
                    switch (MouseClass.clickPlace[0])
                    {
                        case 0:
                            way = 'X';
                            if (rad2 < Math.PI / 2) sign *= -1;
                            break;
                        case 1:
                            way = 'X';
                            if (rad2 > Math.PI / 2) sign *= -1;
                            break;
                        case 2:
                            way = 'Y';
                            if (rad2 > Math.PI / 2) sign *= -1;
                            break;
                        case 3:
                            way = 'Y';
                            if (rad2 < Math.PI / 2) sign *= -1;
                            break;
                        case 4:
                            way = 'Y';
                            if (rad2 < Math.PI / 2) sign *= -1;
                            break;
                        case 5:
                            way = 'Y';
                            if (rad2 > Math.PI / 2) sign *= -1;
                            break;
                    }
                    // The first grid index is the slice number here, because the drag runs along
                    // the second index.
                    level = MouseClass.clickPlace[1];
                }

                // Only one twist can run at a time, and counter -1 means idle. While an animation
                // plays, this block is still reached on every tick but does nothing. Because
                // mouseP is reset only when the animation ends, another drag of more than 30
                // pixels is needed to start the next turn.
                if (TwistClass.counter == -1)
                {
                    TwistClass.counter = 0;
                    // TwistStart moves the colours and turns the slice's points 90° backwards, so
                    // the animation steps below carry them forward again.
                    cube.TwistStart(way, sign, level);
                }
            }

            //回転のアニメーション
            if (TwistClass.counter >= 0)
            {
                // Each step turns the stored slice by TwistClass.value (9°) times the sign. The
                // counter runs from 0 to 9, giving ten steps and 90° in all, and then drops back
                // to -1.
                cube.Twist(TwistClass.way, TwistClass.sign, TwistClass.level);
                TwistClass.counter++;
                if (TwistClass.counter >= 10)
                {
                    TwistClass.counter = -1;
                    // Moving the drag reference to the cursor keeps the finished drag from
                    // immediately counting as a new one.
                    MouseClass.mouseP = cursorP;
                }
            }

            //再描画
            if (this.Width >= this.MinimumSize.Width)
            {
                // The redraw is skipped while the form is narrower than its minimum width.
                // Otherwise Delete supplies a blank bitmap sized to the current picture box, and
                // the cube then paints every visible square from scratch.
                dpy.Delete();
                cube.ShowImage();
            }
        }

        /// <summary>
        /// 立方体の大きさを変更する
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            int size;
            // TryParse skips text that is not a number. A new cube resets all colours and the
            // orientation, and it replaces the static grid size that the rest of the code reads.
            if (int.TryParse(cubeSizeText.Text, out size))
                cube = new RubicCube(size);
        }

        /// <summary>
        /// 表示サイズの変更
        /// </summary>
        private void displayPic_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the projection scale at the shorter side, so the cube stays square when the
            // box is stretched; 600×400 gives 400. This paints into the current bitmap, and the
            // next tick's Delete swaps in one of the new size.
            Display.factor = Math.Min(displayPic.Width, displayPic.Height);
            //Form1_Load より前(フォームの自動スケーリング中)はまだ立方体が無い
            if (cube != null)
                cube.ShowImage();
        }

        /// <summary>
        /// 光源処理の段階を変更する
        /// </summary>
        private void lightingBar_Scroll(object sender, EventArgs e)
        {
            // Slider value 0 turns shading off. Values 1..6 map to lightlevel 5..0, so moving the
            // slider right darkens the shading: level 0 uses the raw angle, and higher levels pull
            // brightness toward full (see Face.Lighting).
            if (lightingBar.Value == 0)
            {
                RubicCube.lightBool = false;
            }
            else
            {
                RubicCube.lightBool = true;
                RubicCube.lightlevel = lightingBar.Maximum - lightingBar.Value;
            }
        }

        /// <summary>
        /// 立方体を崩す
        /// </summary>
        private void breakBut_Click(object sender, EventArgs e)
        {
            // Scrambles by swapping colours only. Geometry, orientation and any twist that is
            // currently animating are left as they are.
            cube.randomTwist();
        }

        //マウスクラス---------------------------------------------------
        static class MouseClass
        {
            /// <summary>何も無反応かどうか</summary>
            public static bool voidClick = false;
            /// <summary>立方体回転かどうか</summary>
            public static bool cubeClick = false;
            /// <summary>立方体回転場所</summary>
            public static int[] clickPlace = new int[3];
            /// <summary>判定の半径</summary>
            public static int radius = 30;

            /// <summary>マウスの座標</summary>
            public static Point mouseP = new Point(-10,-10);
        }

        //計算クラス---------------------------------------------------
        static class Vector2D
        {
            /// <summary>
            /// 2次元ベクトルのなす角度を求める
            /// </summary>
            /// <param name="p1">ベクトル1の座標</param>
            /// <param name="p2">ベクトル2の座標</param>
            /// <returns>なす角度</returns>
            public static double seekRad(Point p1, Point p2)
            {
                // The dot product over the product of the lengths, held within ±1 against rounding
                // and passed to Acos, gives the unsigned angle in 0..π. A zero-length vector gives
                // 0/0 = NaN.
                return Math.Acos(Math.Max(-1, Math.Min(1, (p1.X * p2.X + p1.Y * p2.Y) / (Math.Sqrt(p1.X * p1.X + p1.Y * p1.Y) * Math.Sqrt(p2.X * p2.X + p2.Y * p2.Y)))));
            }
        }

        //立方体ツイストクラス------------------------------------------
        static class TwistClass
        {
            /// <summary>
            /// 1回の立方体回転の角度
            /// </summary>
            public const int value = 9;

            /// <summary>向き</summary>
            public static char way;
            /// <summary>回転向き</summary>
            public static int sign;
            /// <summary>回転段数</summary>
            public static int level;
            /// <summary>カウンタ</summary>
            public static int counter = -1;
        }

        //画面クラス---------------------------------------------------------
        class Display
        {
            /// <summary>拡大率</summary>
            public static double factor;
            /// <summary>PictureBox</summary>
            PictureBox pic;
            /// <summary>表示する画像</summary>
            Bitmap bmp;
            /// <summary>画像処理をするクラス</summary>
            Graphics g;
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="pic">表示するPictureBox</param>
            public Display(PictureBox pic)
            {
                this.pic = pic;
                // The bitmap takes the picture box's size at this moment; later resizes are
                // handled by Delete, which builds a new bitmap of the current size.
                this.bmp = new Bitmap(pic.Width, pic.Height);
                this.pic.Image = bmp;
                // All drawing goes through this Graphics onto the bitmap the control shows. Delete
                // replaces both of them together, so they always refer to the same image.
                this.g = Graphics.FromImage(bmp);
            }
            /// <summary>
            /// 表示場所の幅を返す
            /// </summary>
            public int Width
            {
                get
                {
                    return pic.Width;
                }
            }
            /// <summary>
            /// 表示場所の高さを返す
            /// </summary>
            public int Height
            {
                get
                {
                    return pic.Height;
                }
            }



            /// <summary>
            /// 画像を左上指定で貼り付ける
            /// </summary>
            /// <param name="img">表示する画像</param>
            /// <param name="position">表示場所</param>
            public void DrawImage(Image img, Point position)
            {
                g.DrawImage(img, position);
                DisplayUpdate();
            }

            /// <summary>
            /// 画像を範囲指定で貼り付ける
            /// </summary>
            /// <param name="img">表示する画像</param>
            /// <param name="scope">表示する範囲</param>
            public void DrawImage(Image img, Rectangle scope)
            {
                g.DrawImage(img, scope);
                DisplayUpdate();
            }


            /// <summary>
            /// 直線を引く
            /// </summary>
            /// <param name="p1">始点</param>
            /// <param name="p2">終点</param>
            public void DrawLine(Point p1, Point p2)
            {
                g.DrawLine(Pens.Black, p1, p2);
                DisplayUpdate();
            }


            /// <summary>
            /// 四角形を塗り潰す
            /// </summary>
            /// <param name="c">色</param>
            /// <param name="points">座標</param>
            public void FillPolygon(Color c, Point[] points)
            {
                // The brush is disposed right after filling. Winding mode fills every region the
                // outline encloses, even where a projected quadrilateral crosses itself.
                using (SolidBrush s = new SolidBrush(c))
                    g.FillPolygon(s, points, System.Drawing.Drawing2D.FillMode.Winding);
                // The black outline is drawn after the fill, so the borders between squares stay
                // visible over neighbouring colours.
                g.DrawPolygon(Pens.Black, points);
            }

            /// <summary>
            /// 黒い点を表示する
            /// </summary>
            public void DrawPoint(Point p)
            {
                // Shifts to the top-left corner of a 9×9 box so the dot is centred on p. For
                // example, p = (100, 100) fills the box that starts at (96, 96) and is 9 pixels
                // wide.
                p.X -= 4;
                p.Y -= 4;
                g.FillEllipse(Brushes.Black, p.X, p.Y, 9, 9);
            }

            /// <summary>
            /// 表示する
            /// </summary>
            private void DisplayUpdate()
            {
                // Hands the same bitmap back to the PictureBox after drawing. FillPolygon and
                // DrawPoint skip this step and rely on the bitmap already being the control's
                // image.
                pic.Image = bmp;
            }
            /// <summary>
            /// 画像を削除する
            /// </summary>
            public void Delete()
            {
                // The old Graphics is disposed first because it draws into the old bitmap. The old
                // bitmap itself is disposed only after the new one is on the control, so the
                // PictureBox never holds a disposed image.
                Bitmap old = this.bmp;
                this.g.Dispose();
                this.bmp = new Bitmap(pic.Width, pic.Height);
                this.pic.Image = bmp;
                this.g = Graphics.FromImage(bmp);
                old.Dispose();
            }
            /// <summary>
            /// 出力してる画像の一部を切り取る
            /// </summary>
            /// <param name="rect">切り取る画像の範囲</param>
            /// <returns>切り取った画像</returns>
            public Bitmap Cut(Rectangle rect)
            {
                // Copies the given region in the same pixel format; the rectangle has to lie
                // inside the bitmap.
                return bmp.Clone(rect, bmp.PixelFormat);
            }


            /// <summary>
            /// Gives the cursor position in this display's picture-box coordinates.
            /// </summary>
            public Point PointToClient()
            {
                return this.pic.PointToClient(Cursor.Position);
            }
        }

        //ルービックキューブクラス-----------------------------------------
        class RubicCube
        {
            /// <summary>
            /// 光源処理をするときはtrue
            /// </summary>
            public static bool lightBool = false;
            /// <summary>
            /// 光源処理の段階数
            /// </summary>
            public static int lightlevel = 0;

            /// <summary>
            /// 一辺のマス数
            /// </summary>
            public static int Line;
            /// <summary>
            /// 面
            /// </summary>
            public Surface[] Surfaces;
            /// <summary>
            /// ランダムツイストの回数
            /// </summary>
            static int randomTwistValue = 20;

            /// <summary>
            /// 視点ベクトル
            /// </summary>
            public static Vector eyeVector = new Vector(0, 0, -1);
            /// <summary>
            /// 光源ベクトル
            /// </summary>
            public static Vector lightVector = new Vector(-0.5, 0.5, -1);
            /// <summary>
            /// 視点
            /// </summary>
            public static DPoint3 eyePoint = new DPoint3(0.5, 0.5, 2);

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="line">一辺のマス数</param>
            public RubicCube(int line)
            {
                // Line is static and is set before any Surface is built, because Surface and Face
                // take their grid size and square size from it. Building another cube changes it
                // for every existing object as well.
                RubicCube.Line = line;
                // The index order matters: 0/1 are X±, 2/3 are Y± and 4/5 are Z±. Twist,
                // ColorTwist90, the drag handler and the axis builders all address surfaces by
                // these numbers.
                this.Surfaces = new Surface[6];
                this.Surfaces[0] = new Surface("X+");
                this.Surfaces[1] = new Surface("X-");
                this.Surfaces[2] = new Surface("Y+");
                this.Surfaces[3] = new Surface("Y-");
                this.Surfaces[4] = new Surface("Z+");
                this.Surfaces[5] = new Surface("Z-");

                // Places the unit cube: centre to the origin, scale by 0.4, then centre to (0.5,
                // 0.5, 0.25). This leaves the cube spanning 0.3..0.7 in x and y and 0.05..0.45 in
                // z; for example, corner (1, 1, 1) ends at (0.7, 0.7, 0.45). The zero-degree
                // rotations leave the matrix unchanged, but the transform pass still computes
                // every normal and visibility flag.
                Matrix m = new Matrix();
                m.TRANSLATE_3(-0.5, -0.5, -0.5);
                m.SCALE_3(0.4f, 0.4f, 0.4f);
                m.RORATE_X_3(0);
                m.RORATE_Y_3(0);
                m.RORATE_X_3(0);
                m.TRANSLATE_3(0.5, 0.5, 0.25);
                this.BUILD_TRANSFORM(m);

                // The scramble length grows with grid size: a 3-wide cube gives 21 random quarter
                // turns. The field is static, so the most recently built cube decides it.
                randomTwistValue = line * 7;
            }

            /// <summary>
            /// 画像を表示する
            /// </summary>
            public void ShowImage()
            {
                // Shading is redone for every square before drawing, from each square's current
                // normal. Surfaces are drawn in index order without depth sorting, and hidden
                // squares are skipped by their visible flag. Lighting is called on Form1.cube, so
                // this method assumes it is running on the instance stored there.
                Form1.cube.Lighting();
                for (int i = 0; i < 6; i++)
                    Surfaces[i].ShowImage();
            }

            /// <summary>
            /// 変換する
            /// </summary>
            /// <param name="m">トランスフォーム行列</param>
            public void BUILD_TRANSFORM(Matrix m)
            {
                // Applies m to every square and to each surface's own corner copies, refreshing
                // normals and visibility across the whole cube.
                for (int i = 0; i < 6; i++)
                    Surfaces[i].BUILD_TRANSFORM(m);
            }

            /// <summary>
            /// 変換処理
            /// </summary>
            /// <param name="way">どの向き</param>
            /// <param name="sign">回転方向</param>
            /// <param name="level">何段目か</param>
            public void Twist(char way, int sign, int level)
            {
                // Turns one slice by TwistClass.value × sign degrees about an axis taken from a
                // surface normal, pivoting on the cube centre. In the Face constructor's grid
                // terms, 'X' moves the squares with y index level on the X and Z surfaces, about
                // surface 2's normal. 'Y' moves the x index level on the Y and Z surfaces, about
                // surface 0's normal. 'Z' moves the z index level on the X and Y surfaces, about
                // surface 4's normal. It acts on Form1.cube, not on this.
                Matrix m;
                switch (way)
                {
                    case 'X':
                        m = new Matrix();
                        m.TRANSLATE_3(-0.5, -0.5, -0.25);
                        // RORATE_baseY_3 reads Form1.cube.Surfaces[2].Normal at this moment, so
                        // the axis follows whatever orientation the whole-cube drags have given
                        // the cube.
                        m.RORATE_baseY_3(TwistClass.value * sign);
                        m.TRANSLATE_3(0.5, 0.5, 0.25);

                        for (int i = 0; i < Form1.RubicCube.Line; i++)
                        {
                            Form1.cube.Surfaces[0].faces[level, i].BUILD_TRANSFORM(m);
                            Form1.cube.Surfaces[1].faces[level, i].BUILD_TRANSFORM(m);

                            Form1.cube.Surfaces[4].faces[i, level].BUILD_TRANSFORM(m);
                            Form1.cube.Surfaces[5].faces[i, level].BUILD_TRANSFORM(m);
                        }

                        // An end slice (level 0 or Line-1) also moves the whole end surface,
                        // including its corners and normal. Middle slices move only individual
                        // squares, so no surface corners change. On a 1×1 grid both tests hold and
                        // both end surfaces turn.
                        if (level == 0)
                            Form1.cube.Surfaces[3].BUILD_TRANSFORM(m);
                        if (level == Form1.RubicCube.Line - 1)
                            Form1.cube.Surfaces[2].BUILD_TRANSFORM(m);
                        break;

                    case 'Y':
                        m = new Matrix();
                        m.TRANSLATE_3(-0.5, -0.5, -0.25);
                        m.RORATE_baseX_3(TwistClass.value * sign);
                        m.TRANSLATE_3(0.5, 0.5, 0.25);

                        for (int i = 0; i < Form1.RubicCube.Line; i++)
                        {
                            Form1.cube.Surfaces[2].faces[level, i].BUILD_TRANSFORM(m);
                            Form1.cube.Surfaces[3].faces[level, i].BUILD_TRANSFORM(m);

                            Form1.cube.Surfaces[4].faces[level, i].BUILD_TRANSFORM(m);
                            Form1.cube.Surfaces[5].faces[level, i].BUILD_TRANSFORM(m);
                        }

                        if (level == 0)
                            Form1.cube.Surfaces[1].BUILD_TRANSFORM(m);
                        if (level == Form1.RubicCube.Line - 1)
                            Form1.cube.Surfaces[0].BUILD_TRANSFORM(m);
                        break;

                    case 'Z':
                        m = new Matrix();
                        m.TRANSLATE_3(-0.5, -0.5, -0.25);
                        m.RORATE_baseZ_3(TwistClass.value * sign);
                        m.TRANSLATE_3(0.5, 0.5, 0.25);

                        for (int i = 0; i < Form1.RubicCube.Line; i++)
                        {
                            Form1.cube.Surfaces[0].faces[i, level].BUILD_TRANSFORM(m);
                            Form1.cube.Surfaces[1].faces[i, level].BUILD_TRANSFORM(m);

                            Form1.cube.Surfaces[2].faces[i, level].BUILD_TRANSFORM(m);
                            Form1.cube.Surfaces[3].faces[i, level].BUILD_TRANSFORM(m);
                        }

                        if (level == 0)
                            Form1.cube.Surfaces[5].BUILD_TRANSFORM(m);
                        if (level == Form1.RubicCube.Line - 1)
                            Form1.cube.Surfaces[4].BUILD_TRANSFORM(m);
                        break;
                }

            }
            /// <summary>
            /// 変換処理
            /// </summary>
            /// <param name="way">どの向き</param>
            /// <param name="sign">回転方向</param>
            /// <param name="level">何段目か</param>
            private void Twist90(char way, int sign, int level)
            {
                // Uses the same slice and axis choice as Twist, but turns a full 90° × sign in one
                // step and then redraws. TwistStart calls it with the sign reversed to turn the
                // slice back before the animation.
                Matrix m;
                switch (way)
                {
                    case 'X':
                        m = new Matrix();
                        m.TRANSLATE_3(-0.5, -0.5, -0.25);
                        m.RORATE_baseY_3(90 * sign);
                        m.TRANSLATE_3(0.5, 0.5, 0.25);

                        for (int i = 0; i < Form1.RubicCube.Line; i++)
                        {
                            Form1.cube.Surfaces[0].faces[level, i].BUILD_TRANSFORM(m);
                            Form1.cube.Surfaces[1].faces[level, i].BUILD_TRANSFORM(m);

                            Form1.cube.Surfaces[4].faces[i, level].BUILD_TRANSFORM(m);
                            Form1.cube.Surfaces[5].faces[i, level].BUILD_TRANSFORM(m);
                        }

                        if (level == 0)
                            Form1.cube.Surfaces[3].BUILD_TRANSFORM(m);
                        if (level == Form1.RubicCube.Line - 1)
                            Form1.cube.Surfaces[2].BUILD_TRANSFORM(m);

                        Form1.cube.ShowImage();
                        break;

                    case 'Y':
                        m = new Matrix();
                        m.TRANSLATE_3(-0.5, -0.5, -0.25);
                        m.RORATE_baseX_3(90 * sign);
                        m.TRANSLATE_3(0.5, 0.5, 0.25);

                        for (int i = 0; i < Form1.RubicCube.Line; i++)
                        {
                            Form1.cube.Surfaces[2].faces[level, i].BUILD_TRANSFORM(m);
                            Form1.cube.Surfaces[3].faces[level, i].BUILD_TRANSFORM(m);

                            Form1.cube.Surfaces[4].faces[level, i].BUILD_TRANSFORM(m);
                            Form1.cube.Surfaces[5].faces[level, i].BUILD_TRANSFORM(m);
                        }

                        if (level == 0)
                            Form1.cube.Surfaces[1].BUILD_TRANSFORM(m);
                        if (level == Form1.RubicCube.Line - 1)
                            Form1.cube.Surfaces[0].BUILD_TRANSFORM(m);

                        Form1.cube.ShowImage();
                        break;

                    case 'Z':
                        m = new Matrix();
                        m.TRANSLATE_3(-0.5, -0.5, -0.25);
                        m.RORATE_baseZ_3(90 * sign);
                        m.TRANSLATE_3(0.5, 0.5, 0.25);

                        for (int i = 0; i < Form1.RubicCube.Line; i++)
                        {
                            Form1.cube.Surfaces[0].faces[i, level].BUILD_TRANSFORM(m);
                            Form1.cube.Surfaces[1].faces[i, level].BUILD_TRANSFORM(m);

                            Form1.cube.Surfaces[2].faces[i, level].BUILD_TRANSFORM(m);
                            Form1.cube.Surfaces[3].faces[i, level].BUILD_TRANSFORM(m);
                        }

                        if (level == 0)
                            Form1.cube.Surfaces[5].BUILD_TRANSFORM(m);
                        if (level == Form1.RubicCube.Line - 1)
                            Form1.cube.Surfaces[4].BUILD_TRANSFORM(m);

                        Form1.cube.ShowImage();
                        break;
                }

            }
            /// <summary>
            /// 色変換(90°○ 色のみ)
            /// </summary>
            /// <param name="way">どの向き</param>
            /// <param name="sign">回転方向</param>
            /// <param name="level">何段目か</param>
            private void ColorTwist90(char way, int sign, int level)
            {
                // Moves colours only, not geometry. Each MColor object, which holds the base RGB
                // and the shaded colour, is handed by reference around 4-cycles, so a colour keeps
                // its shading data as it travels. For each i, one square from each of the slice's
                // four side surfaces forms a cycle, using reversed indices (Line-1-i) on some
                // surfaces. An end slice also turns its end surface's grid a quarter in concentric
                // rings. For every way, the two signs run each cycle in opposite directions, so
                // they undo each other.
                int i, j;
                MColor col;
                switch (way)
                {
                    case 'X':
                        if (sign >= 0)
                        {
                            for (i = 0; i < Line; i++)
                            {
                                //側面の色を設定
                                col = Form1.cube.Surfaces[0].faces[level, i].color;
                                Form1.cube.Surfaces[0].faces[level, i].color = Form1.cube.Surfaces[4].faces[Line - 1 - i, level].color;
                                Form1.cube.Surfaces[4].faces[Line - 1 - i, level].color = Form1.cube.Surfaces[1].faces[level, Line - 1 - i].color;
                                Form1.cube.Surfaces[1].faces[level, Line - 1 - i].color = Form1.cube.Surfaces[5].faces[i, level].color; //ここまでで一つの四角形
                                Form1.cube.Surfaces[5].faces[i, level].color = col;

                                if (level == 0 && i < Line - 1)
                                {
                                    for (j = 0; j < Line / 2 && i + j < Line - 1 - j; j++)
                                    {
                                        col = Form1.cube.Surfaces[3].faces[j, i + j].color;
                                        Form1.cube.Surfaces[3].faces[j, i + j].color = Form1.cube.Surfaces[3].faces[Line - 1 - i - j, j].color;
                                        Form1.cube.Surfaces[3].faces[Line - 1 - i - j, j].color = Form1.cube.Surfaces[3].faces[Line - 1 - j, Line - 1 - i - j].color;
                                        Form1.cube.Surfaces[3].faces[Line - 1 - j, Line - 1 - i - j].color = Form1.cube.Surfaces[3].faces[i + j, Line - 1 - j].color;
                                        Form1.cube.Surfaces[3].faces[i + j, Line - 1 - j].color = col;
                                    }
                                }
                                if (level == Line - 1 && i < Line - 1)
                                {
                                    for (j = 0; j < Line / 2 && i + j < Line - 1 - j; j++)
                                    {
                                        col = Form1.cube.Surfaces[2].faces[j, i + j].color;
                                        Form1.cube.Surfaces[2].faces[j, i + j].color = Form1.cube.Surfaces[2].faces[Line - 1 - i - j, j].color;
                                        Form1.cube.Surfaces[2].faces[Line - 1 - i - j, j].color = Form1.cube.Surfaces[2].faces[Line - 1 - j, Line - 1 - i - j].color;
                                        Form1.cube.Surfaces[2].faces[Line - 1 - j, Line - 1 - i - j].color = Form1.cube.Surfaces[2].faces[i + j, Line - 1 - j].color;
                                        Form1.cube.Surfaces[2].faces[i + j, Line - 1 - j].color = col;
                                    }
                                }
                            }
                        }
                        // The negative direction runs the same four-surface cycle and the same
                        // end-surface orbits in reverse order, so a -1 quarter turn undoes a +1
                        // quarter turn with the same way and level.
                        if (sign < 0)
                        {
                            for (i = 0; i < Line; i++)
                            {
                                //側面の色を設定
                                col = Form1.cube.Surfaces[0].faces[level, i].color;
                                Form1.cube.Surfaces[0].faces[level, i].color = Form1.cube.Surfaces[5].faces[i, level].color;
                                Form1.cube.Surfaces[5].faces[i, level].color = Form1.cube.Surfaces[1].faces[level, Line - 1 - i].color;
                                Form1.cube.Surfaces[1].faces[level, Line - 1 - i].color = Form1.cube.Surfaces[4].faces[Line - 1 - i, level].color; //ここまでで一つの四角形
                                Form1.cube.Surfaces[4].faces[Line - 1 - i, level].color = col;

                                if (level == 0 && i < Line - 1)
                                {
                                    for (j = 0; j < Line / 2 && i + j < Line - 1 - j; j++)
                                    {
                                        col = Form1.cube.Surfaces[3].faces[j, i + j].color;
                                        Form1.cube.Surfaces[3].faces[j, i + j].color = Form1.cube.Surfaces[3].faces[i + j, Line - 1 - j].color;
                                        Form1.cube.Surfaces[3].faces[i + j, Line - 1 - j].color = Form1.cube.Surfaces[3].faces[Line - 1 - j, Line - 1 - i - j].color;
                                        Form1.cube.Surfaces[3].faces[Line - 1 - j, Line - 1 - i - j].color = Form1.cube.Surfaces[3].faces[Line - 1 - i - j, j].color;
                                        Form1.cube.Surfaces[3].faces[Line - 1 - i - j, j].color = col;
                                    }
                                }
                                if (level == Line - 1 && i < Line - 1)
                                {
                                    for (j = 0; j < Line / 2 && i + j < Line - 1 - j; j++)
                                    {
                                        col = Form1.cube.Surfaces[2].faces[j, i + j].color;
                                        Form1.cube.Surfaces[2].faces[j, i + j].color = Form1.cube.Surfaces[2].faces[i + j, Line - 1 - j].color;
                                        Form1.cube.Surfaces[2].faces[i + j, Line - 1 - j].color = Form1.cube.Surfaces[2].faces[Line - 1 - j, Line - 1 - i - j].color;
                                        Form1.cube.Surfaces[2].faces[Line - 1 - j, Line - 1 - i - j].color = Form1.cube.Surfaces[2].faces[Line - 1 - i - j, j].color;
                                        Form1.cube.Surfaces[2].faces[Line - 1 - i - j, j].color = col;
                                    }
                                }
                            }
                        }
                        // Redraws after every quarter turn, including each step of randomTwist,
                        // which calls this method directly.
                        Form1.cube.ShowImage();
                        break;
                    case 'Y':
                        if (sign >= 0)
                        {
                            for (i = 0; i < Line; i++)
                            {
                                //側面の色を設定
                                col = Form1.cube.Surfaces[2].faces[level, Line - 1 - i].color;
                                Form1.cube.Surfaces[2].faces[level, Line - 1 - i].color = Form1.cube.Surfaces[5].faces[level, Line - 1 - i].color;
                                Form1.cube.Surfaces[5].faces[level, Line - 1 - i].color = Form1.cube.Surfaces[3].faces[level, i].color;
                                Form1.cube.Surfaces[3].faces[level, i].color = Form1.cube.Surfaces[4].faces[level, i].color; //ここまでで一つの四角形
                                Form1.cube.Surfaces[4].faces[level, i].color = col;

                                if (level == 0 && i < Line - 1)
                                {
                                    for (j = 0; j < Line / 2 && i + j < Line - 1 - j; j++)
                                    {
                                        col = Form1.cube.Surfaces[1].faces[j, i + j].color;
                                        Form1.cube.Surfaces[1].faces[j, i + j].color = Form1.cube.Surfaces[1].faces[i + j, Line - 1 - j].color;
                                        Form1.cube.Surfaces[1].faces[i + j, Line - 1 - j].color = Form1.cube.Surfaces[1].faces[Line - 1 - j, Line - 1 - i - j].color;
                                        Form1.cube.Surfaces[1].faces[Line - 1 - j, Line - 1 - i - j].color = Form1.cube.Surfaces[1].faces[Line - 1 - i - j, j].color;
                                        Form1.cube.Surfaces[1].faces[Line - 1 - i - j, j].color = col;
                                    }
                                }
                                if (level == Line - 1 && i < Line - 1)
                                {
                                    for (j = 0; j < Line / 2 && i + j < Line - 1 - j; j++)
                                    {
                                        col = Form1.cube.Surfaces[0].faces[j, i + j].color;
                                        Form1.cube.Surfaces[0].faces[j, i + j].color = Form1.cube.Surfaces[0].faces[i + j, Line - 1 - j].color;
                                        Form1.cube.Surfaces[0].faces[i + j, Line - 1 - j].color = Form1.cube.Surfaces[0].faces[Line - 1 - j, Line - 1 - i - j].color;
                                        Form1.cube.Surfaces[0].faces[Line - 1 - j, Line - 1 - i - j].color = Form1.cube.Surfaces[0].faces[Line - 1 - i - j, j].color;
                                        Form1.cube.Surfaces[0].faces[Line - 1 - i - j, j].color = col;
                                    }
                                }
                            }
                        }
                        if (sign < 0)
                        {
                            for (i = 0; i < Line; i++)
                            {
                                //側面の色を設定
                                col = Form1.cube.Surfaces[2].faces[level, Line - 1 - i].color;
                                Form1.cube.Surfaces[2].faces[level, Line - 1 - i].color = Form1.cube.Surfaces[4].faces[level, i].color;
                                Form1.cube.Surfaces[4].faces[level, i].color = Form1.cube.Surfaces[3].faces[level, i].color;
                                Form1.cube.Surfaces[3].faces[level, i].color = Form1.cube.Surfaces[5].faces[level, Line - 1 - i].color; //ここまでで一つの四角形
                                Form1.cube.Surfaces[5].faces[level, Line - 1 - i].color = col;

                                if (level == 0 && i < Line - 1)
                                {
                                    for (j = 0; j < Line / 2 && i + j < Line - 1 - j; j++)
                                    {
                                        col = Form1.cube.Surfaces[1].faces[j, i + j].color;
                                        Form1.cube.Surfaces[1].faces[j, i + j].color = Form1.cube.Surfaces[1].faces[Line - 1 - i - j, j].color;
                                        Form1.cube.Surfaces[1].faces[Line - 1 - i - j, j].color = Form1.cube.Surfaces[1].faces[Line - 1 - j, Line - 1 - i - j].color;
                                        Form1.cube.Surfaces[1].faces[Line - 1 - j, Line - 1 - i - j].color = Form1.cube.Surfaces[1].faces[i + j, Line - 1 - j].color;
                                        Form1.cube.Surfaces[1].faces[i + j, Line - 1 - j].color = col;
                                    }
                                }
                                if (level == Line - 1 && i < Line - 1)
                                {
                                    for (j = 0; j < Line / 2 && i + j < Line - 1 - j; j++)
                                    {
                                        col = Form1.cube.Surfaces[0].faces[j, i + j].color;
                                        Form1.cube.Surfaces[0].faces[j, i + j].color = Form1.cube.Surfaces[0].faces[Line - 1 - i - j, j].color;
                                        Form1.cube.Surfaces[0].faces[Line - 1 - i - j, j].color = Form1.cube.Surfaces[0].faces[Line - 1 - j, Line - 1 - i - j].color;
                                        Form1.cube.Surfaces[0].faces[Line - 1 - j, Line - 1 - i - j].color = Form1.cube.Surfaces[0].faces[i + j, Line - 1 - j].color;
                                        Form1.cube.Surfaces[0].faces[i + j, Line - 1 - j].color = col;
                                    }
                                }
                            }
                        }
                        Form1.cube.ShowImage();
                        break;
                    case 'Z':
                        if (sign >= 0)
                        {
                            for (i = 0; i < Line; i++)
                            {
                                //側面の色を設定
                                col = Form1.cube.Surfaces[0].faces[i, level].color;
                                Form1.cube.Surfaces[0].faces[i, level].color = Form1.cube.Surfaces[3].faces[i, level].color;
                                Form1.cube.Surfaces[3].faces[i, level].color = Form1.cube.Surfaces[1].faces[Line - 1 - i, level].color;
                                Form1.cube.Surfaces[1].faces[Line - 1 - i, level].color = Form1.cube.Surfaces[2].faces[Line - 1 - i, level].color; //ここまでで一つの四角形
                                Form1.cube.Surfaces[2].faces[Line - 1 - i, level].color = col;

                                // Level 0 turns the grid of surface 5 and level Line-1 that of
                                // surface 4, matching the end surfaces that Twist moves for 'Z'.
                                if (level == 0 && i < Line - 1)
                                {
                                    for (j = 0; j < Line / 2 && i + j < Line - 1 - j; j++)
                                    {
                                        col = Form1.cube.Surfaces[5].faces[j, i + j].color;
                                        Form1.cube.Surfaces[5].faces[j, i + j].color = Form1.cube.Surfaces[5].faces[i + j, Line - 1 - j].color;
                                        Form1.cube.Surfaces[5].faces[i + j, Line - 1 - j].color = Form1.cube.Surfaces[5].faces[Line - 1 - j, Line - 1 - i - j].color;
                                        Form1.cube.Surfaces[5].faces[Line - 1 - j, Line - 1 - i - j].color = Form1.cube.Surfaces[5].faces[Line - 1 - i - j, j].color;
                                        Form1.cube.Surfaces[5].faces[Line - 1 - i - j, j].color = col;
                                    }
                                }
                                if (level == Line - 1 && i < Line - 1)
                                {
                                    for (j = 0; j < Line / 2 && i + j < Line - 1 - j; j++)
                                    {
                                        col = Form1.cube.Surfaces[4].faces[j, i + j].color;
                                        Form1.cube.Surfaces[4].faces[j, i + j].color = Form1.cube.Surfaces[4].faces[i + j, Line - 1 - j].color;
                                        Form1.cube.Surfaces[4].faces[i + j, Line - 1 - j].color = Form1.cube.Surfaces[4].faces[Line - 1 - j, Line - 1 - i - j].color;
                                        Form1.cube.Surfaces[4].faces[Line - 1 - j, Line - 1 - i - j].color = Form1.cube.Surfaces[4].faces[Line - 1 - i - j, j].color;
                                        Form1.cube.Surfaces[4].faces[Line - 1 - i - j, j].color = col;
                                    }
                                }
                            }
                        }
                        if (sign < 0)
                        {
                            for (i = 0; i < Line; i++)
                            {
                                //側面の色を設定
                                col = Form1.cube.Surfaces[0].faces[i, level].color;
                                Form1.cube.Surfaces[0].faces[i, level].color = Form1.cube.Surfaces[2].faces[Line - 1 - i, level].color;
                                Form1.cube.Surfaces[2].faces[Line - 1 - i, level].color = Form1.cube.Surfaces[1].faces[Line - 1 - i, level].color;
                                Form1.cube.Surfaces[1].faces[Line - 1 - i, level].color = Form1.cube.Surfaces[3].faces[i, level].color; //ここまでで一つの四角形
                                Form1.cube.Surfaces[3].faces[i, level].color = col;

                                if (level == 0 && i < Line - 1)
                                {
                                    for (j = 0; j < Line / 2 && i + j < Line - 1 - j; j++)
                                    {
                                        col = Form1.cube.Surfaces[5].faces[j, i + j].color;
                                        Form1.cube.Surfaces[5].faces[j, i + j].color = Form1.cube.Surfaces[5].faces[Line - 1 - i - j, j].color;
                                        Form1.cube.Surfaces[5].faces[Line - 1 - i - j, j].color = Form1.cube.Surfaces[5].faces[Line - 1 - j, Line - 1 - i - j].color;
                                        Form1.cube.Surfaces[5].faces[Line - 1 - j, Line - 1 - i - j].color = Form1.cube.Surfaces[5].faces[i + j, Line - 1 - j].color;
                                        Form1.cube.Surfaces[5].faces[i + j, Line - 1 - j].color = col;
                                    }
                                }
                                if (level == Line - 1 && i < Line - 1)
                                {
                                    for (j = 0; j < Line / 2 && i + j < Line - 1 - j; j++)
                                    {
                                        col = Form1.cube.Surfaces[4].faces[j, i + j].color;
                                        Form1.cube.Surfaces[4].faces[j, i + j].color = Form1.cube.Surfaces[4].faces[Line - 1 - i - j, j].color;
                                        Form1.cube.Surfaces[4].faces[Line - 1 - i - j, j].color = Form1.cube.Surfaces[4].faces[Line - 1 - j, Line - 1 - i - j].color;
                                        Form1.cube.Surfaces[4].faces[Line - 1 - j, Line - 1 - i - j].color = Form1.cube.Surfaces[4].faces[i + j, Line - 1 - j].color;
                                        Form1.cube.Surfaces[4].faces[i + j, Line - 1 - j].color = col;
                                    }
                                }
                            }
                        }
                        Form1.cube.ShowImage();
                        break;
                }

            }

            /// <summary>
            /// ツイスト開始
            /// </summary>
            /// <param name="way_kari">どの向き</param>
            /// <param name="sign_kari">回転方向</param>
            /// <param name="level_kari">何段目か</param>
            public void TwistStart(char way_kari, int sign_kari, int level_kari)
            {
                // Order of steps: Twist90 with the reversed sign turns the slice's points a
                // quarter turn back, then ColorTwist90 with the requested sign moves the colours
                // forward. The timer then applies ten steps of TwistClass.value (10 × 9° = 90°) in
                // the stored sign's direction, the opposite of the pre-turn. Both calls redraw.
                Form1.cube.Twist90(way_kari, -sign_kari, level_kari);
                Form1.cube.ColorTwist90(way_kari, sign_kari, level_kari);

                // The stored way, sign and level are replayed by the timer on each animation step
                // until the counter reaches 10.
                TwistClass.way = way_kari;
                TwistClass.sign = sign_kari;
                TwistClass.level = level_kari;
            }

            /// <summary>
            /// 光源処理
            /// </summary>
            public void Lighting()
            {
                for (int i = 0; i < 6; i++)
                    Surfaces[i].Lighting();

            }

            /// <summary>
            /// ランダム変換
            /// </summary>
            public void randomTwist()
            {
                //乱数
                Random rand = new Random();

                char way_;
                int sign_;
                int level_;

                // Each move picks a way, a direction and a slice number, each uniformly, and
                // applies only the colour quarter turn. Nothing is animated, and each move
                // triggers a full redraw inside ColorTwist90.
                for (int i = 0; i < randomTwistValue; i++)
                {
                    switch (rand.Next(3))
                    {
                        case 0:
                            way_ = 'X';
                            break;
                        case 1:
                            way_ = 'Y';
                            break;
                        case 2:
                            way_ = 'Z';
                            break;
                        default:
                            way_ = 'X';
                            break;
                    }
                    switch (rand.Next(2))
                    {
                        case 0:
                            sign_ = 1;
                            break;
                        case 1:
                            sign_ = -1;
                            break;
                        default:
                            sign_ = 1;
                            break;
                    }
                    // The slice can be any of 0..Line-1, including the end slices, which also turn
                    // a whole surface's grid.
                    level_ = rand.Next(RubicCube.Line);

                    ColorTwist90(way_, sign_, level_);
                }
            }

        }
        class Surface
        {
            /// <summary>
            /// どの面か
            /// </summary>
            string way;
            /// <summary>
            /// 位置四隅
            /// </summary>
            DPoint3[] cornerPoints = new DPoint3[4];
            /// <summary>
            /// 面のパーツ
            /// </summary>
            public Face[,] faces;
            /// <summary>
            /// 法線ベクトル
            /// </summary>
            public Vector Normal;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="way">どの面か</param>
            public Surface(string way)
            {
                this.way = way;
                this.faces = new Face[RubicCube.Line, RubicCube.Line];

                //faces
                for (int i = 0; i < RubicCube.Line; i++)
                    for (int j = 0; j < RubicCube.Line; j++)
                        this.faces[i, j] = new Face(1.0 / RubicCube.Line * i, 1.0 / RubicCube.Line * j, this.way);

                // The corners are new copies of the outer squares' corner points, not shared
                // objects, so CornerTRANSFORM has to move them separately whenever the whole
                // surface moves. Their order 0..3 follows the squares' own corner order around the
                // outline.
                cornerPoints[0] = new DPoint3(faces[0, 0].points[0].x, faces[0, 0].points[0].y, faces[0, 0].points[0].z);
                cornerPoints[1] = new DPoint3(faces[RubicCube.Line - 1, 0].points[1].x, faces[RubicCube.Line - 1, 0].points[1].y, faces[RubicCube.Line - 1, 0].points[1].z);
                cornerPoints[2] = new DPoint3(faces[RubicCube.Line - 1, RubicCube.Line - 1].points[2].x, faces[RubicCube.Line - 1, RubicCube.Line - 1].points[2].y, faces[RubicCube.Line - 1, RubicCube.Line - 1].points[2].z);
                cornerPoints[3] = new DPoint3(faces[0, RubicCube.Line - 1].points[3].x, faces[0, RubicCube.Line - 1].points[3].y, faces[0, RubicCube.Line - 1].points[3].z);

                this.SetNormalVector();
            }

            /// <summary>
            /// 法線ベクトルをセット
            /// </summary>
            public void SetNormalVector()
            {
                // The edges p0→p1 and p1→p2, combined by Vector's *, give a vector perpendicular
                // to the surface. For an unmoved X+ surface both edges lie in the plane x = 1, and
                // the result normalises to (1, 0, 0). For X-, Y+ and Z- the result is negated.
                Vector V1 = new Vector(cornerPoints[1].x - cornerPoints[0].x, cornerPoints[1].y - cornerPoints[0].y, cornerPoints[1].z - cornerPoints[0].z);
                Vector V2 = new Vector(cornerPoints[2].x - cornerPoints[1].x, cornerPoints[2].y - cornerPoints[1].y, cornerPoints[2].z - cornerPoints[1].z);
                this.Normal = V1 * V2;
                if (way == "X-" || way == "Y+" || way == "Z-")
                    this.Normal = -this.Normal;
                //正規化
                this.Normal.VecNormalize();
            }

            /// <summary>
            /// 表示する
            /// </summary>
            public void ShowImage()
            {
                for (int i = 0; i < Form1.RubicCube.Line; i++)
                    for (int j = 0; j < Form1.RubicCube.Line; j++)
                        faces[i, j].ShowImage();
            }

            /// <summary>
            /// 交点を変換する
            /// </summary>
            /// <param name="m">TRANSFORM</param>
            private void CornerTRANSFORM(Matrix m)
            {
                for (int i = 0; i < 4; i++)
                    cornerPoints[i].BUILD_TRANSFORM(m);
            }

            /// <summary>
            /// 構成パーツすべてを変形する
            /// </summary>
            /// <param name="m">TRANSFORM</param>
            public void BUILD_TRANSFORM(Matrix m)
            {
                // Squares and corners get the same matrix, so the surface normal, which comes from
                // the corners, stays in step with where the squares are.
                for (int i = 0; i < Form1.RubicCube.Line; i++)
                    for (int j = 0; j < Form1.RubicCube.Line; j++)
                        faces[i, j].BUILD_TRANSFORM(m);

                this.CornerTRANSFORM(m);
                // The normal is recomputed from the moved corners. The axis builders read the
                // normals of surfaces 0, 2 and 4 at the moment a twist is built.
                this.SetNormalVector();
            }

            /// <summary>
            /// 光源処理
            /// </summary>
            public void Lighting()
            {
                for (int i = 0; i < Form1.RubicCube.Line; i++)
                    for (int j = 0; j < Form1.RubicCube.Line; j++)
                        faces[i, j].Lighting();
            }
        }
        class Face
        {
            /// <summary>
            /// どの面の一部か
            /// </summary>
            string way;
            /// <summary>
            /// 4点
            /// </summary>
            public DPoint3[] points = new DPoint3[4];
            /// <summary>
            /// 色
            /// </summary>
            public MColor color = new MColor();
            /// <summary>
            /// 表示するかどうか
            /// </summary>
            public bool visible = true;
            /// <summary>
            /// 法線ベクトル
            /// </summary>
            public Vector Normal;

            /// <summary>
            /// 色を設定
            /// </summary>
            /// <param name="R">赤</param>
            /// <param name="G">緑</param>
            /// <param name="B">青</param>
            private void SetColor(int R, int G, int B)
            {
                // Records the base RGB alongside the displayed colour. Shading always scales from
                // R, G and B, never from c, so repeated lighting passes do not darken the colour
                // further.
                this.color.c = Color.FromArgb(R, G, B);
                this.color.R = R;
                this.color.G = G;
                this.color.B = B;
            }
            private void SetColorRel(double value)
            {
                // Example: base (255, 165, 0) with value 0.5 shows as (127, 82, 0), because the
                // int casts drop the fractions.
                this.color.c = Color.FromArgb((int)(this.color.R * value), (int)(this.color.G * value), (int)(this.color.B * value));
            }

            /// <summary>
            /// 光源処理
            /// </summary>
            public void Lighting()
            {
                // With shading off, the displayed colour is reset to the base RGB, so moving the
                // slider to 0 restores full colours on the next redraw.
                if (RubicCube.lightBool)
                {
                    // The light vector is used with its Y negated, so the default becomes (-0.5,
                    // -0.5, -1) before its angle to the square's normal is measured.
                    Vector v1 = new Vector(RubicCube.lightVector.X, -RubicCube.lightVector.Y, RubicCube.lightVector.Z);
                    // Brightness rises with the angle a between normal and light. a/π lies in
                    // 0..1, and lightlevel L blends it toward 1 as (a/π + L)/(L + 1). With a =
                    // 3π/4, L = 0 gives 0.75 and L = 5 gives (0.75 + 5)/6 ≈ 0.958.
                    double val = (this.Normal.seekRad(v1) / Math.PI + RubicCube.lightlevel) / (RubicCube.lightlevel + 1);
                    if (val > 1)
                        val = 1;
                    SetColorRel(val);
                }
                else
                    SetColor(this.color.R, this.color.G, this.color.B);
            }

            /// <summary>
            /// 法線ベクトルをセット
            /// </summary>
            public void SetNormalVector(string way)
            {
                // Uses the same rule as Surface.SetNormalVector, but on this square's own corners,
                // so the normal follows slice turns that leave the surface's corners alone.
                Vector V1 = new Vector(points[1].x - points[0].x, points[1].y - points[0].y, points[1].z - points[0].z);
                Vector V2 = new Vector(points[2].x - points[1].x, points[2].y - points[1].y, points[2].z - points[1].z);
                this.Normal = V1 * V2;
                if (way == "X-" || way == "Y+" || way == "Z-")
                    this.Normal = -this.Normal;
                //正規化
                this.Normal.VecNormalize();
            }

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="Left">一方向の位置</param>
            /// <param name="Top">もう一方向の位置</param>
            /// <param name="way">どの向きか</param>
            public Face(double Left, double Top, string way)
            {
                if (way == "X+")
                {
                    points[1] = new DPoint3(1, Left + 1.0 / RubicCube.Line, Top);
                    points[2] = new DPoint3(1, Left + 1.0 / RubicCube.Line, Top + 1.0 / RubicCube.Line);
                    points[3] = new DPoint3(1, Left, Top + 1.0 / RubicCube.Line);
                    points[0] = new DPoint3(1, Left, Top);
                    this.SetColor(0xFF, 0x00, 0x00);
                }
                if (way == "X-")
                {
                    points[1] = new DPoint3(0, Left + 1.0 / RubicCube.Line, Top);
                    points[2] = new DPoint3(0, Left + 1.0 / RubicCube.Line, Top + 1.0 / RubicCube.Line);
                    points[3] = new DPoint3(0, Left, Top + 1.0 / RubicCube.Line);
                    points[0] = new DPoint3(0, Left, Top);
                    this.SetColor(0xFF, 0xA5, 0x00);
                }
                if (way == "Y+")
                {
                    points[1] = new DPoint3(Left + 1.0 / RubicCube.Line, 1, Top);
                    points[2] = new DPoint3(Left + 1.0 / RubicCube.Line, 1, Top + 1.0 / RubicCube.Line);
                    points[3] = new DPoint3(Left, 1, Top + 1.0 / RubicCube.Line);
                    points[0] = new DPoint3(Left, 1, Top);
                    this.SetColor(0xF0, 0xF0, 0xF0);
                }
                if (way == "Y-")
                {
                    points[1] = new DPoint3(Left + 1.0 / RubicCube.Line, 0, Top);
                    points[2] = new DPoint3(Left + 1.0 / RubicCube.Line, 0, Top + 1.0 / RubicCube.Line);
                    points[3] = new DPoint3(Left, 0, Top + 1.0 / RubicCube.Line);
                    points[0] = new DPoint3(Left, 0, Top);
                    this.SetColor(0xFF, 0xFF, 0x00);
                }
                if (way == "Z+")
                {
                    points[1] = new DPoint3(Left + 1.0 / RubicCube.Line, Top, 1);
                    points[2] = new DPoint3(Left + 1.0 / RubicCube.Line, Top + 1.0 / RubicCube.Line, 1);
                    points[3] = new DPoint3(Left, Top + 1.0 / RubicCube.Line, 1);
                    points[0] = new DPoint3(Left, Top, 1);
                    this.SetColor(0x00, 0x00, 0xFF);
                }
                if (way == "Z-")
                {
                    points[1] = new DPoint3(Left + 1.0 / RubicCube.Line, Top, 0);
                    points[2] = new DPoint3(Left + 1.0 / RubicCube.Line, Top + 1.0 / RubicCube.Line, 0);
                    points[3] = new DPoint3(Left, Top + 1.0 / RubicCube.Line, 0);
                    points[0] = new DPoint3(Left, Top, 0);
                    this.SetColor(0x00, 0x80, 0x00);
                }
                // The direction string is kept for SetNormalVector, which negates the normal for
                // X-, Y+ and Z- on every transform.
                this.way = way;
            }

            /// <summary>
            /// 表示する
            /// </summary>
            public void ShowImage()
            {
                // visible is set in BUILD_TRANSFORM by comparing the angle between the normal and
                // eyeVector (0, 0, -1) with a fixed threshold. At start only Z+ squares (angle π)
                // pass; X and Y squares (π/2) and Z- squares (0) stay hidden. The projection is
                // recomputed on every draw, so it follows the latest points and Display.factor.
                if (this.visible) Form1.dpy.FillPolygon(this.color.c, this.PERSPECTIVE_TRANSFORM());
            }

            /// <summary>
            /// 変形する
            /// </summary>
            /// <param name="m">TRANSFORM</param>
            public void BUILD_TRANSFORM(Matrix m)
            {
                //変換
                for (int i = 0; i < 4; i++) points[i].BUILD_TRANSFORM(m);

                //法線ベクトル
                this.SetNormalVector(way);

                //表示非表示を計算
                this.visible = (Normal.seekRad(RubicCube.eyeVector) >= 1.6791271079531653);
            }

            /// <summary>
            /// 透視変換をする
            /// </summary>
            /// <returns>透視変換した座標</returns>
            public Point[] PERSPECTIVE_TRANSFORM()
            {
                // Central projection onto the plane z = 0 from eyePoint (0.5, 0.5, 2), scaled by
                // Display.factor: x' = (ex·z − ez·x)/(z − ez), and likewise for y. With factor
                // 510, the centre (0.5, 0.5, 0.25) maps to (255, 255). The point (0.7, 0.5, 0.25)
                // gives (0.125 − 1.4)/(−1.75) ≈ 0.7286, which truncates to 371.
                Point[] ps = new Point[4];
                for (int i = 0; i < 4; i++)
                {
                    int x, y;
                    x = (int)((RubicCube.eyePoint.x * points[i].z - RubicCube.eyePoint.z * points[i].x) / (points[i].z - RubicCube.eyePoint.z) * Display.factor);
                    y = (int)((RubicCube.eyePoint.y * points[i].z - RubicCube.eyePoint.z * points[i].y) / (points[i].z - RubicCube.eyePoint.z) * Display.factor);

                    ps[i] = new Point(x, y);
                }
                return ps;
            }

            /// <summary>
            /// 面の内外に座標が入っているか判断する
            /// </summary>
            /// <param name="p">座標</param>
            /// <returns>内部ならtrue、外部ならfalse</returns>
            public bool JudgeIOSide(Point p)
            {
                // Tests whether p is inside by summing angles: seen from p, the angles between
                // consecutive projected corners add up to 360° when p lies inside a convex
                // outline, and to less when it lies outside. If p falls exactly on a corner, the
                // zero vector makes the sum NaN and the test returns false.
                Point[] persPoints = PERSPECTIVE_TRANSFORM();

                double totalRad = 0;
                for (int i = 0; i < 4; i++)
                {
                    // The last corner wraps back to corner 0, closing the outline.
                    int next = (i + 1 < 4) ? (i + 1) : 0;

                    Point v1 = new Point(persPoints[i].X - p.X, persPoints[i].Y - p.Y);
                    Point v2 = new Point(persPoints[next].X - p.X, persPoints[next].Y - p.Y);

                    totalRad += Vector2D.seekRad(v1, v2);
                }

                // The sum is converted to degrees and must fall within ±0.001° of 360°. A point
                // far outside sums to nearly 0°.
                if (359.999 <= totalRad * 180 / Math.PI && totalRad * 180 / Math.PI <= 360.001)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// c is the colour actually drawn; R, G and B are the unshaded base that SetColor records
        /// and SetColorRel scales. ColorTwist90 moves whole MColor objects between squares, so both
        /// parts travel together.
        /// </summary>
        class MColor
        {
            public Color c;
            public int R, G, B;
        }
        /// <summary>
        /// A 4×4 transform applied to row vectors: DPoint3 computes p·M, with the translation in
        /// row 3. Every builder method right-multiplies the current matrix, so operations take
        /// effect in the order they are called. Thus TRANSLATE, then a rotation, then TRANSLATE
        /// rotates about the moved point.
        /// </summary>
        class Matrix
        {
            /// <summary>変換行列</summary>
            public double[,] TMATRIX = new double[4, 4];

            /// <summary>
            /// Constructor
            /// 単位行列
            /// </summary>
            public Matrix()
            {
                //単位行列
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++)
                    {
                        // Each inner pass zeroes a cell and then sets the diagonal cell again,
                        // which leaves exactly the identity once both loops finish.
                        this.TMATRIX[i, j] = 0;
                        this.TMATRIX[i, i] = 1;
                    }
            }

            /// <summary>
            /// XYZ平行移動
            /// </summary>
            /// <param name="TX">X移動</param>
            /// <param name="TY">Y移動</param>
            /// <param name="TZ">Z移動</param>
            public void TRANSLATE_3(double TX, double TY, double TZ)
            {
                // Adding to row 3 equals right-multiplying by a translation, because every builder
                // here keeps the last column at (0, 0, 0, 1).
                this.TMATRIX[3, 0] += TX;
                this.TMATRIX[3, 1] += TY;
                this.TMATRIX[3, 2] += TZ;
            }

            /// <summary>
            /// XYZ拡大縮小
            /// </summary>
            /// <param name="SX">X軸の倍率</param>
            /// <param name="SY">Y軸の倍率</param>
            /// <param name="SZ">Z軸の倍率</param>
            public void SCALE_3(double SX, double SY, double SZ)
            {
                // Scales columns, which equals right-multiplying by diag(SX, SY, SZ, 1). A
                // translation added earlier is scaled too: in the cube constructor the −0.5 shift
                // becomes −0.2.
                for (int i = 0; i < 4; i++)
                {
                    this.TMATRIX[i, 0] *= SX;
                    this.TMATRIX[i, 1] *= SY;
                    this.TMATRIX[i, 2] *= SZ;
                }
            }

            /// <summary>
            /// X軸傾き
            /// </summary>
            /// <param name="rad">傾く角度(度)</param>
            public void RORATE_X_3(double rad)
            {
                // The angle is in degrees, as the conversion shows. Columns 1 and 2 are mixed, so
                // a point's y and z rotate; at 90°, (0, 1, 0) goes to (0, 0, 1).
                rad *= Math.PI / 180;

                double sin = Math.Sin(rad), cos = Math.Cos(rad), temp;

                for (int i = 0; i < 4; i++)
                {
                    temp = TMATRIX[i, 1] * cos - TMATRIX[i, 2] * sin;
                    TMATRIX[i, 2] = TMATRIX[i, 1] * sin + TMATRIX[i, 2] * cos;
                    TMATRIX[i, 1] = temp;
                }
            }

            /// <summary>
            /// Y軸傾き
            /// </summary>
            /// <param name="rad">傾く角度(度)</param>
            public void RORATE_Y_3(double rad)
            {
                // Mixes columns 0 and 2, so x and z rotate. At 90°, (1, 0, 0) goes to (0, 0, -1).
                rad *= Math.PI / 180;

                double sin = Math.Sin(rad), cos = Math.Cos(rad), temp;

                for (int i = 0; i < 4; i++)
                {
                    temp = TMATRIX[i, 0] * cos + TMATRIX[i, 2] * sin;
                    TMATRIX[i, 2] = -TMATRIX[i, 0] * sin + TMATRIX[i, 2] * cos;
                    TMATRIX[i, 0] = temp;
                }
            }

            /// <summary>
            /// Z軸傾き
            /// </summary>
            /// <param name="rad">傾く角度(度)</param>	
            public void RORATE_Z_3(double rad)
            {
                // Mixes columns 0 and 1, so x and y rotate. At 90°, (1, 0, 0) goes to (0, 1, 0).
                rad *= Math.PI / 180;

                double sin = Math.Sin(rad), cos = Math.Cos(rad), temp;

                for (int i = 0; i < 4; i++)
                {
                    temp = TMATRIX[i, 0] * cos - TMATRIX[i, 1] * sin;
                    TMATRIX[i, 1] = TMATRIX[i, 0] * sin + TMATRIX[i, 1] * cos;
                    TMATRIX[i, 0] = temp;
                }
            }

            /// <summary>
            /// X軸ベクトル傾き
            /// </summary>
            /// <param name="rad">傾く角度(度)</param>
            public void RORATE_baseX_3(double rad)
            {
                // Builds a rotation by the given degrees about an axis through the origin along
                // surface 0's normal, with its Y component negated. It uses the axis-angle form
                // transposed for row vectors, then right-multiplies it onto this matrix. The
                // formula needs a unit axis: SetNormalVector normalises the normal, and negating Y
                // keeps the length. Form1.cube must already exist.
                rad *= Math.PI / 180;

                double sin = Math.Sin(rad), cos = Math.Cos(rad);

                Matrix m = new Matrix();
                Vector baseVec = new Vector(Form1.cube.Surfaces[0].Normal.X, -Form1.cube.Surfaces[0].Normal.Y, Form1.cube.Surfaces[0].Normal.Z);
                m.TMATRIX[0, 0] = baseVec.X * baseVec.X * (1 - cos) + cos;
                m.TMATRIX[0, 1] = baseVec.X * baseVec.Y * (1 - cos) + baseVec.Z * sin;
                m.TMATRIX[0, 2] = baseVec.Z * baseVec.X * (1 - cos) - baseVec.Y * sin;
                m.TMATRIX[0, 3] = 0;

                m.TMATRIX[1, 0] = baseVec.X * baseVec.Y * (1 - cos) - baseVec.Z * sin;
                m.TMATRIX[1, 1] = baseVec.Y * baseVec.Y * (1 - cos) + cos;
                m.TMATRIX[1, 2] = baseVec.Y * baseVec.Z * (1 - cos) + baseVec.X * sin;
                m.TMATRIX[1, 3] = 0;

                m.TMATRIX[2, 0] = baseVec.Z * baseVec.X * (1 - cos) + baseVec.Y * sin;
                m.TMATRIX[2, 1] = baseVec.Y * baseVec.Z * (1 - cos) - baseVec.X * sin;
                m.TMATRIX[2, 2] = baseVec.Z * baseVec.Z * (1 - cos) + cos;
                m.TMATRIX[2, 3] = 0;

                m.TMATRIX[3, 0] = 0;
                m.TMATRIX[3, 1] = 0;
                m.TMATRIX[3, 2] = 0;
                m.TMATRIX[3, 3] = 1;
                // The product is a new matrix, so neither input is overwritten while it is being
                // read; only its array is taken back.
                this.TMATRIX = (this * m).TMATRIX;
            }

            /// <summary>
            /// Y軸ベクトル傾き
            /// </summary>
            /// <param name="rad">傾く角度(度)</param>	
            public void RORATE_baseY_3(double rad)
            {
                // Same construction as RORATE_baseX_3, but about surface 2's normal with Y
                // negated.
                rad *= Math.PI / 180;

                double sin = Math.Sin(rad), cos = Math.Cos(rad);

                Matrix m = new Matrix();
                Vector baseVec = new Vector(Form1.cube.Surfaces[2].Normal.X, -Form1.cube.Surfaces[2].Normal.Y, Form1.cube.Surfaces[2].Normal.Z);
                m.TMATRIX[0, 0] = baseVec.X * baseVec.X * (1 - cos) + cos;
                m.TMATRIX[0, 1] = baseVec.X * baseVec.Y * (1 - cos) + baseVec.Z * sin;
                m.TMATRIX[0, 2] = baseVec.Z * baseVec.X * (1 - cos) - baseVec.Y * sin;
                m.TMATRIX[0, 3] = 0;

                m.TMATRIX[1, 0] = baseVec.X * baseVec.Y * (1 - cos) - baseVec.Z * sin;
                m.TMATRIX[1, 1] = baseVec.Y * baseVec.Y * (1 - cos) + cos;
                m.TMATRIX[1, 2] = baseVec.Y * baseVec.Z * (1 - cos) + baseVec.X * sin;
                m.TMATRIX[1, 3] = 0;

                m.TMATRIX[2, 0] = baseVec.Z * baseVec.X * (1 - cos) + baseVec.Y * sin;
                m.TMATRIX[2, 1] = baseVec.Y * baseVec.Z * (1 - cos) - baseVec.X * sin;
                m.TMATRIX[2, 2] = baseVec.Z * baseVec.Z * (1 - cos) + cos;
                m.TMATRIX[2, 3] = 0;

                m.TMATRIX[3, 0] = 0;
                m.TMATRIX[3, 1] = 0;
                m.TMATRIX[3, 2] = 0;
                m.TMATRIX[3, 3] = 1;
                this.TMATRIX = (this * m).TMATRIX;
            }

            /// <summary>
            /// Z軸ベクトル傾き
            /// </summary>
            /// <param name="rad">傾く角度(度)</param>	
            public void RORATE_baseZ_3(double rad)
            {
                // Same construction again, about surface 4's normal with Y negated.
                rad *= Math.PI / 180;

                double sin = Math.Sin(rad), cos = Math.Cos(rad);

                Matrix m = new Matrix();
                Vector baseVec = new Vector(Form1.cube.Surfaces[4].Normal.X, -Form1.cube.Surfaces[4].Normal.Y, Form1.cube.Surfaces[4].Normal.Z);
                m.TMATRIX[0, 0] = baseVec.X * baseVec.X * (1 - cos) + cos;
                m.TMATRIX[0, 1] = baseVec.X * baseVec.Y * (1 - cos) + baseVec.Z * sin;
                m.TMATRIX[0, 2] = baseVec.Z * baseVec.X * (1 - cos) - baseVec.Y * sin;
                m.TMATRIX[0, 3] = 0;

                m.TMATRIX[1, 0] = baseVec.X * baseVec.Y * (1 - cos) - baseVec.Z * sin;
                m.TMATRIX[1, 1] = baseVec.Y * baseVec.Y * (1 - cos) + cos;
                m.TMATRIX[1, 2] = baseVec.Y * baseVec.Z * (1 - cos) + baseVec.X * sin;
                m.TMATRIX[1, 3] = 0;

                m.TMATRIX[2, 0] = baseVec.Z * baseVec.X * (1 - cos) + baseVec.Y * sin;
                m.TMATRIX[2, 1] = baseVec.Y * baseVec.Z * (1 - cos) - baseVec.X * sin;
                m.TMATRIX[2, 2] = baseVec.Z * baseVec.Z * (1 - cos) + cos;
                m.TMATRIX[2, 3] = 0;

                m.TMATRIX[3, 0] = 0;
                m.TMATRIX[3, 1] = 0;
                m.TMATRIX[3, 2] = 0;
                m.TMATRIX[3, 3] = 1;
                this.TMATRIX = (this * m).TMATRIX;
            }



            //■■■ 演算子の多重定義 ■■■
            /// <summary>
            /// 行列と行列の積
            /// </summary>
            /// <param name="m1">行列1</param>
            /// <param name="m2">行列2</param>
            /// <returns>積</returns>
            public static Matrix operator *(Matrix m1, Matrix m2)
            {
                // The usual row-by-column product. For row vectors, p·(m1·m2) applies m1 first and
                // then m2.
                Matrix outMatrix = new Matrix();

                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++)
                    {
                        outMatrix.TMATRIX[i, j] = 0;
                        for (int k = 0; k < 4; k++)
                            outMatrix.TMATRIX[i, j] += m1.TMATRIX[i, k] * m2.TMATRIX[k, j];
                    }

                return outMatrix;
            }

            /// <summary>
            /// スカラー倍
            /// </summary>
            /// <param name="d">倍率</param>
            /// <param name="m">行列</param>
            /// <returns>行列</returns>
            public static Matrix operator *(double d, Matrix m)
            {
                // Scales m in place and returns that same object, so the caller's matrix changes
                // too.
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++)
                        m.TMATRIX[i, j] *= d;

                return m;
            }

            /// <summary>
            /// 転置行列を求める
            /// </summary>
            /// <returns>転置した行列</returns>
            public Matrix getT()
            {
                // Builds a new matrix and leaves this one unchanged.
                Matrix temp = new Matrix();
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++)
                        temp.TMATRIX[i, j] = this.TMATRIX[j, i];
                return temp;
            }

            /// <summary>
            /// A 3×3 companion with an identity constructor, sum, product, in-place scalar product,
            /// conversion to 4×4 and a skew-symmetric builder. It is nested inside Matrix, so only
            /// Matrix can name it.
            /// </summary>
            class Matrix3
            {
                public double[,] TMATRIX = new double[3, 3];
                public Matrix3()
                {
                    //単位行列
                    for (int i = 0; i < 3; i++)
                        for (int j = 0; j < 3; j++)
                        {
                            this.TMATRIX[i, j] = 0;
                            this.TMATRIX[i, i] = 1;
                        }
                }

                #region 演算子
                /// <summary>
                /// 足し算
                /// </summary>
                /// <param name="m1">足す方</param>
                /// <param name="m2">足される方</param>
                /// <returns>足した結果</returns>
                public static Matrix3 operator +(Matrix3 m1, Matrix3 m2)
                {
                    Matrix3 temp = new Matrix3();

                    for (int i = 0; i < 3; i++)
                        for (int j = 0; j < 3; j++)
                            temp.TMATRIX[i, j] = m1.TMATRIX[i, j] + m2.TMATRIX[i, j];
                    return temp;
                }

                /// <summary>
                /// 掛け算
                /// </summary>
                /// <param name="m1">先</param>
                /// <param name="m2">後</param>
                /// <returns>積</returns>
                public static Matrix3 operator *(Matrix3 m1, Matrix3 m2)
                {
                    Matrix3 outMatrix = new Matrix3();

                    for (int i = 0; i < 3; i++)
                        for (int j = 0; j < 3; j++)
                        {
                            outMatrix.TMATRIX[i, j] = 0;
                            for (int k = 0; k < 3; k++)
                                outMatrix.TMATRIX[i, j] += m1.TMATRIX[i, k] * m2.TMATRIX[k, j];
                        }

                    return outMatrix;
                }
                /// <summary>
                /// 掛け算
                /// </summary>
                /// <param name="d">掛ける数</param>
                /// <param name="m">行列</param>
                /// <returns>積</returns>
                public static Matrix3 operator *(double d, Matrix3 m)
                {
                    // Like the 4×4 version, this mutates m and returns that same object.
                    for (int i = 0; i < 3; i++)
                        for (int j = 0; j < 3; j++)
                            m.TMATRIX[i, j] *= d;

                    return m;
                }
                #endregion

                /// <summary>
                /// 4x4に変換する
                /// </summary>
                /// <returns>4x4行列</returns>
                public Matrix To4()
                {
                    // The 3×3 values go into the top-left of an identity, so the result carries no
                    // translation.
                    Form1.Matrix temp = new Form1.Matrix();
                    for (int i = 0; i < 3; i++)
                        for (int j = 0; j < 3; j++)
                            temp.TMATRIX[i, j] = this.TMATRIX[i, j];
                    return temp;
                }

                /// <summary>
                /// Overwrites this matrix with the skew-symmetric matrix of v and returns this. For
                /// v = (1, 2, 3) the rows become (0, 3, -2), (-3, 0, 1) and (2, -1, 0).
                /// </summary>
                public Matrix3 makeR(Vector v)
                {
                    TMATRIX[0, 0] = 0;
                    TMATRIX[0, 1] = v.Z;
                    TMATRIX[0, 2] = -v.Y;
                    TMATRIX[1, 0] = -v.Z;
                    TMATRIX[1, 1] = 0;
                    TMATRIX[1, 2] = v.X;
                    TMATRIX[2, 0] = v.Y;
                    TMATRIX[2, 1] = -v.X;
                    TMATRIX[2, 2] = 0;
                    return this;
                }
            }
        }
        /// <summary>
        /// Three doubles behind read-only properties. Every operator returns a new Vector, while
        /// VecNormalize rescales this one in place.
        /// </summary>
        class Vector
        {
            private double x, y, z;
            public double X
            {
                get
                {
                    return this.x;
                }
            }
            public double Y
            {
                get
                {
                    return this.y;
                }
            }
            public double Z
            {
                get
                {
                    return this.z;
                }
            }

            public Vector(double X, double Y, double Z)
            {
                x = X;
                y = Y;
                z = Z;
            }

            #region 演算
            public static Vector operator +(Vector v1, Vector v2)
            {
                return new Vector(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
            }
            public static Vector operator -(Vector v1)
            {
                return new Vector(-v1.X, -v1.Y, -v1.Z);
            }
            /// <summary>
            /// The product used for normals has components (y1z2 − z1y2, x1z2 − z1x2, x1y2 − y1x2).
            /// For example, (0, 1, 0) * (0, 0, 1) = (1, 0, 0).
            /// </summary>
            public static Vector operator *(Vector v1, Vector v2)
            {
                return new Vector(v1.Y * v2.Z - v1.Z * v2.Y, v1.X * v2.Z - v1.Z * v2.X, v1.X * v2.Y - v1.Y * v2.X);
            }
            #endregion

            private double valueVector()
            {
                return Math.Sqrt(this.X * this.X + this.Y * this.Y + this.Z * this.Z);
            }

            /// <summary>
            /// ベクトルのなす角度
            /// </summary>
            /// <param name="v2">比較を受けるベクトル</param>
            /// <returns>V1とV2がなす角度[ラジアン](0~π)</returns>
            public double seekRad(Vector v2)
            {
                // The dot product divided by the product of the lengths goes into Acos without
                // clamping. A zero-length vector makes the ratio NaN, and in Face.BUILD_TRANSFORM
                // a NaN angle fails the >= test, so that square is hidden.
                return Math.Acos((this.X * v2.X + this.Y * v2.Y + this.Z * v2.Z) /
                            (this.valueVector() * v2.valueVector()));
            }

            /// <summary>
            /// 文字出力
            /// </summary>
            /// <returns>xyz値(小数第5位表示)</returns>
            public override string ToString()
            {
                // Example: (1, 0, 0.5) prints as (1.00000, 0.00000, 0.50000) under a culture that
                // uses a point as the decimal separator.
                return "(" + x.ToString("F5") + ", " + y.ToString("F5") + ", " + z.ToString("F5") + ")";
            }

            /// <summary>
            /// 正規化
            /// </summary>
            public Vector VecNormalize()
            {
                // For a zero vector, 1/0 gives infinity and each 0·∞ gives NaN, so all three
                // components become NaN. The method returns this for chaining, but its callers
                // rely on the in-place change.
                double temp = Math.Sqrt(x * x + y * y + z * z);
                temp = 1 / temp;
                x *= temp;
                y *= temp;
                z *= temp;

                return this;
            }
        }
        /// <summary>
        /// A mutable 3D point. BUILD_TRANSFORM moves it in place, so holders that shared one object
        /// would move together; the surfaces avoid this by copying their corner points.
        /// </summary>
        class DPoint3
        {
            public double x, y, z;

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="x">x軸</param>
            /// <param name="y">y軸</param>
            /// <param name="z">z軸</param>
            public DPoint3(double x, double y, double z)
            {
                this.x = x;
                this.y = y;
                this.z = z;
            }

            #region 多重定義
            /// <summary>
            /// 足し算
            /// </summary>
            /// <param name="p1">足す方</param>
            /// <param name="p2">足される方</param>
            /// <returns>和</returns>
            public static DPoint3 operator +(DPoint3 p1, DPoint3 p2)
            {
                return new DPoint3(p1.x + p2.x, p1.y + p2.y, p1.z + p2.z);
            }

            /// <summary>
            /// 引き算
            /// </summary>
            /// <param name="p1">引かれる方</param>
            /// <param name="p2">引く方</param>
            /// <returns>差</returns>
            public static DPoint3 operator -(DPoint3 p1, DPoint3 p2)
            {
                return new DPoint3(p1.x - p2.x, p1.y - p2.y, p1.z - p2.z);
            }
            #endregion

            /// <summary>
            /// 変換行列の情報を代入する
            /// </summary>
            /// <param name="m">変換情報</param>
            public void BUILD_TRANSFORM(Form1.Matrix m)
            {
                // The old coordinates are copied first because x is overwritten before y and z are
                // computed. The point is treated as (x, y, z, 1) times the matrix, and column 3 is
                // never read, so there is no perspective divide. With the cube constructor's
                // matrix, (0, 0, 0) becomes (0.3, 0.3, 0.05).
                Form1.DPoint3 t1 = new DPoint3(this.x, this.y, this.z);

                this.x = t1.x * m.TMATRIX[0, 0] + t1.y * m.TMATRIX[1, 0] + t1.z * m.TMATRIX[2, 0] + m.TMATRIX[3, 0];
                this.y = t1.x * m.TMATRIX[0, 1] + t1.y * m.TMATRIX[1, 1] + t1.z * m.TMATRIX[2, 1] + m.TMATRIX[3, 1];
                this.z = t1.x * m.TMATRIX[0, 2] + t1.y * m.TMATRIX[1, 2] + t1.z * m.TMATRIX[2, 2] + m.TMATRIX[3, 2];
            }
        }
    }
}
