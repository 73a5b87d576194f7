// Stand-in of the Windows Phone platform: namespaces that PhotoLock's files name in their using
// lines but whose types it does not use; each holds one empty type.
namespace System.Windows.Shapes
{
    public class Rectangle
    {
    }
}

namespace System.Windows.Ink
{
    public class Stroke
    {
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
    }
}
