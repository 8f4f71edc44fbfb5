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
                Assert.Equal(3, RubicCube.Line);
                Assert.Equal(int.Parse(form.cubeSizeText.Text), RubicCube.Line);
                Assert.True(Solved());
                Assert.All(cube.Surfaces[4].faces.Cast<Face>(), f => Assert.True(f.visible));
                Assert.All(cube.Surfaces[5].faces.Cast<Face>(), f => Assert.False(f.visible));

                Ticks(1);
                Bitmap bmp = (Bitmap)form.displayPic.Image;
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(bmp.Width / 2, bmp.Height / 2).ToArgb());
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
                TurnWhole(-30, 30);
                Face grabbed = cube.Surfaces[surface].faces[1, 1];
                Assert.True(grabbed.visible);
                MColor marker = new MColor { c = Color.FromArgb(1, 2, 3), R = 1, G = 2, B = 3 };
                grabbed.color = marker;
                Point start = Centre(grabbed);
                Point[] ps = grabbed.PERSPECTIVE_TRANSFORM();
                double dx = ps[side].X - ps[0].X, dy = ps[side].Y - ps[0].Y, len = Math.Sqrt(dx * dx + dy * dy);
                Point drag = new Point((int)(dx / len * 50), (int)(dy / len * 50));

                Drag(start, drag);

                Assert.Equal(way, TwistClass.way);
                Point end = Centre(AllFaces().Single(f => f.color == marker));
                Assert.True((end.X - start.X) * drag.X + (end.Y - start.Y) * drag.Y > 0);
            }
        }
    }
}
