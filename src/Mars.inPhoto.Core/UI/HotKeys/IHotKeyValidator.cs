namespace Mars.inPhoto.Core.UI.HotKeys
{
    using Mars.Common.Controls;

    /// <summary>
    /// Works on the HotKey type, not on the raw Keys the manager takes.
    /// </summary>
    public interface IHotKeyValidator : IService
    {
        // Возвращает признак того, разрешено ли использовать такие хоткеи
        // и вызвать предупреждения, если нужно
        bool Validate(HotKey hotKey);
    }
}
