/*
 * Each test drives one user action through the form's handlers or controls, then checks the static
 * cube and the drawn picture: start-up, dragging empty space or a square, scrambling, choosing a
 * size, moving the lighting slider and resizing the window.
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
        /// 利用者の操作ひとつずつのテスト
        /// </summary>
        public class JobTests : FormTest
        {
            [Fact]
            public void StartShowsSolvedCubeOfTheNumberBoxSize()
            {
                // Start-up builds a 3-line cube that matches the number box, with front surface 4
                // shown and back surface 5 hidden.
                Assert.Equal(3, RubicCube.Line);
                Assert.Equal(int.Parse(form.cubeSizeText.Text), RubicCube.Line);
                Assert.True(Solved());
                Assert.All(cube.Surfaces[4].faces.Cast<Face>(), f => Assert.True(f.visible));
                Assert.All(cube.Surfaces[5].faces.Cast<Face>(), f => Assert.False(f.visible));

                Ticks(1);
                Bitmap bmp = (Bitmap)form.displayPic.Image;
                // One tick draws the picture, and its centre pixel is the front surface's blue.
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(bmp.Width / 2, bmp.Height / 2).ToArgb());

                //次の描画は前の画像を破棄する
                Ticks(1);
                Assert.NotSame(bmp, form.displayPic.Image);
                // A disposed Bitmap throws ArgumentException when a property is read, which proves
                // the old image was disposed and not just replaced.
                Assert.Throws<ArgumentException>(() => bmp.Width);
            }

            [Fact]
            public void DragOnEmptySpaceTurnsWholeCube()
            {
                double before = cube.Surfaces[4].Normal.seekRad(RubicCube.eyeVector);
                // (5, 5) lies off the cube, so the press counts as an empty-space click; the (60,
                // 40) drag then turns the whole cube on the next tick.
                MoveCursor(new Point(5, 5));
                form.displayPic_MouseDown(null, null);
                Assert.True(MouseClass.voidClick);
                MoveCursor(new Point(65, 45));
                Ticks(1);

                // The angle between the front normal and the eye vector must shift by more than
                // 0.1, and some side surface must become visible.
                Assert.True(Math.Abs(cube.Surfaces[4].Normal.seekRad(RubicCube.eyeVector) - before) > 0.1);
                Assert.Contains(cube.Surfaces.Take(4).SelectMany(s => s.faces.Cast<Face>()), f => f.visible);
            }

            /// <summary>
            /// 掴んだマスの色は、どの向きの回転でもドラッグした向きへ動く
            /// </summary>
            [Theory]
            [InlineData(4, 1, 'X')]
            [InlineData(4, 3, 'Y')]
            [InlineData(3, 1, 'Z')]
            public void DragOnSquareTurnsItsLayerTheDragsWay(int surface, int side, char way)
            {
                // Tilts the cube so that front surface 4 and surface 3 both show their centre
                // squares.
                TurnWhole(-30, 30);
                Face grabbed = cube.Surfaces[surface].faces[1, 1];
                Assert.True(grabbed.visible);
                // Single below needs this marker colour on exactly one face, so the grabbed square
                // can be found after the turn.
                MColor marker = new MColor { c = Color.FromArgb(1, 2, 3), R = 1, G = 2, B = 3 };
                grabbed.color = marker;
                Point start = Centre(grabbed);
                Point[] ps = grabbed.PERSPECTIVE_TRANSFORM();
                // Scales the unit vector from corner 0 to corner side up to 50 pixels; a side of
                // (72, -9) has length about 72.6 and gives a drag of (49, -6).
                double dx = ps[side].X - ps[0].X, dy = ps[side].Y - ps[0].Y, len = Math.Sqrt(dx * dx + dy * dy);
                Point drag = new Point((int)(dx / len * 50), (int)(dy / len * 50));

                Drag(start, drag);

                Assert.Equal(way, TwistClass.way);
                Point end = Centre(AllFaces().Single(f => f.color == marker));
                // A positive dot product of the marker's movement with the drag means the colour
                // travelled the way it was dragged.
                Assert.True((end.X - start.X) * drag.X + (end.Y - start.Y) * drag.Y > 0);
            }

            [Fact]
            public void ScrambleMovesColoursAndKeepsEachColoursCount()
            {
                // Scrambling must leave the cube unsolved but keep nine faces of each of the six
                // colours.
                form.breakBut.PerformClick();

                Assert.False(Solved());
                Assert.All(AllFaces().GroupBy(Rgb), g => Assert.Equal(9, g.Count()));
                Assert.Equal(6, AllFaces().GroupBy(Rgb).Count());
            }

            [Fact]
            public void NumberBoxMakesNewSolvedCube()
            {
                // Choosing 5 rebuilds a solved cube with 25 faces on every surface.
                form.cubeSizeText.SelectedItem = "5";

                Assert.Equal(5, RubicCube.Line);
                Assert.All(cube.Surfaces, s => Assert.Equal(25, s.faces.Length));
                Assert.True(Solved());
            }

            [Fact]
            public void SliderShadesAndUnshades()
            {
                Face front = cube.Surfaces[4].faces[1, 1];
                // Setting Value raises no Scroll event, so the handler is called directly; at
                // level 6 the shaded blue falls below the base blue.
                form.lightingBar.Value = 6;
                form.lightingBar_Scroll(null, EventArgs.Empty);
                Ticks(1);
                Assert.True(front.color.c.B < front.color.B);

                form.lightingBar.Value = 0;
                form.lightingBar_Scroll(null, EventArgs.Empty);
                Ticks(1);
                // Back at 0, the shaded colour equals the base colour exactly.
                Assert.Equal(Color.FromArgb(front.color.R, front.color.G, front.color.B), front.color.c);
            }

            [Fact]
            public void ResizingWindowRescalesPicture()
            {
                Size before = form.displayPic.Size;
                // Shrinking the form resizes the picture box; Display.factor becomes its smaller
                // side, and the next tick draws an image of the new size.
                form.Size = new Size(form.Width - 100, form.Height - 40);

                Size now = form.displayPic.Size;
                Assert.NotEqual(before, now);
                Assert.Equal(Math.Min(now.Width, now.Height), Display.factor);
                Ticks(1);
                Assert.Equal(now, form.displayPic.Image.Size);
            }
        }
    }
}
