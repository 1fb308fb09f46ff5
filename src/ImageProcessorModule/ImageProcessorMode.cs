/*
 * Lists the processor modes; Always, Never and Necessary share the values of Manual, Auto and
 * SemiAuto, so they compare as equal.
 */
namespace ImageProcessorModule
{
    public enum ImageProcessorMode
    {
        Manual,
        Auto,
        SemiAuto,
        Configuration,
        SemiAutoStrict,
        Always = Manual,
        Never = Auto,
        Necessary = SemiAuto
    }
}
