// Stand-in for the Ookii.Dialogs library: the scripts only name the namespace (the file
// dialogs they open are SFB's).
namespace Ookii.Dialogs
{
    internal static class Dialogs
    {
    }
}
