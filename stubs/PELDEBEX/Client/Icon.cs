// Stand-in for the host's icon lists (PELDEBEX.Client.Icon): blank images under the names used.
using System.Drawing;
using System.Windows.Forms;

namespace PELDEBEX.Client.Icon
{
    public static class ControlIconList
    {
        public const int CallIncoming = 0;
        public const int CallOutgoing = 1;
        public const int MoveDown = 2;

        public static ImageList ImageList { get; } = IconLists.Blank(16, 3);
    }

    public static class Control32IconList
    {
        public const int Phone = 0;

        public static ImageList ImageList { get; } = IconLists.Blank(32, 1);
    }

    internal static class IconLists
    {
        /// <summary>An image list of blank images (missing art is a blank placeholder).</summary>
        public static ImageList Blank(int size, int count)
        {
            var list = new ImageList { ImageSize = new Size(size, size), ColorDepth = ColorDepth.Depth32Bit };
            for (int i = 0; i < count; i++) list.Images.Add(new Bitmap(size, size));
            return list;
        }
    }
}
