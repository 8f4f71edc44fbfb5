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
                return ps.Average(p => p.x).ToString("F3") + "," + ps.Average(p => p.y).ToString("F3") + "," + ps.Average(p => p.z).ToString("F3");
            }
        }
    }
}
