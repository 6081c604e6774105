using System.Drawing;
using System.Windows.Forms;

namespace Com.CalvaZa.RemotePayment.NxPayPlugin
{
    /// <summary>Holds the images of the plugin's commands</summary>
    public class IconHolder
    {
        /// <summary>Images in command order: Export, Import, Configure, About</summary>
        public ImageList imageList = new ImageList();

        /// <summary>Default constructor</summary>
        public IconHolder()
        {
            // the art is missing: a strip of four blank 16x16 placeholders
            imageList.Images.AddStrip(new Bitmap(64, 16));
        }
    }
}
