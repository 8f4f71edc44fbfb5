/*
 * FormTest and the helpers below are the base for the form tests. FormTest resets the static
 * mouse, twist and lighting state, then builds and shows a Form1 with its timer off. Tests then
 * drive the form by placing the real cursor, calling the form's own handlers and advancing ticks
 * by hand. The static helpers read the shared static cube: they list its faces, pack base colours,
 * find projected centres, turn the whole cube about its pivot and check the solved state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// cube と dpy は static なので、テストは一つずつ順に走らせる
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ルービックキューブ
{
    public partial class Form1
    {
        /// <summary>
        /// 表示した Form1 を一つ持ち、フォーム自身のハンドラを呼んで操作するテストの土台
        /// </summary>
        public abstract class FormTest : IDisposable
        {
            internal readonly Form1 form;

            /// <summary>
            /// Static flags and counters outlive a form, so each test resets them before its Form1
            /// is built; counter -1 is the idle value that Drag expects after a finished turn.
            /// </summary>
            protected FormTest()
            {
                MouseClass.voidClick = false;
                MouseClass.cubeClick = false;
                TwistClass.counter = -1;
                RubicCube.lightBool = false;
                RubicCube.lightlevel = 0;
                form = new Form1();
                //定期処理はテストが自分で呼ぶ
                form.timer1.Enabled = false;
                form.Show();
            }

            public void Dispose()
            {
                form.Close();
                form.Dispose();
            }

            /// <summary>
            /// カーソルを displayPic 上の座標へ動かす
            /// </summary>
            internal void MoveCursor(Point p)
            {
                // The handlers get null arguments, so the real cursor carries the position; the
                // assert fails early if the point cannot be reached on screen.
                Cursor.Position = form.displayPic.PointToScreen(p);
                Assert.Equal(p, form.displayPic.PointToClient(Cursor.Position));
            }

            /// <summary>
            /// p を押して drag だけ動かし、回転のアニメーション(10回)の分だけ定期処理を呼ぶ
            /// </summary>
            internal void Drag(Point p, Point drag)
            {
                MoveCursor(p);
                form.displayPic_MouseDown(null, null);
                MoveCursor(new Point(p.X + drag.X, p.Y + drag.Y));
                // Ten ticks finish the turn, and the counter returning to -1 confirms this before
                // the button is released.
                Ticks(10);
                Assert.Equal(-1, TwistClass.counter);
                form.displayPic_MouseUp(null, null);
            }

            internal void Ticks(int count)
            {
                for (int t = 0; t < count; t++)
                    form.timer1_Tick(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 全ての面のパーツ
        /// </summary>
        static IEnumerable<Face> AllFaces()
        {
            return cube.Surfaces.SelectMany(s => s.faces.Cast<Face>());
        }

        /// <summary>
        /// 基本色を一つの数にする
        /// </summary>
        static int Rgb(Face f)
        {
            // Reads the base R, G and B fields rather than the shaded c; for example, 1, 2, 3
            // packs to 0x010203.
            return (f.color.R << 16) | (f.color.G << 8) | f.color.B;
        }

        /// <summary>
        /// 透視変換した四角形の中心
        /// </summary>
        static Point Centre(Face f)
        {
            Point[] ps = f.PERSPECTIVE_TRANSFORM();
            // Averages the projected corners and truncates the result to whole pixels.
            return new Point((int)ps.Average(p => p.X), (int)ps.Average(p => p.Y));
        }

        /// <summary>
        /// 立方体全体を中心のまわりに回す(定期処理の全体回転と同じ変換)
        /// </summary>
        static void TurnWhole(double x, double y)
        {
            // Moves the pivot (0.5, 0.5, 0.25) to the origin, rotates about X and then Y, and
            // moves it back, so the pivot stays where it was.
            Matrix m = new Matrix();
            m.TRANSLATE_3(-0.5, -0.5, -0.25);
            m.RORATE_X_3(x);
            m.RORATE_Y_3(y);
            m.TRANSLATE_3(0.5, 0.5, 0.25);
            cube.BUILD_TRANSFORM(m);
        }

        /// <summary>
        /// 六面それぞれが一色で、六色が全て違うなら true
        /// </summary>
        static bool Solved()
        {
            // Each surface must match its own [0, 0] face, and the six [0, 0] colours must differ,
            // so two uniform surfaces that share a colour fail.
            return cube.Surfaces.All(s => s.faces.Cast<Face>().All(f => Rgb(f) == Rgb(s.faces[0, 0])))
                && cube.Surfaces.Select(s => Rgb(s.faces[0, 0])).Distinct().Count() == 6;
        }
    }
}
