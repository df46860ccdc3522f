using System.Linq;

namespace Rooster
{
    public static class CVSReader {
        /// <summary>
        /// Splits CSV text into grid[x, y], x the column and y the line. Cells that a short line lacks stay null.
        /// </summary>
        public static string[,] SplitCsvGrid(string csvText) {
            var lines = csvText.TrimEnd('\r', '\n').Split('\n').Select(line => line.TrimEnd('\r').Split(',')).ToArray();
            var grid = new string[lines.Max(line => line.Length), lines.Length];
            for (int y = 0; y < lines.Length; y++) {
                for (int x = 0; x < lines[y].Length; x++) {
                    grid[x, y] = lines[y][x].Trim();
                }
            }
            return grid;
        }
    }
}
