/// <summary>
/// Shared puzzle data: the kind of each side of a piece.
/// </summary>
public class PuzzleData
{
    public enum Strana
    {
        ravno,
        udubljenje,
        ispupcenje
    }
}
