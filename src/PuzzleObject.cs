/// <summary>
/// One picture of the gallery: its id, its thumbnail and full-size URLs and what is done with it.
/// </summary>
public class PuzzleObject
{
    public int _puzzleId;
    public string _smallImageURL;
    public string _largeImageURL;
    public bool _smallImageDownloaded;
    public bool _largeImageDownloaded;
    public bool _puzzleFinished;

    public PuzzleObject(int puzzleId, string smallImageURL, string largeImageURL, bool smallImageDownloaded, bool largeImageDownloaded, bool puzzleFinished)
    {
        _puzzleId = puzzleId;
        _smallImageURL = smallImageURL;
        _largeImageURL = largeImageURL;
        _smallImageDownloaded = smallImageDownloaded;
        _largeImageDownloaded = largeImageDownloaded;
        _puzzleFinished = puzzleFinished;
    }
}
