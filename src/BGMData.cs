/// <summary>
/// Holds one background track: an optional intro clip that plays once, the loop clip that follows
/// it, and whether the loop repeats.
/// </summary>
public class BGMData
{
    // Fields -------------------------------------------
    // public
    public ResourcePath.BGM? intro;
    public ResourcePath.BGM? loop;
    public bool looping;

    // Constructor --------------------------------------
    public BGMData(ResourcePath.BGM loop, bool looping)
    {
        // The intro stays null here, and a null intro makes SoundManager use single-clip playback.
        this.loop = loop;
        this.looping = looping;
    }

    public BGMData(ResourcePath.BGM intro, ResourcePath.BGM loop, bool looping)
    {
        this.intro = intro;
        this.loop = loop;
        this.looping = looping;
    }
}
