namespace ImageProcessorModule
{
    public enum ImageProcessorMode
    {
        Manual,
        Auto,
        SemiAuto,
        Configuration,
        SemiAutoStrict
    }
}
