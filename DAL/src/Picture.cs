/*
 * Draws a series of overlay images onto a base image at given pixel positions, and makes one
 * colour key in each overlay transparent. Each favoriteImage entry gives an overlay file path and
 * the x, y offset of its top-left corner. The loop feeds each composite back in as the base for
 * the next entry, so overlays stack in array order. An entry that fails, for example because its
 * file cannot be loaded, is skipped by the empty catch.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace DAL
{
    /// <summary>
    /// 图像处理类
    /// </summary>
    public class Picture
    {
        /// <summary>
        /// Holds one overlay: the image file path and the top-left pixel offset on the base image.
        /// </summary>
        public struct favoriteImage
        {
            private string _imagePath;
            private int _x;
            private int _y;
            public int x { set { _x = value; } get { return _x; } }
            public int y { set { _y = value; } get { return _y; } }
            public string imagePath { set { _imagePath = value; } get { return _imagePath; } }
        }

        /// <summary>
        /// 智能图像合成
        /// </summary>
        /// <param name="BodyImage">底图</param>
        /// <param name="favorite">要合成图像信息</param>
        /// <returns></returns>
        public static Image generateWinterMark(Image BodyImage,favoriteImage[] favorite)
        {
            Int32 BodyWidth = BodyImage.Width;									//底图的宽度
            Int32 BodyHeight = BodyImage.Height;							    //底图的高度

            // Working canvas with the size and resolution of the base image; each pass copies it
            // into a fresh bitmap, so it is never returned itself.
            Bitmap BodyBitmap = new Bitmap(BodyWidth, BodyHeight, PixelFormat.Format24bppRgb);
            //将位图的分辨率设置为与图片的分辨率一致
            BodyBitmap.SetResolution(BodyImage.HorizontalResolution, BodyImage.VerticalResolution);
            Graphics BodyGraphics = Graphics.FromImage(BodyBitmap);		    //生成底图内容的Graphics副本
            BodyGraphics.SmoothingMode = SmoothingMode.AntiAlias;			// 呈现平滑处理的图形


            int i = 0;
            // With an empty array the loop never runs, and the original BodyImage is returned
            // unchanged.
            while (i < favorite.Length)
            {
                try
                {
                    // After the first pass BodyImage is the previous composite, so this redraws
                    // earlier overlays onto the canvas before the next one is added.
                    BodyGraphics.DrawImage(BodyImage,new Rectangle(0, 0, BodyWidth, BodyHeight),0, 0, BodyWidth, BodyHeight, GraphicsUnit.Pixel);	//将图片的原始内容复制到Graphics中（以像素为单位），并坐标变换
                    Bitmap WinterMarkImage = new Bitmap(favorite[i].imagePath);									//创建合成图像
                    Int32 WinterMarkWidth = WinterMarkImage.Width;												//合成图像的宽
                    Int32 WinterMarkHeight = WinterMarkImage.Height;											//合成图像的高度

                    Bitmap TransparentBitmap = new Bitmap(BodyBitmap);											//根据已有的Bitmap图象，创建一个新的Bitmap
                    // Pixels of this exact colour in the overlay become fully transparent, so the
                    // base image shows through them.
                    WinterMarkImage.MakeTransparent(ColorTranslator.FromWin32(0xFF00FF));						//使合成图像的指定颜色变成透明色

                    Graphics TransparentGraphics = Graphics.FromImage(TransparentBitmap);						// 新的Graphics副本

                    Int32 x = favorite[i].x;
                    Int32 y = favorite[i].y;

                    //将合成图像的原始内容复制到Graphics中（以像素为单位），并坐标变换
                    TransparentGraphics.DrawImage(WinterMarkImage, new Rectangle(x, y, WinterMarkWidth, WinterMarkHeight), 0, 0, WinterMarkWidth, WinterMarkHeight, GraphicsUnit.Pixel, null);
                    TransparentGraphics.Dispose();
                    WinterMarkImage.Dispose();

                    // The new composite becomes the base image for the next entry and is the image
                    // returned at the end.
                    BodyImage = TransparentBitmap;

                }
                catch
                { }
                i = i + 1;
            }
            BodyGraphics.Dispose();
            BodyBitmap.Dispose();
            return BodyImage;
        }
    }

}
