// The start: does the engine's part for the first scene ("Splash"). Being written.
public static class Program
{
	public static void Main(string[] args) { }
}
