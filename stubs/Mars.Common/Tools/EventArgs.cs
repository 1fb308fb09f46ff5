// Stand-in for the maker's Mars.Common library: event arguments carrying one value.
namespace Mars.Common.Tools
{
    public class EventArgs<T> : System.EventArgs
    {
        public T Data { get; set; }
    }
}
