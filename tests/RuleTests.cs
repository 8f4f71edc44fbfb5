/*
 * These tests check the rules that the operations rest on. They cover what TwistStart keeps, how a
 * turn and its reverse cancel, and why short drags and drags during a turn start nothing. They
 * also check layer choice along an exact side, grabbing of hidden squares, the inside test, matrix
 * order and projection, and unparsable sizes. Cube, face and matrix methods are called directly,
 * and TurnWhole and Display.factor put the cube into the view that each case needs.
 */
using System;
using System.Drawing;
using System.Linq;
using Xunit;

namespace ルービックキューブ
{
    public partial class Form1
    {
        /// <summary>
        /// 操作が拠り所にする規則のテスト
        /// </summary>
        public class RuleTests : FormTest
        {
            /// <summary>
            /// ツイスト開始は、どの向き・回転方向・段でも、見た目(各位置の色)を変えない
            /// </summary>
            [Fact]
            public void TwistStartLeavesEveryPositionsColour()
            {
                foreach (char way in "XYZ")
                    foreach (int sign in new[] { 1, -1 })
                        for (int level = 0; level < 3; level++)
                        {
                            // Keys each face by its rounded centre, so colours are compared at the
                            // same place in space; ToDictionary throws if two faces share a
                            // centre.
                            var before = AllFaces().ToDictionary(f => Position(f.points), Rgb);
                            cube.TwistStart(way, sign, level);
                            foreach (Face f in AllFaces())
                                Assert.True(before[Position(f.points)] == Rgb(f), $"{way} {sign} {level}");
                        }
            }

            /// <summary>
            /// 四角形の中心を小数第3位で丸めた座標
            /// </summary>
            static string Position(DPoint3[] ps)
            {
                // Rounding to three decimals absorbs floating-point error from the rotations, so
                // equal positions give equal keys.
                return ps.Average(p => p.x).ToString("F3") + "," + ps.Average(p => p.y).ToString("F3") + "," + ps.Average(p => p.z).ToString("F3");
            }

            /// <summary>
            /// 回転方向 1 の回転とアニメーションの後に -1 の回転をすると、全ての色が元に戻る
            /// </summary>
            [Fact]
            public void TurnAndReverseTurnRestoreEveryColour()
            {
                int[] solved = AllFaces().Select(Rgb).ToArray();
                foreach (char way in "XYZ")
                    for (int level = 0; level < 3; level++)
                    {
                        foreach (int sign in new[] { 1, -1 })
                        {
                            // Each turn starts from counter 0, and ten ticks run its animation to
                            // the end. The cube is not reset between loops, so every pair must
                            // cancel on top of the earlier ones.
                            TwistClass.counter = 0;
                            cube.TwistStart(way, sign, level);
                            Ticks(10);
                        }
                        Assert.Equal(solved, AllFaces().Select(Rgb).ToArray());
                    }
            }

            /// <summary>
            /// 半径より短いドラッグと、回転中の二度目のドラッグは回転を始めない
            /// </summary>
            [Fact]
            public void ShortDragAndDragDuringTurnStartNoTurn()
            {
                Point centre = Centre(cube.Surfaces[4].faces[1, 1]);
                MoveCursor(centre);
                form.displayPic_MouseDown(null, null);
                Assert.True(MouseClass.cubeClick);
                // A (10, 10) drag is about 14 pixels long, too short to start a turn, so nothing
                // changes.
                MoveCursor(new Point(centre.X + 10, centre.Y + 10));
                Ticks(1);
                Assert.Equal(-1, TwistClass.counter);
                Assert.True(Solved());

                // A 60-pixel drag starts the turn on the next tick and leaves the counter at 1.
                MoveCursor(new Point(centre.X + 60, centre.Y));
                Ticks(1);
                Assert.Equal(1, TwistClass.counter);
                char way = TwistClass.way;
                int level = TwistClass.level;
                // The button is released mid-animation. The second drag must not replace the
                // running turn, so only the tick moves the counter to 2, and way and level stay
                // the same.
                form.displayPic_MouseUp(null, null);

                Point other = Centre(cube.Surfaces[4].faces[0, 0]);
                MoveCursor(other);
                form.displayPic_MouseDown(null, null);
                MoveCursor(new Point(other.X, other.Y + 60));
                Ticks(1);
                Assert.Equal(2, TwistClass.counter);
                Assert.Equal(way, TwistClass.way);
                Assert.Equal(level, TwistClass.level);
            }

            /// <summary>
            /// 掴んだマスの辺 0→1 にぴったり沿うドラッグは、その辺の段を回す(丸めで余弦が 1 を越えても)
            /// </summary>
            [Fact]
            public void DragExactlyAlongSide01TurnsThatSidesLayer()
            {
                //何もない場所を (4, 3) ずつ 20 回ドラッグした向き
                Display.factor = 595;
                // Display.factor 595 and twenty small whole-cube turns reproduce the view in which
                // side 0→1 of the square projects to (72, -9).
                for (int t = 0; t < 20; t++)
                    TurnWhole(-1.5, 2);
                Face grabbed = cube.Surfaces[3].faces[1, 1];
                Point[] ps = grabbed.PERSPECTIVE_TRANSFORM();
                Assert.Equal(new Point(72, -9), new Point(ps[1].X - ps[0].X, ps[1].Y - ps[0].Y));
                int[] front = cube.Surfaces[4].faces.Cast<Face>().Select(Rgb).ToArray();

                // (32, -4) is exactly 4/9 of (72, -9), so the drag runs parallel to that side.
                Drag(Centre(grabbed), new Point(32, -4));

                Assert.Equal('Z', TwistClass.way);
                Assert.Equal(1, TwistClass.level);
                // Turning Z layer 1 leaves the colours of front surface 4 as they were.
                Assert.Equal(front, cube.Surfaces[4].faces.Cast<Face>().Select(Rgb).ToArray());
            }

            /// <summary>
            /// 裏返した立方体の中心を押すと、先に探される隠れた Z+ ではなく見えている Z- を掴む
            /// </summary>
            [Fact]
            public void HiddenSquareIsNeverGrabbed()
            {
                // A 180-degree turn about Y brings surface 5 round to face the viewer, so a click
                // at the picture centre must grab it.
                TurnWhole(0, 180);
                MoveCursor(new Point(form.displayPic.Width / 2, form.displayPic.Height / 2));
                form.displayPic_MouseDown(null, null);

                Assert.True(MouseClass.cubeClick);
                Assert.Equal(5, MouseClass.clickPlace[0]);
            }

            [Fact]
            public void JudgeIOSideTellsInsideFromOutside()
            {
                Face f = cube.Surfaces[4].faces[1, 1];
                Point[] ps = f.PERSPECTIVE_TRANSFORM();
                Point c = Centre(f);

                // The centre lies inside; moving it by one side vector lands in the neighbouring
                // square, outside this one.
                Assert.True(f.JudgeIOSide(c));
                Assert.False(f.JudgeIOSide(new Point(c.X + ps[1].X - ps[0].X, c.Y + ps[1].Y - ps[0].Y)));
            }

            /// <summary>
            /// 行列の操作は書いた順に掛かり、透視変換は注釈の例の通りになる
            /// </summary>
            [Fact]
            public void MatrixAppliesInWrittenOrderAndPerspectiveFitsExample()
            {
                // Translating, rotating and translating back about (0.5, 0.5, 0.25) must leave
                // that pivot fixed to nine decimals, which holds only if the steps apply in the
                // order written.
                Matrix m = new Matrix();
                m.TRANSLATE_3(-0.5, -0.5, -0.25);
                m.RORATE_X_3(40);
                m.RORATE_Y_3(70);
                m.RORATE_Z_3(20);
                m.TRANSLATE_3(0.5, 0.5, 0.25);
                DPoint3 pivot = new DPoint3(0.5, 0.5, 0.25);
                pivot.BUILD_TRANSFORM(m);
                Assert.Equal(0.5, pivot.x, 9);
                Assert.Equal(0.5, pivot.y, 9);
                Assert.Equal(0.25, pivot.z, 9);

                //コンストラクタの変換で (0,0,0) の角は (0.3, 0.3, 0.05) に来る
                Display.factor = 510;
                // With factor 510, that corner must project to within one pixel of (150, 150).
                Point p = cube.Surfaces[5].faces[0, 0].PERSPECTIVE_TRANSFORM()[0];
                Assert.InRange(p.X, 149, 151);
                Assert.InRange(p.Y, 149, 151);
            }

            [Fact]
            public void UnparsableSizeKeepsCurrentCube()
            {
                // An unparsable size keeps the same cube object and line count.
                RubicCube before = cube;
                form.cubeSizeText.Text = "x";
                form.comboBox1_SelectedIndexChanged(null, EventArgs.Empty);

                Assert.Same(before, cube);
                Assert.Equal(3, RubicCube.Line);
            }
        }
    }
}
