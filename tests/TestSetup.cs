using System.Runtime.CompilerServices;
using System.Text;
using Xunit;

// The engine stand-in keeps one scene per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
    [ModuleInitializer]
    internal static void RegisterCodePages()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }
}
