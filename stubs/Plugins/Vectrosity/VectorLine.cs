// Stand-in for the Vectrosity line-drawing kit's namespace: the scripts import it and draw no line with it.
namespace Vectrosity
{
    public class VectorLine
    {
    }
}
