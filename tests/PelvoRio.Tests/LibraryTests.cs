/*
 * Checks two library pieces on their own after a normal start: GridLayout's tile placement,
 * selection and rebuilds, and ImageSourceConverter's choice of image source.
 */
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
        public void GridLayoutPlacesFiveItemsInThreeRowsOfTwoATapSelectsOneAndChangesRebuildTheTiles()
        {
            Start();
            var items = new System.Collections.ObjectModel.ObservableCollection<object> { "a", "b", "c", "d", "e" };
            var grid = new GridLayout { ItemsSource = items };
            object selected = null;
            grid.ItemSelected += (s, e) => selected = e.SelectedItem;

            // With two columns, five items need ceil(5 / 2) = 3 rows, filled row by row, so the
            // fifth lands at row 2, column 0.
            Assert.Equal(3, grid.RowDefinitions.Count);
            Assert.Equal(2, grid.ColumnDefinitions.Count);
            Assert.Equal(new[] { (0, 0), (0, 1), (1, 0), (1, 1), (2, 0) }, grid.Children.Select(t => (Grid.GetRow(t), Grid.GetColumn(t))));
            Assert.Equal("c", Descendant<Label>(grid.Children[2]).Text);

            Tap(grid.Children[3]);
            Assert.Equal("d", grid.SelectedItem);
            Assert.Equal("d", selected);

            // Adding to the observable collection and assigning a new ItemsSource both rebuild the
            // tiles; two items then fit in one row.
            items.Add("f");
            Assert.Equal(new[] { "a", "b", "c", "d", "e", "f" }, grid.Children.Select(t => Descendant<Label>(t).Text));
            grid.ItemsSource = new[] { "w", "x" };
            Assert.Equal(new[] { "w", "x" }, grid.Children.Select(t => Descendant<Label>(t).Text));
            Assert.Single(grid.RowDefinitions);
        }

        [Fact]
        public void ImageSourceConverterTurnsAUriIntoAUriSourceAndAPathIntoAFileSource()
        {
            Start();
            var converter = new priroVel.Forms.ImageSourceConverter();
            // An absolute URI becomes a UriImageSource; a relative path becomes a FileImageSource.
            var remote = Assert.IsType<UriImageSource>(converter.ConvertFrom(null, "https://www.pelvorio.example/images/pin.png"));
            Assert.Equal("https://www.pelvorio.example/images/pin.png", remote.Uri.ToString());
            Assert.Equal("images/pin.png", Assert.IsType<FileImageSource>(converter.ConvertFrom(null, "images/pin.png")).File);
        }
    }
}
