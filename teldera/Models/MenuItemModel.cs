/*
 * Describes one menu entry by its image, label and details text.
 */
namespace teldera.Models
{
    public class MenuItemModel
    {
        public string menu_image { get; set; }
        public string menu_label { get; set; }
        public string menu_details { get; set; }

        /// <summary>
        /// Sets all three properties in parameter order; null arguments are stored as given.
        /// </summary>
        public MenuItemModel(string img, string label, string details)
        {
            this.menu_image = img;
            this.menu_label = label;
            this.menu_details = details;
        }
    }
}
