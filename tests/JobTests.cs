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
        }
    }
}
