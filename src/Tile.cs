/// <summary>
/// Holds an integer x and y pair, set through properties or the constructor.
/// </summary>
public class Tile {
        public int x { get; set; }
        public int y { get; set; }

        public Tile() { }

        public Tile(int x, int y) {
                this.x = x;
                this.y = y;
        }
}
