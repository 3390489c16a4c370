namespace PelvoRio
{
    /// <summary>
    /// A map filter: Name is the bool facility property of PumpLocatorItems it keeps stations by
    /// ("carwash", "shop", ...); the images show it unselected, selected and as it is now.
    /// </summary>
    public class FilterItem
    {
        public FilterItem(string name, string image, string selectedImage, string currentImage)
        {
            Name = name;
            Image = image;
            SelectedImage = selectedImage;
            CurrentImage = currentImage;
        }

        public string Name { get; }
        public string Image { get; }
        public string SelectedImage { get; }
        public string CurrentImage { get; }
    }
}
