// Stand-in for the host's image stitcher: written for this project, not the host's code.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ImageStitcher
{
    internal static class Program
    {
        // One argument: target|width|height|tileWidth|tileHeight|tileFolder
        private static int Main(string[] args)
        {
            string[] parts = args.Length == 1 ? args[0].Split('|') : new string[0];
            if (parts.Length != 6 || parts[0].Length == 0
                || !int.TryParse(parts[1], out int width) || !int.TryParse(parts[2], out int height)
                || !int.TryParse(parts[3], out int tileWidth) || !int.TryParse(parts[4], out int tileHeight)
                || width <= 0 || height <= 0 || tileWidth <= 0 || tileHeight <= 0
                || !Directory.Exists(parts[5]))
            {
                Console.Error.WriteLine("usage: ImageStitcher \"target|width|height|tileWidth|tileHeight|tileFolder\"");
                return 1;
            }
            string target = parts[0].Replace('\\', Path.DirectorySeparatorChar);
            string tileFolder = parts[5];

            using (var image = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.Transparent);
                    g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    for (int row = 0; row * tileHeight < height; row++)
                        for (int col = 0; col * tileWidth < width; col++)
                        {
                            string tile = Path.Combine(tileFolder, $"tile_{col}_{row}.png");
                            if (!File.Exists(tile)) continue;
                            using (var bitmap = new Bitmap(tile))
                                g.DrawImage(bitmap, new Rectangle(col * tileWidth, row * tileHeight, bitmap.Width, bitmap.Height),
                                    0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel);
                        }
                }
                string folder = Path.GetDirectoryName(Path.GetFullPath(target));
                if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
                image.Save(target, ImageFormat.Png);
            }
            Directory.Delete(tileFolder, true);
            return 0;
        }
    }
}
