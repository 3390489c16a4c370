using System;
using System.Collections.Generic;
using System.Linq;

namespace PelvoRio.RouteBoxer
{
    /// <summary>
    /// Covers a route with boxes: every place within a given range of the route lies in a box.
    /// The route's surroundings are cut into a grid of cells one range wide, the cells the route
    /// passes through are marked together with their neighbours, and the marked cells are joined
    /// into rectangles of at most MaxBoxCells cells a side, so that each box stays small.
    /// </summary>
    public class RouteBoxer
    {
        /// <summary>
        /// The caller searches around two corners of each box only, so boxes must stay small.
        /// </summary>
        private const int MaxBoxCells = 4;
        private const double KmPerDegree = 6371.0 * Math.PI / 180.0;

        public class LatLng
        {
            public LatLng(double lat, double lng)
            {
                Lat = lat;
                Lng = lng;
            }

            public double Lat { get; }
            public double Lng { get; }
        }

        public class LatLngBounds
        {
            public LatLngBounds(LatLng southWest, LatLng northEast)
            {
                SouthWest = southWest;
                NorthEast = northEast;
            }

            public LatLng SouthWest { get; }
            public LatLng NorthEast { get; }
        }

        /// <summary>
        /// Decodes a line in the encoded polyline format: each coordinate is the difference from
        /// the one before, in 1e-5 degrees, zig-zag signed and written in 5-bit chunks + 63.
        /// </summary>
        public static List<LatLng> DecodePath(string encodedPolyline)
        {
            var path = new List<LatLng>();
            int index = 0, lat = 0, lng = 0;
            while (index < encodedPolyline.Length)
            {
                lat += NextValue(encodedPolyline, ref index);
                lng += NextValue(encodedPolyline, ref index);
                path.Add(new LatLng(lat / 1e5, lng / 1e5));
            }
            return path;
        }

        private static int NextValue(string encoded, ref int index)
        {
            int result = 0, shift = 0, chunk;
            do
            {
                chunk = encoded[index++] - 63;
                result |= (chunk & 0x1f) << shift;
                shift += 5;
            }
            while (chunk >= 0x20);
            return (result & 1) != 0 ? ~(result >> 1) : result >> 1;
        }

        /// <summary>
        /// Boxes covering every place within range km of the path.
        /// </summary>
        public List<LatLngBounds> Boxes(List<LatLng> path, double range)
        {
            var boxes = new List<LatLngBounds>();
            if (path == null || path.Count == 0)
                return boxes;

            // Cells are range high, and at least range wide even at the latitude farthest from the
            // equator that a covered place can have.
            double cellLat = range / KmPerDegree;
            double farLat = path.Max(p => Math.Abs(p.Lat)) + cellLat;
            double cellLng = cellLat / Math.Cos(Math.Min(farLat, 89.0) * Math.PI / 180.0);

            // One spare cell on each side keeps the neighbours of the route's cells in the grid.
            double south = path.Min(p => p.Lat) - cellLat;
            double west = path.Min(p => p.Lng) - cellLng;
            int rows = (int)((path.Max(p => p.Lat) - south) / cellLat) + 2;
            int cols = (int)((path.Max(p => p.Lng) - west) / cellLng) + 2;

            var onRoute = new bool[rows, cols];
            for (int i = 0; i < path.Count; i++)
            {
                LatLng from = path[i], to = path[Math.Min(i + 1, path.Count - 1)];
                MarkSegment(onRoute, (from.Lng - west) / cellLng, (from.Lat - south) / cellLat,
                    (to.Lng - west) / cellLng, (to.Lat - south) / cellLat);
            }

            var covered = new bool[rows, cols];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                    covered[r, c] = Near(onRoute, r, c);

            // Runs of covered cells along each row, cut at MaxBoxCells; a run is then grown
            // northwards while the cells above it are all covered and not yet boxed.
            for (int r = 0; r < rows; r++)
            {
                int c = 0;
                while (c < cols)
                {
                    if (!covered[r, c])
                    {
                        c++;
                        continue;
                    }
                    int width = 0;
                    while (c + width < cols && width < MaxBoxCells && covered[r, c + width])
                        width++;
                    int height = 1;
                    while (r + height < rows && height < MaxBoxCells && AllCovered(covered, r + height, c, width))
                        height++;
                    for (int h = 0; h < height; h++)
                        for (int w = 0; w < width; w++)
                            covered[r + h, c + w] = false;
                    boxes.Add(new LatLngBounds(
                        new LatLng(south + r * cellLat, west + c * cellLng),
                        new LatLng(south + (r + height) * cellLat, west + (c + width) * cellLng)));
                    c += width;
                }
            }
            return boxes;
        }

        /// <summary>
        /// Marks every cell the straight segment from (x0, y0) to (x1, y1) passes through, in grid
        /// units, stepping from cell to cell across the next column or row line it meets.
        /// </summary>
        private static void MarkSegment(bool[,] cells, double x0, double y0, double x1, double y1)
        {
            int cx = (int)x0, cy = (int)y0, ex = (int)x1, ey = (int)y1;
            double dx = x1 - x0, dy = y1 - y0;
            int stepX = Math.Sign(dx), stepY = Math.Sign(dy);
            double nextX = dx == 0 ? double.MaxValue : ((dx > 0 ? cx + 1 : cx) - x0) / dx;
            double nextY = dy == 0 ? double.MaxValue : ((dy > 0 ? cy + 1 : cy) - y0) / dy;
            double deltaX = dx == 0 ? double.MaxValue : Math.Abs(1 / dx);
            double deltaY = dy == 0 ? double.MaxValue : Math.Abs(1 / dy);

            cells[cy, cx] = true;
            for (int steps = Math.Abs(ex - cx) + Math.Abs(ey - cy); steps > 0; steps--)
            {
                if (cy == ey || (cx != ex && nextX < nextY))
                {
                    cx += stepX;
                    nextX += deltaX;
                }
                else
                {
                    cy += stepY;
                    nextY += deltaY;
                }
                cells[cy, cx] = true;
            }
        }

        private static bool Near(bool[,] cells, int row, int col)
        {
            for (int r = Math.Max(row - 1, 0); r <= Math.Min(row + 1, cells.GetLength(0) - 1); r++)
                for (int c = Math.Max(col - 1, 0); c <= Math.Min(col + 1, cells.GetLength(1) - 1); c++)
                    if (cells[r, c])
                        return true;
            return false;
        }

        private static bool AllCovered(bool[,] cells, int row, int col, int width)
        {
            for (int c = col; c < col + width; c++)
                if (!cells[row, c])
                    return false;
            return true;
        }
    }
}
