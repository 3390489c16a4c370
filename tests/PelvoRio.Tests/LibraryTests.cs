using System.Linq;
using priroVel.Forms;
using priroVel.Forms.Layout;
using Xamarin.Forms;
using Xunit;
using static PelvoRio.Tests.Harness;

namespace PelvoRio.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void GridLayoutPlacesFiveItemsInThreeRowsOfTwoAndATapSelectsOne()
        {
            Start();
            var grid = new GridLayout { ItemsSource = new[] { "a", "b", "c", "d", "e" } };
            object selected = null;
            grid.ItemSelected += (s, e) => selected = e.SelectedItem;

            Assert.Equal(3, grid.RowDefinitions.Count);
            Assert.Equal(2, grid.ColumnDefinitions.Count);
            Assert.Equal(new[] { (0, 0), (0, 1), (1, 0), (1, 1), (2, 0) }, grid.Children.Select(t => (Grid.GetRow(t), Grid.GetColumn(t))));
            Assert.Equal("c", Descendant<Label>(grid.Children[2]).Text);

            Tap(grid.Children[3]);
            Assert.Equal("d", grid.SelectedItem);
            Assert.Equal("d", selected);
        }

        [Fact]
        public void ImageSourceConverterTurnsAUriIntoAUriSourceAndAPathIntoAFileSource()
        {
            Start();
            var converter = new priroVel.Forms.ImageSourceConverter();
            var remote = Assert.IsType<UriImageSource>(converter.ConvertFrom(null, "https://www.pelvorio.example/images/pin.png"));
            Assert.Equal("https://www.pelvorio.example/images/pin.png", remote.Uri.ToString());
            Assert.Equal("images/pin.png", Assert.IsType<FileImageSource>(converter.ConvertFrom(null, "images/pin.png")).File);
        }
    }
}
