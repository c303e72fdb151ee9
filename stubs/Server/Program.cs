// Stand-in for the game's servers: placeholder entry point.
namespace Server {
    public static class Program {
        public static int Main(string[] args) {
            return 0;
        }
    }
}
