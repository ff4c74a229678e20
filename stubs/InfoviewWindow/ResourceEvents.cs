// Stand-in for the host shell's library (IXVEVO.TouchSmart.InfoviewWindow): the kinds of
// resource the host sends a window. The host is not rebuilt; only the members the program uses.
namespace IXVEVO.TouchSmart.Library.SCHelpers
{
    /// <summary>
    /// Kinds of resource the host sends a window
    /// </summary>
    public enum ResourceEvents
    {
        Xaml
    }
}
